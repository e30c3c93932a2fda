/*
 * Works like Pool but hands out Pooled<T> wrappers that remember this pool, so a caller returns an
 * item by calling Release on its wrapper instead of Add.
 */
using UnityEngine;

public class Pool2<T> where T : UnityEngine.Object {
    public T Template;
    private BetterList<Pooled<T>> _Items = new BetterList<Pooled<T>>();

    public Pool2(T template) {
        Template = template;
    }

    public Pooled<T> Get() {
        Pooled<T> item;
        if (_Items.size > 0) {
            item = _Items[_Items.size - 1];
            _Items.RemoveAt(_Items.size - 1);
        } else {
            item = new Pooled<T>(MonoBehaviour.Instantiate(Template) as T, this);
        }
        return item;
    }

    public void Add(Pooled<T> item) {
        _Items.Add(item);
    }
}
