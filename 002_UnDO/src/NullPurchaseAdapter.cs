using System.Collections.Generic;
using UnityEngine;

/*
Dummy adaptor that "does nothing" except print the following log lines. 

This is intended to be a placeholder where no platform specific functionality
is available and to support testing on other platforms.
*/
	
public class NullPurchaseAdapter : PurchaseAdapter {
	
	public PurchaseManager.Results result = PurchaseManager.Results.Fail;
	
	public void Init(List<Product> products){
		Debug.Log( "NullPurchaseAdapter.Init(): purchasing is disabled");
	}
	
	/// <summary>
	/// Calls back synchronously with result: purchasing is disabled, so it answers Fail unless a
	/// tester sets it. This clears PurchaseManager's in-progress flag before doPurchase returns.
	/// </summary>
	public void doPurchase(Product product, int quantity, PurchaseManager.PurchaseResult resultDelegate){
		Debug.Log("NullPurchaseApadter.doPurchase(): purchasing is disabled");
		resultDelegate(result, "Null Purchase retuning: " + result);
	}
}
