using System;
using UnityEngine;

/// <summary>
/// HUD button that merges the selected grunt zombies into one special zombie, paying the new
/// zombie's flesh cost. MergeGroup refunds the cost if the merge is cancelled.
/// </summary>
public class MutateButtonHandler : MonoBehaviour
{
    // The zombie to make; its UnitProfile gives the type and the flesh cost.
    public GameObject morphPrefab;
    public int numUnitsRequired = 3;
    public GameObject mergeEffect;
    public AudioClip mergeSound;
    public Material bossMergeMaterial;

    public event Action MutateEvent;

    private PL.Prolog mLogger;

    void Awake()
    {
        mLogger = PL.Prolog.AttachLogger(gameObject);
    }

    /// <summary>
    /// A disabled button takes no clicks.
    /// </summary>
    public void EnableMutateButton(bool enable)
    {
        GetComponent<UIButton>().isEnabled = enable;
    }

    // called by UICamera, NGUIs collider and ray logic
    void OnClick()
    {
        if (!GetComponent<UIButton>().isEnabled)
        {
            return;
        }

        RtsPlayerManager playerManager = PlayerManager.Instance as RtsPlayerManager;
        UnitProfile profile = morphPrefab.GetComponent<UnitProfile>();

        MergeInfo mergeInfo = new MergeInfo();
        mergeInfo.UnitType = profile.type;
        mergeInfo.numUnitsRequired = numUnitsRequired;
        mergeInfo.fleshCost = (int)profile.fleshCost;
        mergeInfo.mergeEffect = mergeEffect;
        mergeInfo.mergeSound = mergeSound;
        mergeInfo.bossMergeMaterial = bossMergeMaterial;

        if (playerManager.getFlesh() < mergeInfo.fleshCost)
        {
            mLogger.Debug("MutateButtonHandler: not enough flesh (" + playerManager.getFlesh() + " of " + mergeInfo.fleshCost + ")");
            return;
        }

        if (!playerManager.GetRtsControls().MutateSelection(mergeInfo, morphPrefab))
        {
            return;
        }

        // Paid once the merge has started. The group holds this MergeInfo, so it sees the flag.
        playerManager.removeFlesh(mergeInfo.fleshCost);
        mergeInfo.fleshDeducted = true;

        if (MutateEvent != null)
        {
            MutateEvent();
        }
    }
}
