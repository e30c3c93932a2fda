using UnityEngine;

/// <summary>
/// Shows a message on the scene's modal panel. The panel starts hidden and its own button closes
/// it again.
/// </summary>
public class GenericGuiManager : MonoBehaviour
{
    public GameObject genericModalPanel;
    public UILabel genericModalLabel;

    private static GenericGuiManager instance;

    private PL.Prolog mLogger;

    void Awake()
    {
        mLogger = PL.Prolog.AttachLogger(gameObject);
        instance = this;
    }

    public static void ShowGenericModalPanel(string message)
    {
        if (instance == null)
        {
            Debug.LogWarning("GenericGuiManager: no manager in the scene, message not shown: " + message);
            return;
        }

        instance.mLogger.Debug("ShowGenericModalPanel: " + message);
        instance.genericModalLabel.text = message;
        instance.genericModalPanel.SetActive(true);
    }
}
