using UnityEngine;
using System.Collections.Generic;

public class ApplePurchaseAdapter : PurchaseAdapter {
	
	private List<Product> products;
	
	// store the user's desired purchase result delegate so we can invoke it when the ios plugin responds
	private PurchaseManager.PurchaseResult resultDelegate;
	
	public void Init(List<Product> products){
		Debug.Log( "ApplePurchaseApadter.Init()");
		this.products = products;
	}
	
	public void doPurchase(Product product, int quantity, PurchaseManager.PurchaseResult resultDelegate){
	}
	
	/// <summary>
	/// Looks for an exact match on appleProductId and returns the first one. Logs and returns null
	/// when there is no list or no match.
	/// </summary>
	private Product getProductByAppleId(string appleId){
		if(products != null){
			foreach(Product product in products){
				if(product.appleProductId.Equals(appleId))
					return product;
			}
		}
		Debug.Log("Error: can not find product definition for product with appleID: " + appleId);
		return null;
	}
}
