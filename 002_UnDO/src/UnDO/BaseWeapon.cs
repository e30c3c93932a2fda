/*
 * Abstract weapon on top of BaseEquipable that tracks ammo, clip and reload state, gates attacks,
 * rolls critical hits and stuns, and builds WeaponHit objects. An attack runs BeginAttack, which
 * calls CanBeginAttack and spends ammo, then DoDamage, which applies the hit. The next attack time
 * is set in BeginAttack when the owner's CombatBehavior.animAttackOnly is set, and otherwise in
 * CompleteAttack after damage. A value of -1 for ammo or the clip counter means untracked, and
 * decrements touch only positive counts.
 */
using UnityEngine;

namespace UnDO
{
    public abstract class BaseWeapon : BaseEquipable
    {
        public enum BeginAttackResult
        {
            Success,
            NotReady,
            ReloadRequired,
            WeaponNotUsable,
            CannotReachTarget
        }

        public int          ammo                    = -1;           //how much ammo the weapon has.  -1 is unlimited
        public int          clipSize                = -1;           //if unlimited ammo, how many shots in the clip until reload?

        public int          damage                  = 10;
        public float        range                   = 10.0f;       
        public Transform    muzzleFlash             = null;
        public float        attackDelay             = 2.0f;    //seconds between attacks
        public int          ClipRemaining           { get { return _clipRemaining; } }
        public float        criticalHitModifier     = 1.1f;
        public float        criticalHitPercentage   = 10f;
        public float        stunSeconds             = 0.5f;
        public float        stunPercentage          = 0.2f;
        public float        reloadTime              = 0;
        public float        minimumRange            = 0.0f;

        /// <summary>
        /// Shots left in the clip. The starting -1 never equals 0, so an untracked clip never asks
        /// for a reload.
        /// </summary>
        protected int       _clipRemaining          = -1;
        protected float     mNextAttackTime;
        
        protected bool      _isCritical             = false;
        protected bool      _isReloading            = false;
        protected float     _endReloadTime          = 0;

        public bool IsReloading()
        {
            return _isReloading;
        }

        public virtual bool IsActive()
        {
            return false;
        }

        /// <summary>
        /// Shrinks the clip to the finite ammo left: ammo 3 with clipSize 6 gives clipSize 3 and a
        /// full clip of 3.
        /// </summary>
        protected virtual void Initialize()
        {
            if (ammo != -1 && ammo < clipSize)
            {
                clipSize = ammo;
            }
            _clipRemaining = clipSize;
        }

        public virtual bool IsReloadRequired()
        {
            // True only when the clip is tracked, ammo is left or unlimited, and the clip is
            // empty.
            return clipSize != -1 && ammo != 0 && _clipRemaining == 0;
        }

        /// <summary>
        /// Called repeatedly. The first call starts the reload timer and animation, and later calls
        /// return true until reloadTime has passed, then refill the clip. Returns false only when
        /// no ammo is left, which also clears the reloading state.
        /// </summary>
        public virtual bool Reload()
        {
            if (ammo == 0)
            {
                _isReloading = false;
                owner.mLogger.Debug("Out of ammo");
                return false;
            }

            if (_isReloading)
            {
                //completed reload?
                if (Time.time >= _endReloadTime)
                {
                    // Refills with the finite ammo left when that is less than a full clip: ammo 4
                    // with clipSize 6 gives 4.
                    if (ammo != -1 && ammo < clipSize)
                    {
                        _clipRemaining = ammo;
                    }
                    else
                    {
                        _clipRemaining = clipSize;
                    }
                    _isReloading = false;
                    owner.mLogger.Debug("Reloading complete");
                }
                return true;
            }

            ZombieAnimationSynchronizer zomAnim = owner.GetComponent<ZombieAnimationSynchronizer>();
            if (null != zomAnim)
            {
                zomAnim.PlayReload();
            }

            owner.mLogger.Debug("Reloading... (" + reloadTime + " seconds)");
            _isReloading = true;
            _endReloadTime = Time.time + reloadTime;

            return true;
        }

        public virtual void Activate(BaseCharacter target) { }

        public virtual void CompleteAttack()
        {
            mNextAttackTime = Time.time + attackDelay;
            mNextAttackTime += Random.Range(-0.1f, 0.1f); //randomize it up a bit
        }

