/*
 * Draws one button for each product that the scene's PurchaseManager lists; clicking a button asks
 * for one unit of that product by name, and the result callback does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tests the purchasing GUI
/// </summary>
public class PurchaseGuiTester : MonoBehaviour 
{
    public GUISkin skin;
    private PurchaseManager purchaseManager;
   
    /// <summary>
    /// The manager is looked up once, by object name; if the object or its component is missing, a
    /// message is logged and OnGUI draws nothing from then on.
    /// </summary>
    void Start () 
    {
        GameObject go = GameObject.Find("PurchaseManager");
        if (go != null)
        {
            purchaseManager = go.GetComponent<PurchaseManager>();
        }

        if (purchaseManager == null)
        {
            Debug.Log ("Error: can not find purchaseManager game object.  Purchasing is disabled.");
        }
	}
	
    
    void OnGUI() 
    {
        if (purchaseManager == null)
        {
            return;
        }
        
        List<Product> products = purchaseManager.products;

        // The panel starts 500 pixels down, is 300 wide and fills the remaining screen height.
        GUILayout.BeginArea (new Rect (0, 500, 300, Screen.height-500));
        GUILayout.BeginVertical ();
        
        GUILayout.Label("Products:", skin.label);
        
        foreach (Product key in products) 
        {
            if (GUILayout.Button(key.displayText, skin.button)) 
            {
                purchaseManager.doPurchase(key.productName, 1, 
                                           delegate(PurchaseManager.Results result, string msg)
                                           {
                    });

            }
        }

        GUILayout.EndVertical ();
        GUILayout.EndArea ();
    }
}
