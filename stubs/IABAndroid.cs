// Plain stand-in for the Android in-app billing plugin. It always answers unpaid: a purchase is refused a second
// later, as a store's dialog would. Nothing here raises success; only a test's own call may.
using System;
using UnityEngine;

public class IABAndroid {

	public static void init(string key) {
		Console.WriteLine("billing: init");
	}

	public static void purchaseProduct(string productId) {
		Console.WriteLine("billing: purchase " + productId);
		Engine.After(null, 1, () => {
			Console.WriteLine("billing: " + productId + " refused");
			IABAndroidManager.purchaseFailedEvent?.Invoke(productId);
		});
	}
}

public class IABAndroidManager {
	public static Action<string> purchaseSucceededEvent, purchaseCancelledEvent, purchaseRefundedEvent, purchaseFailedEvent;
	public static Action transactionsRestoredEvent;
}
