using UnityEngine;

// Dependencies: none.
public class ParticlesControl : MonoBehaviour {
    public bool autoPlay;
    public bool autoDestroy = true;
    
    private ParticleSystem particles;
    
    void Start() {
        // Activate the particle system if it exists and if we want that.
        particles = GetComponent<ParticleSystem>();
        if (autoPlay && particles != null) {
            particles.Play(true); // Param clears previous particle emissions.
        }
    }
    
    void LateUpdate() {
        // If the particle system is dead, stop processing and destroy the component/gameObject.
        if (particles != null && autoDestroy && !particles.IsAlive()) {
            // Release the gameObject if we can, otherwise destroy the component and gameObject.
            PooledGameObject pool = GetComponent<PooledGameObject>();
            // A pooled object is released, not destroyed. Whatever reuses it must re-enable this
            // component, or auto-release stops.
            if (pool != null) {
                pool.Release();
                enabled = false;
            }
            else {
                Destroy(gameObject);
            }
        }
    }
}
