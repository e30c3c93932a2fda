/*
 * Runs a timed area smash. Activate plays the smash animation and audio and marks the ability
 * active. DoAbility then explodes at once, clears the active flag after duration and restores
 * readiness after a further cooldownTime. With duration 3 and cooldownTime 6, the ability can fire
 * again 9 seconds after DoAbility.
 */
using UnityEngine;
using System.Collections;

public class PowerSmash : SpecialAbility {
	public AnimationClip smashAnim;
    public Explosive     explosive;
	
	private ZombieAnimationSynchronizer mAnim;
	private CharacterAudio characterAudio;
	// Use this for initialization
	protected override void OnStart () {
		mAnim = owner.GetComponent<ZombieAnimationSynchronizer>();
		characterAudio = owner.GetComponent<CharacterAudio>();
        // The explosive needs the owner so its damage is credited to this character.
        explosive.owner = owner;
	}
	
	public override bool Activate() {
		// Fails while a smash is running or cooling down, so a second Activate returns false.
		if(!_isActive && _isReady){
			_isReady = false;
			_isActive = true;
			Debug.Log("Zombie SMASH!");
			if(null != mAnim)
			{
				mAnim.PlayCustom(smashAnim.name);
			}
			if(null != characterAudio)
			{
				characterAudio.OnGuiAction();
			}
			return true;
		}
		return false;
	}
	
	public override void DoAbility()
	{
		StartCoroutine(DoSmash());
	}
	
	private IEnumerator DoSmash()
	{
        explosive.Explode();
		yield return new WaitForSeconds(duration);
		_isActive = false;
		yield return new WaitForSeconds(cooldownTime);
		_isReady = true;
	}
}
