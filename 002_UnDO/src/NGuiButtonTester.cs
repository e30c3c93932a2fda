/*
 * On click, logs the configured message and then closes the nearest ancestor popup menu, if there
 * is one.
 */
using UnityEngine;

public class NGuiButtonTester : MonoBehaviour {

    public string msg = "Button Clicked";

    public void OnClick()
    { 
        Debug.Log(msg);

        // HACK to close popup menu
        Transform parent = gameObject.transform.parent;
        // Climbs from the parent upward until it finds a PopupMenuGui or passes the root, where
        // parent becomes null.
        while (parent != null && parent.GetComponent<PopupMenuGui>()==null)
        {
            parent = parent.transform.parent;
        }
        if (parent != null)
        {
            parent.GetComponent<PopupMenuGui>().ClosePopupMenu();
        }

    }
}
