using UnityEngine;
using System.Collections.Generic;

/*
This class is the central hub of the purchasing system.

It has a public delegate for handling the results.
*/
public class PurchaseManager : MonoBehaviour {
	public delegate void PurchaseResult(Results result, string msg);
	public enum Results {Success, Fail, Canceled};
	
	// product definitions, ideally these will be server provided
	public List<Product> products;
	
	// the purchase adapter 
	private PurchaseAdapter purchaseAdapter = new NullPurchaseAdapter();

	// flag to prevent 2 purchases for 1 user tap
	private bool activeTransaction = false;
	
	
	// Use this for initialization
	void Start () {
		Debug.Log("ProductManager.Start()");
		purchaseAdapter.Init(products);
		
		// Keeps the manager, and its in-progress flag, across scene loads.
		DontDestroyOnLoad(this);
		Debug.Log("ProductManager.Start() complete");
	}
	
	public void doPurchase(string productName, int quantity, PurchaseResult resultDelegate){
		
		// do NOT allow purchases while one is already in progress.
		if(activeTransaction){
			Debug.Log("Purchase transaction in progress.  ignoring new purchase request.");
			return;
		}
		// The flag is set before validation and stays set until the adapter calls the wrapper
		// below. Until then every new request is ignored.
		activeTransaction = true;
		
		Product product = getProductByName(productName);
		// route the purchase request to the device specific adapter
		if(purchaseAdapter != null && product != null && quantity > 0){
			purchaseAdapter.doPurchase(product, quantity,
				delegate(Results result, string msg){
					activeTransaction = false; // clear the flag to allow other calls to doPurchase()
					resultDelegate(result, msg);
				});
		}
		else{
			activeTransaction = false;
			Debug.Log("Error: can not purchase product.");
		}
	}
	
	/// <summary>
	/// Exact, case-sensitive match on productName; the first match wins, and null comes back when
	/// nothing matches.
	/// </summary>
	public Product getProductByName(string productName){
		if(products != null){
			foreach(Product product in products){
				if(product.productName.Equals(productName))
					return product;
			}
		}
		Debug.Log("Error: can not find product definition for product: " + productName);
		return null;
	}
}
