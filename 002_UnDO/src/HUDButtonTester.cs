/*
 * A click adds or removes a test HUD icon through the HUDTester on the object named "HudTester".
 * Adding clones dummyObj and names the clone "iconObj". Removing finds an object by that name,
 * unregisters it from the HUD and destroys it.
 */
using UnityEngine;

public class HUDButtonTester : MonoBehaviour
{
    public GameObject dummyObj;
    public bool doAdd = true;

    private HUDTester hudTester;

    void Start()
    {
        GameObject tempObj = GameObject.Find("HudTester");
        if (tempObj != null)
        {
            hudTester = tempObj.GetComponent<HUDTester>();
        }

        if (hudTester == null)
        {
            Debug.Log("Can not find HUDTester");
        }
    }

    void OnClick()
    {
        Debug.Log("click");

        if (hudTester == null)
        {
            return;
        }

        if (doAdd)
        {
            GameObject iconObj = Instantiate(dummyObj) as GameObject;
            iconObj.name = "iconObj";
            hudTester.AddUnit(iconObj);
        }
        else
        {
            Debug.Log("Remove icon!!!!");
            // Find returns a single match, so if several clones exist, each click removes only one
            // of them.
            GameObject icon = GameObject.Find("iconObj");
            if (icon != null)
            {
                hudTester.RemoveUnit(icon);
                Destroy(icon);
            }
        }
    }

}
