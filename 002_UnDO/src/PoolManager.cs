/*
 * Scene-wide registry with one Pool per prefab, created on first request and keyed by the prefab
 * itself. GetPooledObject takes an instance from that pool and makes sure it carries a
 * PooledGameObject pointing back at the pool, so its Release returns it there.
 */
using UnityEngine;
using System.Collections.Generic;
using PL;

public class PoolManager : MonoBehaviour {

    Prolog mLogger;
    private static PoolManager instance;
    private Dictionary<GameObject, Pool<GameObject>> pools = new Dictionary<GameObject, Pool<GameObject>>();

    public static PoolManager Instance {
        get {
            return instance;
        }
    }

    void Awake() {
        mLogger = Prolog.AttachLogger(gameObject);
        // Each Awake overwrites instance, so the last manager to wake is the one Instance returns.
        if (null != instance) {
            mLogger.Warn("PoolManager instance created twice!");
        }
        instance = this;
    }

    public Pool<GameObject> GetPool(GameObject PoolType) {
        if (!pools.ContainsKey(PoolType)) {
            pools.Add(PoolType, new Pool<GameObject>(PoolType));
        }
        return pools[PoolType];
    }

    public GameObject GetPooledObject(GameObject PoolType) {
        Pool<GameObject> pool = GetPool(PoolType);
        GameObject obj = null;
        if (pool != null) {
            obj = pool.Get();
            // Uses Unity's object truth test, so an instance destroyed while sitting in the pool
            // also lands here.
            if (!obj) {
                mLogger.Error("Pooled object was null! It was not released properly.");
                return obj;
            }

            PooledGameObject pooledObject = obj.GetComponent<PooledGameObject>();
            if (!pooledObject) {
                pooledObject = obj.AddComponent<PooledGameObject>();
            }
            pooledObject.SetPool(pool);
            mLogger.Debug("GetPooledObject: returning object.");
        }
        return obj;
    }
}
