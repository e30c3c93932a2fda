using System.Collections.Generic;

/// <summary>
/// A platform's way of buying products, behind PurchaseManager. PurchaseManager takes no new
/// purchase until the adapter has answered doPurchase through resultDelegate.
/// </summary>
public interface PurchaseAdapter
{
	void Init(List<Product> products);

	void doPurchase(Product product, int quantity, PurchaseManager.PurchaseResult resultDelegate);
}
