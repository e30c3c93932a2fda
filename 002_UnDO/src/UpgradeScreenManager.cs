using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the upgrade screen. While the brain supply panel is open the upgrade node buttons are off;
/// BrainSupplyManager.DoExit turns them on again when the panel closes.
/// </summary>
public class UpgradeScreenManager : MonoBehaviour
{
	private static UpgradeScreenManager instance;

	// The buttons of the upgrade tree's nodes. A button takes clicks through its collider.
	public GameObject[] nodeButtons = new GameObject[0];

	private PL.Prolog mLogger;

	public static UpgradeScreenManager Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		// The last instance to run Awake becomes Instance.
		instance = this;
		mLogger = PL.Prolog.AttachLogger(gameObject);
	}

	public IEnumerator DoBrainSupply()
	{
		EnableNodeButtons(false);
		// The panel opens a frame later, so the click that asked for it does not reach it.
		yield return null;

		if (BrainSupplyManager.Instance != null)
		{
			BrainSupplyManager.Instance.EnableBrainSupply(true);
		}
		else
		{
			mLogger.Error("UpgradeScreenManager: DoBrainSupply: Could not find BrainSupplyManager!");
			EnableNodeButtons(true);
		}
	}

	public void EnableNodeButtons(bool enable)
	{
		foreach (GameObject button in nodeButtons)
		{
			if (button.collider != null)
			{
				button.collider.enabled = enable;
			}
		}
	}
}
