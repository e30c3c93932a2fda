/*
 * Coroutine helpers that move, turn and shader-fade objects over time, plus angle clamping and a
 * sine-shaped interpolation. Each coroutine adds Time.deltaTime / duration to lerpTime every frame
 * and stops once it reaches 1, so duration 2 at 60 fps runs about 120 frames. The movement helpers
 * step from the current position each frame using Sinerp, covering a growing share of the
 * remaining gap. The fade helpers swap in a material and drive its _SliceAmount and _Color
 * properties. All of them must be run through StartCoroutine.
 */
using UnityEngine;
using System.Collections;

namespace UnDO
{
    public static class Util
    {
        /// <summary>
        /// With factor 0.03, each frame covers sin(progress·0.03π) of the remaining distance: about
        /// 4.7% at progress 0.5 and 9.4% at the end. The object therefore need not finish exactly
        /// on location.
        /// </summary>
        public static IEnumerator ObjectSeekLocation(Transform objectTransform, Vector3 location, float duration = 2f, float factor = 0.03f) 
        {
            float lerpTime      = 0;
            float rate          = 1.0f / duration;

            while (lerpTime < 1)
            {
                lerpTime += Time.deltaTime * rate;
                objectTransform.position = Sinerp(objectTransform.position, location, factor, lerpTime);
                yield return null;
            }
        }

        public static IEnumerator ObjectSeekRotation(Transform objectTransform, Quaternion rotation, float duration = 2f, float factor = 0.03f)
        {
            float lerpTime = 0;
            float rate = 1.0f / duration;
            // Slerps from the rotation captured at the start, not the current one, so the turn is
            // even in time and lands exactly on rotation once lerpTime reaches 1.
            Quaternion start = objectTransform.rotation;
            while (lerpTime < 1)
            {
                lerpTime += Time.deltaTime * rate;
                objectTransform.rotation = Quaternion.Slerp(start, rotation, lerpTime);
                yield return null;
            }
        }

        public static IEnumerator ObjectSeekLocation(Transform objectTransform, Vector3 location, Transform target, float duration = 2f, float factor = 0.03f)
        {
            float lerpTime = 0;
            float rate = 1.0f / duration;

            while (lerpTime < 1)
            {
                lerpTime += Time.deltaTime * rate;
                objectTransform.position = Sinerp(objectTransform.position, location, factor, lerpTime);
                // Re-aims at the target every frame, so the object keeps facing a moving target
                // while it slides.
                objectTransform.LookAt(target);
                yield return null;
            }
        }

        public static IEnumerator ObjectSeekLocation(Transform objectTransform, float x, float z, bool snap = true, float snapTolerance = 0.02f, float duration = 2f, float factor = 0.01f)
        {
            // Keeps the starting height, so only x and z are sought.
            Vector3 location    = new Vector3(x, objectTransform.position.y, z);
            float lerpTime      = 0;
            float rate          = 1.0f / duration;
            
            while (lerpTime < 1)
            {
                lerpTime += Time.deltaTime * rate;
                objectTransform.position = Sinerp(objectTransform.position, location, factor, lerpTime);
                Vector3 deltaToDestination = objectTransform.position - location;
                yield return null;

                // The offset measured before the yield is checked one frame later. Within
                // snapTolerance on x and z, the object jumps to location and lerpTime 2 ends the
                // loop.
                if (snap && Mathf.Abs(deltaToDestination.x) < snapTolerance && Mathf.Abs(deltaToDestination.z) < snapTolerance)
                {
                    objectTransform.position = location;
                    lerpTime = 2f;
                }
            }
        }
        public static IEnumerator ObjectSeekLocation(Transform objectTransform, Vector3 location, Quaternion orientation, bool snap = true, float snapTolerance = 0.02f, float duration = 2f, float factor = 0.01f)
        {
            float lerpTime = 0;
            float rate = 1.0f / duration;

            while (lerpTime < 1)
            {
                lerpTime += Time.deltaTime * rate;
                objectTransform.position    = Sinerp(objectTransform.position, location, factor, lerpTime);
                float smoothStep            = Mathf.SmoothStep(0, 1, lerpTime);
                // Blends from the current rotation by a smoothstep of progress, so each frame
                // closes a growing share of the remaining turn. It reaches orientation exactly
                // once progress hits 1.
                objectTransform.rotation    = Quaternion.Slerp(objectTransform.rotation, orientation, smoothStep);

                Vector3 deltaToDestination  = objectTransform.position - location;
                yield return null;

                // Here all three axes must be within tolerance, unlike the x/z-only overload.
                if ( snap && 
                     Mathf.Abs(deltaToDestination.x) < snapTolerance && 
                     Mathf.Abs(deltaToDestination.y) < snapTolerance && 
                     Mathf.Abs(deltaToDestination.z) < snapTolerance)
                {
                    objectTransform.position = location;
                    objectTransform.rotation = orientation;
                    lerpTime = 2f;
                }
            }
        }

