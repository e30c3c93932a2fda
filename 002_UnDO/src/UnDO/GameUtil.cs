/*
 * Shared helpers: lazily cached layer indices and masks, a component-filtered sphere query,
 * click-button tests, and centroid, nearest and sort-by-distance helpers. The layer caches treat 0
 * as not yet looked up, so a value that really is 0 is looked up again on every read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace UnDO {
    public static class GameUtil {
        // Amazing performance improvement if we cache these too.
        static int _LayerZombies = 0;
        static int _LayerHumans = 0;
        static int _LayerGroundMask = 0;
        static int _LayerFlesh = 0;
        static int _LayerIgnoreBullets;
        static int _LayerBlocker;

        // Gets the layer index for "Humans"
        public static int LayerHumans {
            get {
                if (_LayerHumans == 0) {
                    _LayerHumans = LayerMask.NameToLayer("Humans");
                }
                return _LayerHumans;
            }
        }

        // Gets the LayerMask for "Humans"
        public static LayerMask LayerHumansMask {
            get {
                // Index to single-bit mask, e.g. layer 9 gives 1 << 9 = 512.
                return 1 << UnDO.GameUtil.LayerHumans;
            }
        }

        public static int LayerZombies {
            get {
                // NameToLayer returns -1 for an unknown name; being nonzero, that result is
                // cached.
                if (_LayerZombies == 0) {
                    _LayerZombies = LayerMask.NameToLayer("Zombies");
                }
                return _LayerZombies;
            }
        }

        public static LayerMask LayerZombiesMask {
            get {
                return 1 << UnDO.GameUtil.LayerZombies;
            }
        }

        public static LayerMask LayerGroundMask {
            get {
                if (_LayerGroundMask == 0) {
                    // Default is layer 0, so the mask is 1; being nonzero it is cached after the
                    // first read.
                    _LayerGroundMask = 1 << LayerMask.NameToLayer("Default");
                }
                return _LayerGroundMask;
            }
        }

        public static LayerMask LayerFleshMask {
            get {
                return 1 << UnDO.GameUtil.LayerFlesh;
            }
        }

        public static int LayerFlesh {
            get {
                if (_LayerFlesh == 0) {
                    _LayerFlesh = LayerMask.NameToLayer("Flesh");
                }
                return _LayerFlesh;
            }
        }

        public static int LayerIgnoreBullets {
            get {
                if (_LayerIgnoreBullets == 0) {
                    _LayerIgnoreBullets = LayerMask.NameToLayer("IgnoreBullets");
                }
                return _LayerIgnoreBullets;
            }
        }

        public static LayerMask LayerIgnoreBulletsMask {
            get {
                return 1 << UnDO.GameUtil.LayerIgnoreBullets;
            }
        }

        public static LayerMask LayerBlocker {
            get {
                if (_LayerBlocker == 0) {
                    // Union of the Blocking and Default bits, e.g. Blocking at layer 8 gives 256 |
                    // 1 = 257; the combined mask is what gets cached.
                    _LayerBlocker = (1 << LayerMask.NameToLayer("Blocking") | 1 << LayerMask.NameToLayer("Default"));
                }
                return _LayerBlocker;
            }
        }

        public static bool CheckLayerMask(int layer, LayerMask mask) {
            // Shift binds tighter than &, so this tests bit layer of mask, e.g. layer 9 against
            // 512 is true.
            return (1 << layer & mask) != 0;
        }

        // Hopefully faster iteration than OverlapSphere.
        public static IEnumerable<T> OverlapSphere<T> (Vector3 position, float radius, int layerMask) where T : Component {
            Collider[] colliders;
            // Iterator method: this query runs on first enumeration, not on call, and reruns on
            // each new enumeration. Colliders whose own GameObject lacks a T are skipped.
            colliders = Physics.OverlapSphere(position, radius, layerMask);
            if (colliders != null && colliders.Length > 0) {
                foreach (Collider collider in colliders) {
                    T character = collider.GetComponent<T>();
                    if (null == character) {
                        continue;
                    }
                    yield return character;
                }
            }
        }
        /// <summary>
        /// On iPhone every touch counts as a left click, and IsMiddleClick is always false there.
        /// </summary>
        public static bool IsLeftClick() {
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                return true;
            }
            // -1 is the left mouse button
            return UICamera.currentTouchID == -1;
        }
        public static bool IsMiddleClick() {
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                return false;
            }
            // -3 is the middle mouse button
            return UICamera.currentTouchID == -3;
        }

        /// <summary>
        /// Plain average of positions; an empty list divides by zero and gives a NaN vector.
        /// </summary>
        public static Vector3 FindCentroid(List<GameObject> objects) {
        
            Vector3 centroid = Vector3.zero;
        
            foreach (GameObject go in objects) {
                centroid += go.transform.position;
            }
            centroid /= objects.Count;
        
            return centroid;
        
        }
    
        public static GameObject FindClosest(Vector3 point, List<GameObject> objects) {
        
            // Strict less-than keeps the first of equally close objects; an empty list returns
            // null.
            float minSqDistance = float.MaxValue;
            GameObject closestObject = null;
        
            foreach (GameObject go in objects) {
            
                // Calculate distance
                float sqrMag = (go.transform.position - point).sqrMagnitude;
            
                // Update closestObject if closer
                if (sqrMag < minSqDistance) {
                    minSqDistance = sqrMag;
                    closestObject = go;
                }
            }
        
            return closestObject;
        
        }
        
        /// <summary>
        /// Sorts in place by squared distance to point, nearest first; List.Sort is unstable, so
        /// ties may reorder. The generic overload does the same for components.
        /// </summary>
        public static void SortObjectsByDistance(Vector3 point, List<GameObject> objects) {
            
            objects.Sort(delegate(GameObject a, GameObject b) { 
                Vector3 pos = point;
                float sqrDist = Vector3.SqrMagnitude(a.transform.position-pos);
                float sqrDist2 = Vector3.SqrMagnitude(b.transform.position-pos);
                return sqrDist.CompareTo(sqrDist2);
            });
        
        }
        
        public static void SortObjectsByDistance<T>(Vector3 point, List<T> objects) where T : Component {
            
            objects.Sort(delegate(T a, T b) { 
                Vector3 pos = point;
                float sqrDist = Vector3.SqrMagnitude(a.transform.position-pos);
                float sqrDist2 = Vector3.SqrMagnitude(b.transform.position-pos);
                return sqrDist.CompareTo(sqrDist2);
            });
            
        }
        
    }
}
