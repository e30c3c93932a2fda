/*
 * Keeps a running list of reachable living characters from trigger events instead of sphere scans,
 * and registers itself as the sensor of the CombatAgent on its parent. The front of the list holds
 * the character with the shortest path found so far.
 */
using System.Collections.Generic;
using UnityEngine;

public class SenseEnemies2 : SenseEnemies {

    private CombatAgent _Agent;
	private BaseCharacter _Closest;
	private List<BaseCharacter> _Enemies = new List<BaseCharacter>();
    private float _ClosestSqr = float.PositiveInfinity;

    // Use this for initialization
    void Awake () {
        // Requires a parent with a CombatAgent; its PathBehavior supplies the walkable mask used
        // when characters enter.
        _Agent = transform.parent.GetComponent<CombatAgent>();
        _Agent.Sensor = this;
    }

	private void OnTriggerExit(Collider c)
    {
        var enemy = c.GetComponent<BaseCharacter>();

        if (null == enemy)
            return;

        _Enemies.Remove(enemy);

        // When the closest character leaves, the first remaining entry takes its place with
        // _ClosestSqr set to 75.
        if(enemy == _Closest) {
            if (_Enemies.Count > 0) {
                _Closest = _Enemies[0];
                _ClosestSqr = 75.0f;
            } else {
                _Closest = null;
                _ClosestSqr = float.PositiveInfinity;
            }
        }
    }

	private void OnTriggerEnter(Collider c)
    {
        var character = c.GetComponent<BaseCharacter>();

        if (null == character)
            return;

        if (!character.IsAlive)
            return;

        var p = transform.position;
        var path = new NavMeshPath();
        // Characters without a complete navmesh path are never added, so their later exit removes
        // nothing.
        if (NavMesh.CalculatePath(p, c.transform.position, _Agent.PathBehavior.WalkableMask, path) &&
            path.status == NavMeshPathStatus.PathComplete) {
            var pl = UnDO.NavUtil.GetPathLengthSqr(path);

            if (pl < _ClosestSqr) {
                _ClosestSqr = pl;
                _Closest = character;
                _Enemies.Insert(0, character);
            } else {
                _Enemies.Add(character);
            }
        }
    }

    /// <summary>
    /// Returns the internal list itself, so it keeps changing with later trigger events.
    /// </summary>
    public List<BaseCharacter> Scan()
    {
        return _Enemies;
    }

}