        /// <summary>
        /// Checks only ammo and clip. The target and the other result values are not used here.
        /// </summary>
        public virtual BeginAttackResult CanBeginAttack(Transform target)
        {
            if (ammo == 0)
            {
                return BeginAttackResult.WeaponNotUsable;
            }

            if (_clipRemaining == 0)
            {
                return BeginAttackResult.ReloadRequired;
            }

            return BeginAttackResult.Success;
        }

        public virtual BeginAttackResult BeginAttack(Transform target)
        {
            BeginAttackResult result = CanBeginAttack(target);

            if ( result != BeginAttackResult.Success)
            {
                return result;
            }

            // Cleared on each attack so that a critical from the previous attack does not carry
            // into this one's DoDamage.
            _isCritical = false;

            if (owner.CombatAgent.CombatBehavior.animAttackOnly)
            {
                // For animation-driven attacks the delay is set here, 0.4 s longer, because
                // DoDamage then skips CompleteAttack.
                mNextAttackTime = Time.time + attackDelay + 0.4f;
                mNextAttackTime += Random.Range(-0.1f, 0.1f); //randomize it up a bit
            }

            // Unlimited (-1) ammo and an untracked clip are left unchanged.
            if (ammo > 0)
                ammo--;
            if (_clipRemaining > 0)
                _clipRemaining--;

            // criticalHitPercentage uses a 0 to 100 scale: 10 passes when Random.value is under
            // 0.1, about one attack in ten.
            if (criticalHitPercentage > (Random.value * 100f))
            {
                _isCritical = true;
            }

            return BeginAttackResult.Success;
        }

        /// <summary>
        /// Builds the final hit. Chaos doubles the base, a critical multiplies it by
        /// criticalHitModifier, and the result is truncated. For example, dmg 15 with a critical at
        /// 1.1 gives 30 then 33 under chaos, and 16.5, truncated to 16, without chaos.
        /// </summary>
        protected void DoDamage(BaseCharacter enemyAgent, float dmg)
        {
            if ( owner.CombatBehavior.isInChaos )
            {
                dmg *= 2.0f;
            }

            int damage;
            if (_isCritical)
            {
                damage = (int)( dmg * criticalHitModifier);
            }
            else
            {
                damage = (int)dmg;
            }

            WeaponHit hit = new WeaponHit(damage, this, enemyAgent, owner);

            // stunPercentage is a 0 to 1 fraction, unlike criticalHitPercentage: 0.2 stuns about
            // one hit in five. Only targets with a CombatAgent can be stunned.
            if (stunPercentage > 0 && enemyAgent.CombatAgent != null && stunPercentage >= UnityEngine.Random.value)
            {
                hit.StunSeconds = stunSeconds;
            }

            enemyAgent.DoDamage(hit);

            if (!owner.CombatAgent.CombatBehavior.animAttackOnly)
            {
                CompleteAttack();
            }
        }

        public virtual void DoDamage(BaseCharacter enemyAgent)
        {
            DoDamage(enemyAgent, damage );
        }


        public virtual void EndAttack() {}

        /// <summary>
        /// Spawns a GameObject as a particle emitter, so a muzzle flash effect
        /// </summary>
        public GameObject PlayWeaponFX(GameObject effect, Vector3 position, Quaternion rotation, bool pooled)
        {
            GameObject effectInstance = null;
            owner.mLogger.Finer("PlayWeaponFX()");

            if (pooled && PoolManager.Instance != null)
            {
                effectInstance = PoolManager.Instance.GetPooledObject(effect);
            }
            else
            {
                effectInstance = Instantiate(effect) as GameObject;
            }

            if (effectInstance != null)
            {
                effectInstance.transform.position = position;
                effectInstance.transform.rotation = rotation;

                ParticleSystem particleSystem = effectInstance.GetComponent<ParticleSystem>();
                if (particleSystem != null)
                {
                    // Simulate with restart resets the system and advances it by a tiny step,
                    // leaving it paused. Play then starts it from that fresh state.
                    particleSystem.Simulate(0.0001f, true);
                    particleSystem.Play();
                }
                else
                {
                    Debug.Log("object is not of type ParticleSystem.  Can not play weapon effect.");
                }

                ParticlesControl partControl = effectInstance.GetComponent<ParticlesControl>();
                if (partControl != null)
                {
                    partControl.enabled = true;
                }
            }
            else
            {
                // Reached when the pool returns nothing. The null is still returned to the caller.
                Debug.Log("No pool found for weapon FX");
            }

            return effectInstance;
        }

    }
}
