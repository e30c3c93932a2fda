using System;
using UnityEngine;

/// <summary>
/// The chaos bar: shows the player's flesh against its maximum, and raises ChaosPowerReady each
/// time the bar fills up.
/// </summary>
public class FleshMeterHandler : MonoBehaviour
{
    public UIProgressBar fleshBar;

    public event Action ChaosPowerReady;

    private RtsPlayerManager mPlayerManager;
    private bool mIsFull;

    void Start()
    {
        mPlayerManager = PlayerManager.Instance as RtsPlayerManager;
        mPlayerManager.FleshSupplyChanged += UpdateMeter;

        UpdateMeter(mPlayerManager.getFlesh());
    }

    void OnDestroy()
    {
        if (mPlayerManager != null)
        {
            mPlayerManager.FleshSupplyChanged -= UpdateMeter;
        }
    }

    /// <summary>
    /// For example, 250 of 1000 flesh fills a quarter of the bar. The event is raised only when the
    /// bar goes from not full to full, so it fires again only after some flesh was spent.
    /// </summary>
    private void UpdateMeter(int flesh)
    {
        int maxFlesh = mPlayerManager.getMaxFlesh();
        if (maxFlesh > 0)
        {
            fleshBar.value = Mathf.Clamp01((float)flesh / maxFlesh);
        }
        else
        {
            fleshBar.value = 0f;
        }

        bool wasFull = mIsFull;
        mIsFull = flesh >= maxFlesh;

        if (mIsFull && !wasFull && ChaosPowerReady != null)
        {
            ChaosPowerReady();
        }
    }
}
