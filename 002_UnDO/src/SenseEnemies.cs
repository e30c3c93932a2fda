/*
 * Finds living characters on the enemy layers within a sphere around this object and proposes an
 * aggression change. It does this by comparing the nearest character's distance with the nearest
 * distance from the previous scan. Alerts are split into those checked when enemies got closer and
 * those checked when they moved away. One-shot alerts are marked as used.
 */
using System.Collections.Generic;
using UnityEngine;

public class SenseEnemies : MonoBehaviour {
    public LayerMask enemyLayers;
    public float searchRange = 10.0f;
    private int mAlertLevel = -1;
    private float mProximity = float.PositiveInfinity;

    [System.Serializable]
    public class ProximityAlert {
        public CombatAgent.AggroLevel fromAggro;
        public CombatAgent.AggroLevel toAggro;
        public float distanceThreshold;
        public bool triggerOnce;
        private bool used = false;

        public bool Used {
            get {
                return used;
            }
            set {
                used = value;
            }
        }
    }

	public ProximityAlert[] proximityAlertsCloser;
    public ProximityAlert[] proximityAlertsFurther;

    public int AlertLevel {
        get {
            return mAlertLevel;
        }
    }

    /// <summary>
    /// When several alerts match, the last one in the array wins, because each match overwrites pa.
    /// Example: the nearest enemy moves from 8 to 4, and two unused Any alerts have thresholds 5
    /// and 10. Both match, and the later one sets aggroTransition. An unchanged distance checks no
    /// alerts.
    /// </summary>
    public List<BaseCharacter> Scan(out CombatAgent.AggroLevel aggroTransition)
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, searchRange, enemyLayers);

        float proximity = float.PositiveInfinity;

        aggroTransition = CombatAgent.AggroLevel.NoChange;

        List<BaseCharacter> enemies = new List<BaseCharacter>();
        if(hitColliders.Length > 0) {
            var p = transform.position;

			foreach (var collider in hitColliders)
            {
                if (collider.gameObject == gameObject)
                    continue;

                var character = collider.GetComponent<BaseCharacter>();

                if (null == character)
                    continue;

                if (!character.IsAlive)
                    continue;

                var mag = Vector3.Magnitude(character.transform.position - p);

                if (mag < proximity)
                    proximity = mag;
                
                enemies.Add(character);
            }
        }

        if (enemies.Count > 0) {
            ProximityAlert pa = null;
            if (proximity < mProximity) {
				// A CombatAgent on this object is needed whenever enemies are found and the
				// nearest distance has changed.
				var agent = GetComponent<CombatAgent>();

				for (var i = 0; i < proximityAlertsCloser.Length; ++i) {
					var checkPa = proximityAlertsCloser[i];

					if (!checkPa.Used &&
						(agent.aggro == checkPa.fromAggro || checkPa.fromAggro == CombatAgent.AggroLevel.Any)) {
						if (proximity < checkPa.distanceThreshold)
							pa = checkPa;
					}
				}
			} else if (proximity > mProximity) {
				var agent = GetComponent<CombatAgent>();

				for (var i = 0; i < proximityAlertsFurther.Length; ++i) {
					var checkPa = proximityAlertsFurther[i];

					if (!checkPa.Used &&
						(agent.aggro == checkPa.fromAggro || checkPa.fromAggro == CombatAgent.AggroLevel.Any)) {
						if (proximity > checkPa.distanceThreshold)
							pa = checkPa;
					}
				}
            }

            if (pa != null) {
                aggroTransition = pa.toAggro;

                if (pa.triggerOnce)
                    pa.Used = true;
            }     
        }
        
        // Stored even when nothing was found, which leaves infinity, so the next scan that finds
        // anyone is treated as getting closer.
        mProximity = proximity;

        return enemies;
    }


}
