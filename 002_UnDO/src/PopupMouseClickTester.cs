/*
 * A mouse-down toggles the attached PopupMenu. A visible menu is closed. Otherwise it opens on
 * page 0, or on page 1 when an attached CombatAgent reports that it is not alive.
 */
using UnityEngine;

public class PopupMouseClickTester : MonoBehaviour
{ 
    public void OnMouseDown()
    {
        PopupMenu popup = GetComponent<PopupMenu>();

        if (popup == null)
        {
            Debug.Log("no PopupMenu Component");
            return;
        }

        if (popup.isVisible())
        {
            popup.CloseMenu();
        }
        else
        {
            int initialPage = 0;

            CombatAgent combatAgent = gameObject.GetComponent<CombatAgent>();
            if (combatAgent != null)
            {
                if (!combatAgent.IsAlive)
                {
                    initialPage = 1;
                }
            }

            popup.OpenMenu(initialPage);
        }
    }
}
