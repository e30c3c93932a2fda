using UnityEngine;

/// <summary>
/// Purchase on click -
/// attach this to an NGUI sprite for a given product.
/// tapping the sprite will start the purchase process.
/// 
/// Currently:
/// -> Logs purchases
/// -> announces than number of items given
/// </summary>
public class PurchaseOnClick : MonoBehaviour {
	public string productName;
	private PurchaseManager purchaseManager;

	void Start () {
		// its kinda awful that we can't use static instances due
		// to them less than ideal game creation structure.
		GameObject extPUrchManObj = GameObject.Find("PurchaseManager");
		if(extPUrchManObj != null){
			purchaseManager = extPUrchManObj.GetComponent<PurchaseManager>();	
		}

		if(purchaseManager == null){
			UnityEngine.Debug.Log("Error: can not find purchaseManager game object.  Purchasing is disabled.");
		}
	}
	void OnClick(){
		if(purchaseManager != null){
			// Buys a quantity of 1. The callback runs once the purchase finishes, whether it
			// succeeded or not.
			purchaseManager.doPurchase(productName, 1, delegate(PurchaseManager.Results result, string msg) {
				if(result == PurchaseManager.Results.Success){
					if(BrainSupplyManager.Instance != null)
					{
						// -1 is passed on when the product can't be found by name.
						int numBrains = -1;

						Product prod = purchaseManager.getProductByName(this.productName);
						if(prod != null){
							numBrains = prod.brainsPer;
						}
						// The coroutine runs on this component, so the confirmation stops if this
						// object is disabled or destroyed.
						StartCoroutine( BrainSupplyManager.Instance.DoPurchaseConfirmation(numBrains) );
					}else{
						Debug.LogError("PurchaseOnClick: OnClick: No BrainSupplyManager found!");
					}
				}else{
					UnityEngine.Debug.Log("Purchase failed or was canceled.");
				}
				return;
			});
		}
	}
}
