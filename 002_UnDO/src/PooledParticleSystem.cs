/*
 * On Release, returns this object's ParticleSystem to the pool given through SetPool, or destroys
 * the whole GameObject when SetPool was never called.
 */
using UnityEngine;

public class PooledParticleSystem : MonoBehaviour {
    Pool<ParticleSystem> pool;

    public void SetPool(Pool<ParticleSystem> pool) {
        this.pool = pool;
    }

    public void Release() {
        if (pool != null) {
            Debug.Log("Debug: returning ParticleSystem object to the pool.");
            pool.Add(GetComponent<ParticleSystem>());
        } else {
            Debug.Log("No pool associated with PooledParticleSystem.  Deleteing object");
            Destroy(gameObject);
        }
    }
}