        /// <summary>
        /// Drives _SliceAmount from 1 to 0 when fading in and from 0 to 1 when fading out. Fading
        /// in restores the original material afterwards, while fading out destroys the material and
        /// the object.
        /// </summary>
        public static IEnumerator SliceFade(MeshRenderer skin, Material fadeMaterial, bool fadeIn, float duration = 2f)
        {
            Material oldMaterial  = skin.renderer.material;
            skin.renderer.material = fadeMaterial;

            float lerpTime      = 0;
            float rate          = 1.0f / duration;

            while (lerpTime < 1)
            {
                lerpTime += Time.deltaTime * rate;

                float sliceAmount;
                if (fadeIn)
                    sliceAmount = Mathf.Lerp(1f, 0f, lerpTime);
                else
                    sliceAmount = Mathf.Lerp(0f, 1f, lerpTime);

                skin.renderer.material.SetFloat("_SliceAmount", sliceAmount);
                yield return null;
            }

            if ( fadeIn ) 
            {
                skin.renderer.material = oldMaterial;
            }  
            else
            {
                // The material is destroyed at once, and the object is removed at the end of the
                // frame.
                GameObject.DestroyImmediate(skin.renderer.material);
                GameObject.Destroy(skin.gameObject);
            }
        }

        public static IEnumerator FadeToGlowWhileSliceFadeOut(SkinnedMeshRenderer skin, Material fadeMaterial, Color glowColor, float duration = 2f)
        {
		    if ( glowColor.Equals(null) ) 
            {
			    glowColor = Color.red;
            }

            skin.renderer.material = fadeMaterial;

            float lerpTime      = 0;
            float rate          = 1.0f / duration;

            // Checking skin each frame ends the loop early if the renderer is destroyed mid-fade.
            while (lerpTime < 1 && skin)
            {
                lerpTime += Time.deltaTime * rate;

                // The colour rises from black to glowColor while the slice amount goes from 0 to
                // 1.
                Color lerpColor = Color.Lerp(Color.black, glowColor, lerpTime);
                skin.renderer.material.SetColor("_Color", lerpColor);

                float sliceAmount = Mathf.Lerp(0f, 1f, lerpTime);

                skin.renderer.material.SetFloat("_SliceAmount", sliceAmount);
                yield return null;
            }

            if (skin)
            {
                GameObject.DestroyImmediate(skin.renderer.material);
                
                //destroy the boss if it's still spawning
                BaseCharacter bossBase = skin.transform.parent.GetComponent<BaseCharacter>();
                if (bossBase != null && bossBase.isSpawning)
                {
                    GameObject.Destroy(skin.gameObject);
                }
            }
        }

        /// <summary>
        /// Reverse of the fade-out: starts at full glow and full slice, ends at black with no
        /// slice, then restores the original material.
        /// </summary>
        public static IEnumerator FadeInWithGlowColorWhileGlowFadesOut(SkinnedMeshRenderer skin, Material fadeMaterial, Color glowColor, float duration = 2f)
        {
		    if ( glowColor.Equals(null) ) 
            {
			    glowColor = Color.red;
            }

            Material oldMaterial    = skin.renderer.material;
            skin.renderer.material  = fadeMaterial;
            skin.renderer.material.SetColor("_Color", glowColor);
            float lerpTime          = 0;
            float rate              = 1.0f / duration;

            while (lerpTime < 1)
            {
                lerpTime += Time.deltaTime * rate;

                float sliceAmount = Mathf.Lerp(1f, 0f, lerpTime);

                skin.renderer.material.SetFloat("_SliceAmount", sliceAmount);

                Color lerpColor = Color.Lerp(glowColor, Color.black, lerpTime);
                skin.renderer.material.SetColor("_Color", lerpColor);

                yield return null;
            }

            skin.renderer.material = oldMaterial;
        }

        /// <summary>
        /// Clamps an angle given in 0 to 360 form against limits around zero, mapping a negative
        /// min to 360 plus min. With min -30 and max 30, min becomes 330: 350 stays 350, 200
        /// becomes 330, and 40 becomes 30.
        /// </summary>
        public static float ClampAngle(float angle, float min, float max)
        {
            if (min <= 0)
            {
                min += 360;
            }

            if (angle > 180)
            {
                return Mathf.Clamp(angle, min, 360);
            }
            else 
            {
                return Mathf.Clamp(angle, 0, max);
            }
        }

        /// <summary>
        /// Lerps each axis by sin(progress·π·factor). Factor 0.5 gives an ease-out that reaches end
        /// exactly at progress 1. Mathf.Lerp clamps t to 0..1, so a negative sine yields start.
        /// </summary>
        public static Vector3 Sinerp(Vector3 start, Vector3 end, float factor, float progress) 
        {
            return new Vector3(
                Mathf.Lerp(start.x, end.x, Mathf.Sin(progress * Mathf.PI * factor)),
                Mathf.Lerp(start.y, end.y, Mathf.Sin(progress * Mathf.PI * factor)),
                Mathf.Lerp(start.z, end.z, Mathf.Sin(progress * Mathf.PI * factor)));
        }

        public static float Sinerp(float start, float end, float factor, float progress) 
        {
            return Mathf.Lerp(start, end, Mathf.Sin(progress * Mathf.PI * factor));
        }
    }
}
