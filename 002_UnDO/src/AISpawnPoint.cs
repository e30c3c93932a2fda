/*
 * Spawns units under two limits: a lifetime total, and an optional recruiter that must agree to
 * take them. Each new unit goes to the recruiter, which returns a SequenceBehavior. The spawner
 * then gives that behavior a scripted sequence, picked at random from scriptedSequences or, if
 * that is empty, chosen by the recruiter. When squadsShareSequence is set, one pick is made per
 * spawn group and reused for the rest of that group, and mCurrentSpawnGroup tracks which group the
 * pick belongs to.
 */
using System;
using UnityEngine;

public class AISpawnPoint : BaseSpawner
{
	public int totalUnits = 10;
	public ScriptedSequence[] scriptedSequences;
	public AIRecruiter assignRecruiter;
	public bool squadsShareSequence;
	/// <summary>
	/// Only ever increases, so once it reaches totalUnits, IsReadyToSpawn stays false and this
	/// spawner stops for good; currentUnits instead drops on each death.
	/// </summary>
	private int totalUnitsSpawned;
	private int currentUnits;
	/// <summary>
	/// Starts at -1 so the first group (ID 0) never matches and always makes a fresh pick.
	/// </summary>
	private int mCurrentSpawnGroup = -1;
	private ScriptedSequence mNextSequence;

	protected override bool IsReadyToSpawn()
	{
		// BaseSpawner.Spawn checks this before every unit, so a group can be cut short: with
		// totalUnits 10, 8 already spawned and a four-position pattern, only two more appear.
		return this.totalUnitsSpawned < this.totalUnits && (this.assignRecruiter == null || this.assignRecruiter.CanRecruit());
	}

	protected override void OnSpawned(GameObject spawned, int groupId)
	{
		base.OnSpawned(spawned, groupId);
		this.totalUnitsSpawned++;
		this.currentUnits++;
		spawned.GetComponent<BaseCharacter>().DeathEvent += new Action<BaseCharacter, UnDO.WeaponHit>(this.UnitDeath);
		// Without a recruiter this is null, so the warning path runs; the unit has still been
		// counted, parented and subscribed for death above.
		SequenceBehavior sequenceBehavior = this.assignRecruiter != null ? this.assignRecruiter.RecruitAgent(spawned.GetComponent<CombatAgent>()) : null;
		if (!sequenceBehavior)
		{
			mLogger.Warn("Couldn't get SB from recruiter!");
			return;
		}
		// Example: with sharing on, the first unit of group 3 triggers a pick and the later units
		// of group 3 reuse mNextSequence; with sharing off, every unit picks again.
		if ((!squadsShareSequence) || (squadsShareSequence && mCurrentSpawnGroup != groupId))
		{
			if (scriptedSequences != null && scriptedSequences.Length > 0)
			{
				mNextSequence = scriptedSequences[UnityEngine.Random.Range(0, scriptedSequences.Length)];
			}
			else if (assignRecruiter != null)
			{
				mNextSequence = assignRecruiter.AssignSequenceForBehavior (sequenceBehavior);
			}
			mCurrentSpawnGroup = groupId;
		}
		// If neither the array nor a recruiter supplies one, mNextSequence keeps the previous
		// pick, which is null at start.
		sequenceBehavior.scriptedSequence = mNextSequence;
		sequenceBehavior.isInterruptible = true;
		sequenceBehavior.restoreAfterInterrupt = true;
		sequenceBehavior.endInAcceptanceRadius = true;
		if (this.assignRecruiter != null)
		{
			sequenceBehavior.recruiter = this.assignRecruiter;
			sequenceBehavior.recruitOnComplete = true;
			sequenceBehavior.recruitOnRestore = true;
		}
	}

	private void UnitDeath(BaseCharacter baseCharacter, UnDO.WeaponHit hit)
	{
		this.currentUnits--;
		baseCharacter.DeathEvent -= new Action<BaseCharacter, UnDO.WeaponHit>(this.UnitDeath);
	}
}
