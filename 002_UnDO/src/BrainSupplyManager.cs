/*
 * Shows and hides the brain supply panel and briefly shows a purchase confirmation. Showing is
 * immediate, while hiding plays a scale-down animation first. Hiding also re-enables the upgrade
 * screen's node buttons when that screen exists. A confirmation fills in the purchased amount,
 * waits one second and then runs the same exit sequence.
 */
using System.Collections;
using UnityEngine;

public class BrainSupplyManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so if several instances wake, the last one is what Instance returns.
    /// </summary>
    private static BrainSupplyManager instance;
        
    public GameObject purchaseConfirmationPanel;
    public GameObject brainSupplyPanel;

    public static BrainSupplyManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;

        if (purchaseConfirmationPanel == null || brainSupplyPanel == null)
        {
            Debug.LogError("Links missing from BrainSupplyHandler!");
        }
    }

	/// <summary>
	/// Only the hide path is animated, and it runs as a coroutine on this component.
	/// </summary>
	public void EnableBrainSupply(bool enable) {
		if (enable) {
			brainSupplyPanel.SetActive(true);
		} else {					
			StartCoroutine (DoExit ());
		}
	}
    
    /// <summary>
    /// Waits a frame before playing ScaleDownToZero. It then waits one second before deactivating,
    /// so the animation is not cut short.
    /// </summary>
    public IEnumerator DoExit()
    {
        yield return null;
		brainSupplyPanel.animation.Play("ScaleDownToZero");
		yield return new WaitForSeconds(1f);
		brainSupplyPanel.SetActive(false);
		
		if(UpgradeScreenManager.Instance != null)
		{
			UpgradeScreenManager.Instance.EnableNodeButtons(true);
		}
    }

    /// <summary>
    /// After one second this starts DoExit, which hides brainSupplyPanel rather than
    /// purchaseConfirmationPanel.
    /// </summary>
    public IEnumerator DoPurchaseConfirmation(int amountPurchased)
    {
        if (purchaseConfirmationPanel != null)
        {
            // The panel is activated before the label search, because GetComponentsInChildren with
            // no arguments skips inactive objects.
            purchaseConfirmationPanel.SetActive(true);

            UILabel[] labels = purchaseConfirmationPanel.GetComponentsInChildren<UILabel>();
            if (labels.Length > 0)
            {
                foreach (UILabel label in labels)
                {
                    // Every child label named "02Amount" gets the amount; other labels are left
                    // untouched.
                    if (label.gameObject.name == "02Amount")
                    {
                        label.text = amountPurchased.ToString();
                    }
                }
            }
            else
            {
                Debug.LogError("UpgradeScreenManager: DoPurchaseConfirmation: No purchaseConfirmationPanel found!");
            }
        }

        yield return new WaitForSeconds(1.0f);
        StartCoroutine(DoExit());
    }
	
}
