/*
 * Binds an item to the Pool2 that created it; Release pushes this wrapper back there, and it
 * converts implicitly to T.
 */
using UnityEngine;

public class Pooled<T> where T : UnityEngine.Object {
    Pool2<T> _Pool;
    T _Item;

    public Pooled(T item, Pool2<T> pool) {
        _Item = item;
        _Pool = pool;
    }

    public T Value() {
        return _Item;
    }

    public void Release() {
        _Pool.Add(this);
    }

    public static implicit operator T(Pooled<T> pooled) {
        return pooled._Item;
    }
}
