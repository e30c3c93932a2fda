/*
 * Keeps spare copies of a Unity object for reuse: Get pops the most recently added item, or
 * instantiates Template when none are stored.
 */
using UnityEngine;

public class Pool<T> where T : UnityEngine.Object {
	public T Template;
	private BetterList<T> _Items = new BetterList<T>();

	public Pool(T template) {
		Template = template;
	}

	public T Get() {
		T item;
		if (_Items.size > 0) {
			item = _Items[_Items.size - 1];
			_Items.RemoveAt(_Items.size - 1);
		} else {
			item = MonoBehaviour.Instantiate(Template) as T;
		}
		return item;
	}

	public void Add(T item) {
		_Items.Add(item);
	}
}
