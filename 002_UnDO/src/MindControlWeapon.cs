/*
 * Turns an enemy into a temporary ally for the weapon's owner, and hands it back when the time
 * runs out. DoDamage makes the target commandable with a timer, gives it the owner's layer and
 * enemy layers, clears its target, sequence and path, and registers it with PlayerManager. When
 * the timer ends, OnEndControl undoes these steps from the unit's saved start layer and mask and
 * then calls EndAttack. EndAttack switches the owner to BrainEyeballWeapon. The WeaponUsed event
 * fires after each successful capture.
 */
#define LOG_INFO
#define LOG_FINE

using UnityEngine;
using UnDO;

using System;

public class MindControlWeapon : RangedWeapon
{
	/// <summary>
	/// Raised once per successful capture, after the visual effects start; it is not raised when
	/// the target is rejected.
	/// </summary>
	public event Action<MindControlWeapon> WeaponUsed;
	/// <summary>
	/// Set only while EndAttack is switching weapons.
	/// </summary>
	private bool mIsEndingAttack;
	/// <summary>
	/// Seconds of control passed to TemporaryControl.
	/// </summary>
	public float duration = 30f;
	
	public override void DoDamage(BaseCharacter enemyAgent)
	{
		// Only a live reference with a CombatAgent that is not already Commandable can be
		// captured, so a unit under control is never captured twice.
		if(enemyAgent && enemyAgent.CombatAgent && !enemyAgent.CombatAgent.Commandable){

			mLogger.Debug("Mind controlling " + enemyAgent);

			Commandable unit = enemyAgent.CombatAgent.MakeCommandable();
			unit.TemporaryControl(duration, OnEndControl);
			
			SenseEnemies senses = enemyAgent.GetComponent<SenseEnemies>();
			if(senses != null)
			{
				// Copying the owner's enemy layers makes the captured unit sense the same foes as
				// its new side.
				senses.enemyLayers = owner.GetComponent<SenseEnemies>().enemyLayers;
			}
			
			enemyAgent.gameObject.layer = owner.gameObject.layer;
			
			// Clears any enemy it picked before capture, so it will not keep attacking the owner's
			// side.
			enemyAgent.CombatAgent.CombatBehavior.SetEnemy(null);
			
			SequenceBehavior sequence = enemyAgent.GetComponent<SequenceBehavior>();
			if(sequence != null)
			{
				sequence.Cancel();
			}
			
			CharacterAudio audio = owner.GetComponent<CharacterAudio>();
			if(audio != null)
			{
				audio.OnGuiAction();
			}
			
			enemyAgent.CombatAgent.PathBehavior.EndPath();
			
			PlayerManager.Instance.AddControlledZombie(enemyAgent);
			
			// make sure that all the zombies who are SAVED in other commandables' enemies do not have enemyAgent anymore if 
			// they are about to attack this unit (they'll rescan for closest enemy next cycle)
			foreach(BaseCharacter zombie in PlayerManager.Instance.CommandableUnits)
			{
				if(zombie.CombatBehavior.GetEnemy() == enemyAgent)
				{
					zombie.CombatBehavior.SetEnemy(null);
				}
			}

			if (tracerEffect)
			{
				GameObject effect = PlayWeaponFX(tracerEffect, transform.position, Quaternion.identity, false);
				if(effect != null){
					effect.transform.parent = transform.parent;
				}
			}
			
			if(_targetOrigin && hitEffect)
			{
				GameObject effect = PlayWeaponFX(hitEffect, _targetOrigin.position, Quaternion.identity, false);
				if(effect != null){
					effect.transform.parent = _targetOrigin;
				}
			}
			
			if (WeaponUsed != null)
			{
				WeaponUsed(this);
			}
		} else {
			Debug.Log(enemyAgent + " is not available for mind control.");
		}
	}

	public override void EndAttack()
	{
		// Any nested EndAttack call made during the weapon switch returns at once.
		if(mIsEndingAttack){
			return;
		}
		mLogger.Debug("MindControlWeapon: EndAttack");
		mIsEndingAttack = true;
		owner.CombatBehavior.SetWeapon<BrainEyeballWeapon>();
		mIsEndingAttack = false;
	}
	
	private void OnEndControl(Commandable unit)
	{
		mLogger.Debug("Returning control of " + unit);
		// A unit that was destroyed or died while controlled is left as it is, so it is never
		// re-added to its old side.
		if(!unit || !unit.Character || !unit.Character.IsAlive){
			return;
		}
		PlayerManager.Instance.RemoveControlledZombie(unit.Character);
		if(unit.IsInCommand()){
			unit.EndCommand();
		}
		
		unit.Character.CombatBehavior.SetEnemy(null);
		
		// StartLayer and StartEnemiesMask hold the values from before capture, which the copies in
		// DoDamage overwrote.
		unit.gameObject.layer = unit.StartLayer;

		SenseEnemies senses = unit.GetComponent<SenseEnemies>();
		if(senses != null)
		{
			senses.enemyLayers = unit.StartEnemiesMask;
		}
		
		CombatAgent ca = unit.GetComponent<CombatAgent>();
		ca.RemoveCommandable();
		ca.PathBehavior.EndPath();
		ca.ResetTree();
		
		// The owner goes back to BrainEyeballWeapon and drops its current enemy, which may be the
		// unit just released.
		EndAttack();
		owner.CombatBehavior.SetEnemy(null);
	}
}
