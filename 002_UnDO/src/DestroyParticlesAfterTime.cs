using UnityEngine;

// Dependencies: none.
public class DestroyParticlesAfterTime : MonoBehaviour {
	public float DestroyTime = 1f;
	
	private ParticleSystem _particles;
	private float _particleStartTime;
	
	void Start() {
		_particles = GetComponent<ParticleSystem>();
		_particleStartTime = Time.time;
	}
	
	void Update() {
		// Destroys nothing if there is no ParticleSystem. ResetStartTime restarts the DestroyTime
		// countdown.
		if (_particles && Time.time - _particleStartTime > DestroyTime) {
			Destroy(gameObject);
		}
	}
	
	public void ResetStartTime() {
		_particleStartTime = Time.time;
	}
}
