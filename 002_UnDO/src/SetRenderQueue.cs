/*
 * Gives the object's renderer, or its particle system's renderer, its own copy of the material
 * with the chosen render queue, and destroys that copy with the component.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
	public int renderQueue = 3000;
	private Material mMat;

	void Start()
	{
		Renderer rend = renderer;
		if (rend == null) {
			var ps = GetComponent<ParticleSystem>();
			if (ps != null) {
				rend = ps.renderer;
			}
		}
		if (rend != null) {
			mMat = new Material(rend.sharedMaterial);
			mMat.renderQueue = renderQueue;
			rend.material = mMat;
		}
	}
	void OnDestroy()
	{
		if (mMat != null) {
			Destroy(mMat);
		}
	}
}
