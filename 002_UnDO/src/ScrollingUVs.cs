/*
 * Scrolls a texture on one of this renderer's materials by adding uvAnimationRate times frame time
 * to an offset each frame. The offset keeps growing while the renderer is disabled and is applied
 * only while it is enabled.
 */
using UnityEngine;

// Dependencies: none.
public class ScrollingUVs : MonoBehaviour {
    public int materialIndex;
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";
    
    private Vector2 uvOffset = Vector2.zero;
    
    void LateUpdate() {
        uvOffset += (uvAnimationRate * Time.deltaTime);
        if (renderer.enabled) {
            renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
    }
}
