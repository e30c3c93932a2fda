/*
 * Reports every character on the enemy layers within range, dead ones included, but only while
 * this character is below its maximum health.
 */
using System.Collections.Generic;
using UnityEngine;

public class SenseFlesh : SenseEnemies {
    private BaseCharacter mBaseCharacter;

	// Use this for initialization
	void Start () {
		mBaseCharacter = GetComponent<BaseCharacter>();
	}

    public List<BaseCharacter> Scan()
    {
        // At or above maximum health it returns a new empty list without any physics query.
        if (mBaseCharacter.Health >= mBaseCharacter.MaxHealth)
            return new List<BaseCharacter>();

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, searchRange, enemyLayers);

        var enemies = new List<BaseCharacter>();
        foreach (var collider in hitColliders) {
            if (collider.gameObject == gameObject)
                continue;

            var character = collider.GetComponent<BaseCharacter>();

            if (null == character)
                continue;

            enemies.Add(character);
        }

        return enemies;
    }
}
