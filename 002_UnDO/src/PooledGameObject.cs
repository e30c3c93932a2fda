/*
 * Returns its GameObject to the Pool set by PoolManager on Release, or logs and destroys it when
 * no pool was ever set.
 */
using UnityEngine;
using PL;

public class PooledGameObject : MonoBehaviour {
    Pool<GameObject> pool;

    public void SetPool(Pool<GameObject> pool) {
        this.pool = pool;
    }

    public void Release() {
        if (pool != null) {
            pool.Add(gameObject);
        } else {
            PrologManager.Log(Levels.Info, "No pool associated with PooledGameObject. Deleting object", gameObject);
            Destroy(gameObject);
        }
    }
}
