/*
 * Runs a merge of several CombatAgents into one new unit. init picks the member nearest the group
 * centroid as the target and tells each member's Commandable to start merging; members report in
 * through Merge, and once all have, WaitForMorph runs on the target to spawn the morph prefab,
 * fade the old bodies and destroy them. Cancel can stop it at any stage, reverting live members
 * and refunding flesh, and IsReadyToMerge is where a stalled merge times out. MergeState goes from
 * WaitingForMerge to PerformingMerge, ending at MergeDone or MergeFailed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using UnDO;

public class MergeInfo {
    public UnitProfile.UnitType UnitType;
    public GameObject mergeEffect;
    public AudioClip mergeSound;
    public Material bossMergeMaterial;
    public int numUnitsRequired;
    public int fleshCost;
    /// <summary>
    /// Cancel refunds fleshCost only when this is true.
    /// </summary>
    public bool fleshDeducted;
    /// <summary>
    /// Seconds between pulling members out of player control and spawning the morph; a Cancel
    /// during this pause aborts the morph.
    /// </summary>
    public float mergeDelay = 1.0f;
    public float mergeDragSpeed = 0.05f;
    public float fleeMaxRadDelta = 0.5f;
    public float fleeMaxMagDelta = 0.02f;
    /// <summary>
    /// Length of both fade coroutines; WaitForMorph waits mergeTime minus 0.1 before destroying
    /// members, e.g. 2.0 gives 1.9 s.
    /// </summary>
    public float mergeTime = 2.0f;
}

/// <summary>
/// Holds one merge's state; init must be called first, since the group, info and target stay null
/// until then.
/// </summary>
public class MergeGroup : ScriptableObject {

    /// <summary>
    /// Set once by Cancel; turns later Cancel calls into no-ops and halts WaitForMorph after its
    /// first wait.
    /// </summary>
    bool mIsCanceling;
    /// <summary>
    /// The caller's list itself, not a copy, so later changes to it change the count that completes
    /// the merge.
    /// </summary>
    List<CombatAgent> mGroup;
    /// <summary>
    /// Members that reported through Merge; repeats aren't filtered, so one agent reporting twice
    /// counts twice.
    /// </summary>
    List<CombatAgent> mReadyGroup = new List<CombatAgent>();
    GameObject mMorphPrefab;
    MergeInfo mInfo;
    CombatAgent mMergeTarget;
    
    float failsafeTimeout = 45.0f; // 45 seconds should be enough time to get the merge orders carried out.
    float mergeStartTime;
    MergeState mMergeState;

    public int NumUnmerged {
        get { return mGroup.Count - mReadyGroup.Count; }
    }

    public List<CombatAgent> Group {
        get { return mGroup; }
    }

    public CombatAgent MergeTarget {
        get { return mMergeTarget; }
    }

    public MergeState MergeState {
        get { return mMergeState; }
    }

    public GameObject MorphPrefab {
        get { return mMorphPrefab; }
    }

    public float MergeDragSpeed {
        get { return mInfo.mergeDragSpeed; }
    }

    public float FleeMaxRadDelta {
        get { return mInfo.fleeMaxRadDelta; }
    }

    public float FleeMaxMagDelta {
        get { return mInfo.fleeMaxMagDelta; }
    }

    /// <summary>
    /// An empty list leaves no closest member and throws, after state and fields are already set
    /// but before any member is told to merge.
    /// </summary>
    public void init(List<CombatAgent> mergeGroup, MergeInfo mergeInfo, GameObject morphPrefab) {
        mGroup = mergeGroup;
        mMorphPrefab = morphPrefab;
        mInfo = mergeInfo;
        mMergeState = MergeState.WaitingForMerge;
        
        // Select the zombie closest to the group centroid as the merge target
        List<GameObject> gObjList = mergeGroup.ConvertAll<GameObject>(delegate(CombatAgent x) { return x.transform.gameObject; });
        Vector3 groupCenter = GameUtil.FindCentroid(gObjList);
        CombatAgent targ = null;
        GameObject closestGObj = GameUtil.FindClosest(groupCenter, gObjList);
        if (closestGObj != null) {
            targ = closestGObj.GetComponent<CombatAgent>();
        }
        if (targ == null) {
            Debug.LogError("Can't find closet zombie for merge group");
            throw new Exception("Can't find closet zombie for merge group");
        }
        
        // Starts the failsafe clock; target and time are set before members are told, so
        // StartMerge can already read MergeTarget.
        mergeStartTime = Time.time;
        mMergeTarget = targ;
        
        // Send all zombies to the merge target
        foreach (CombatAgent agent in mergeGroup) {
            agent.Commandable.StartMerge(this);
        }
    }

    /// <summary>
    /// Marks one member as arrived; when the ready count equals the group size the morph starts.
    /// Agents outside the group only trigger a warning.
    /// </summary>
    public void Merge(CombatAgent agent) {
        if (!mGroup.Contains(agent)) {
            agent.mLogger.Warn("Not contained in merge group!");
            return;
        }
        
        mReadyGroup.Add(agent);
        
        if (mReadyGroup.Count == mGroup.Count) {
            Debug.Log("Done merging " + mGroup.Count + " targets");
            mMergeState = MergeState.PerformingMerge;
            
            // Do morphing...
            MergeTarget.StartCoroutine(WaitForMorph());
        }
    }

    /// <summary>
    /// Order: remove members from player control, wait mergeDelay, spawn effect, sound and morph
    /// prefab (which the player then controls), fade, wait out the fade, then destroy the members.
    /// </summary>
    IEnumerator WaitForMorph() {

        // Remove the zombies from the scene
        RtsPlayerManager playerManager = PlayerManager.Instance as RtsPlayerManager;
        // Members are flagged isInvulernerable and leave the player's roster before the delay,
        // while staying in the scene.
        foreach (CombatAgent agent in mGroup) {
            agent.Character.isInvulernerable = true;
            playerManager.RemoveControlledZombie(agent.Character);
        }
        
		yield return new WaitForSeconds(mInfo.mergeDelay);

        // A Cancel during the delay ends here with nothing spawned; the state stays as Cancel set
        // it.
        if (mIsCanceling) {
            Debug.LogWarning("Merge canceled after already in progress!");
            yield break;
        }
		
		GameObject effect = null;
        if (mInfo.mergeEffect != null) {
            effect = (GameObject) MonoBehaviour.Instantiate(mInfo.mergeEffect, MergeTarget.transform.position , Quaternion.identity);
            if (effect == null) {
                Debug.Log("Failed to create morph effect");
            }
        } else {
            Debug.Log("no morph effect");
        }

        if (mInfo.mergeSound != null) {
            if (SoundManager.Instance != null) {
                SoundManager.Instance.PlayAudioClip(mInfo.mergeSound, MergeTarget.transform.position, false);
            }
        } else {
            Debug.Log("No merge sound");
        }

		GameObject zGO = (GameObject)MonoBehaviour.Instantiate(MorphPrefab, MergeTarget.transform.position, MergeTarget.transform.rotation);
        // If the morph prefab can't be created, Cancel reverts the members and refunds flesh where
        // due.
        if (zGO == null) {
            Cancel();
            yield break;
        }        
        BaseCharacter zBase = zGO.GetComponent<BaseCharacter>();
        if (zBase != null) {
            zBase.isSpawning = true;
            playerManager.AddControlledZombie(zBase);
        }        

        SimpleLOD lodComponentBoss  = zGO.GetComponent< SimpleLOD >();

        UnitProfile bossProfile = zGO.GetComponent<UnitProfile>();
        if (bossProfile != null) {
            if (bossProfile.type == UnitProfile.UnitType.TankZombie) {
                zGO.transform.position = new Vector3(zGO.transform.position.x + 0.4f, zGO.transform.position.y, zGO.transform.position.z - 0.8f);
            }
        }

        // Play the spawning up animation
        ZombieAnimationSynchronizer bossAnimations = zGO.GetComponent< ZombieAnimationSynchronizer >();
        // Not null-checked: MorphPrefab must carry ZombieAnimationSynchronizer, or this throws,
        // ending the coroutine before members are destroyed and leaving the state at
        // PerformingMerge.
        bossAnimations.PlaySpawn();
       
        // Gradually fade the zombie/s spawning from the glow texture to his own flesh overlayed with an Inner glow.
        if (mInfo.bossMergeMaterial != null) {
            if (lodComponentBoss != null){
                // LOD switching stays off during the fade so the faded model remains current; it
                // is switched back on after the wait.
                lodComponentBoss.EnableLODSwitching(false);
                GameObject model = lodComponentBoss.GetCurrentLODModel();
                if (model != null) {
                    SkinnedMeshRenderer skin = model.GetComponentInChildren<SkinnedMeshRenderer>();
                    if (skin != null) {
                        CombatAgent bossAgent = zGO.GetComponent< CombatAgent >();
                        bossAgent.StartCoroutine(Util.FadeInWithGlowColorWhileGlowFadesOut(skin, mInfo.bossMergeMaterial, Color.red, mInfo.mergeTime));
                    }
                }                
            }
        }
        // Consume the morph group.
        if (mInfo.bossMergeMaterial != null) {
            foreach (CombatAgent minion in mGroup) {
                SimpleLOD lodComponentGrunt = minion.GetComponent< SimpleLOD >();
                if (lodComponentGrunt != null){
                    lodComponentGrunt.EnableLODSwitching(false);
                    GameObject model = lodComponentGrunt.GetCurrentLODModel();
                    if (model != null) {
                        SkinnedMeshRenderer skin = model.GetComponentInChildren<SkinnedMeshRenderer>();
                        if (skin != null) {
                            skin.receiveShadows = false;
						
                            // Each member gets its own copy of bossMergeMaterial carrying that
                            // member's texture, so the shared asset is left unchanged.
                            Material gruntMergeMaterial = new Material(mInfo.bossMergeMaterial);
                            gruntMergeMaterial.mainTexture = skin.renderer.material.mainTexture;
                            // Member fades are hosted on the target, itself one of the members
                            // handed to BaseCharacter.Destroy after the wait.
                            MergeTarget.StartCoroutine(Util.FadeToGlowWhileSliceFadeOut(skin, gruntMergeMaterial, Color.red, mInfo.mergeTime));
                        }
                    }
                }
            }
        }
        // 0.1 s shorter than the fades, so members are destroyed just before their fades reach
        // full length.
        yield return new WaitForSeconds(mInfo.mergeTime - 0.1f);
        if (lodComponentBoss != null){
            lodComponentBoss.EnableLODSwitching(true);
        }
        if (zBase != null) {
            zBase.isSpawning = false;
        }

        foreach (CombatAgent agent in mGroup) {
            if (agent != null) {
                BaseCharacter baseChar = agent.GetComponent< BaseCharacter >();
                if (baseChar != null) {
                    baseChar.Destroy();
                }
            }
        }

        // Reached only when the coroutine runs to the end; a cancel leaves MergeFailed instead.
        mMergeState = MergeState.MergeDone;
    }

    /// <summary>
    /// Also runs the failsafe: once 45 s have passed since init, any call while the group still
    /// waits for its members cancels it. Agents already ready still get true.
    /// </summary>
    public bool IsReadyToMerge(CombatAgent agent) {
        // Only WaitingForMerge times out: e.g. init at 10 s and a call at 55 s cancels, but a
        // morph already in progress is left alone.
        if (mMergeState == MergeState.WaitingForMerge && Time.time - mergeStartTime >= failsafeTimeout) {
            Debug.LogWarning("Merge Timeout exceeded.  " + mReadyGroup.Count + " out of " + mGroup.Count + " units ready. Cancelling the merge.");
            Cancel();
        }
        
        // An already-ready agent still gets true even if this same call just cancelled the group.
        if (mReadyGroup.Contains(agent)) {
            return true;
        }
        return false;
    }

    public bool Contains(CombatAgent agent) {
        return mGroup.Contains(agent);
    }
    
    /// <summary>
    /// Reverts the merge once: live members get CancelMerge, the state becomes MergeFailed, and
    /// deducted flesh is refunded; repeat calls return at once.
    /// </summary>
    public void Cancel() {
        if (mIsCanceling) {
            return;
        }
        PL.PrologManager.Log(PL.Levels.Info, "Merge group canceled");
        mIsCanceling = true;
        // start by reconstituting those zombies still in game and reseting colors
        foreach (CombatAgent agent in mGroup) {
            if ((agent != null) && agent.IsAlive)  {
                agent.CancelMerge();
            }
        }
        
        // make sure this doesn't get re-processed
        mMergeState = MergeState.MergeFailed;
        
        if (mInfo.fleshDeducted) {
            // Direct cast: a null manager is skipped, but a PlayerManager of another type throws
            // here.
            RtsPlayerManager rtsManager = (RtsPlayerManager) PlayerManager.Instance;
            if (rtsManager != null) {
                rtsManager.addFlesh(mInfo.fleshCost);
            }
        }
    }
    
}
