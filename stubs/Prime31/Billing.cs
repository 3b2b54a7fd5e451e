// Stand-in for Prime31's in-app billing (IAP, GoogleIAB): no products, nothing to restore, and every purchase
// answers unpaid.
using System;
using System.Collections.Generic;

public class IAPProduct {
	public string productId;
	public string title;
	public string price;
	public double priceAmount;
	public string currencyCode;
}

public class GooglePurchase {
	public string productId;
}

public static class IAP {
	public static List<GooglePurchase> androidPurchasedItems {
		get { return new List<GooglePurchase>(); }
	}

	public static void init(string androidPublicKey) {}

	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler) {
		// Answers at once, inside this call; the plugin answers later, from the store's callback.
		completionHandler(new List<IAPProduct>());
	}

	public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) {
		completionHandler(false, "billing unavailable: not paid");
	}
}

public static class GoogleIAB {
	public static void setAutoVerifySignatures(bool shouldVerify) {}

	public static void consumeProducts(string[] skus) {}
}
