// Stand-in for Prime31's Google Play In-App Billing plug-in (GoogleIAB, GoogleIABManager,
// GooglePurchase). There is no store here: a purchase goes unpaid (purchaseFailedEvent) unless a
// test has called arrangeNextPurchasePaid. Every call prints one line; a purchase's event comes
// later, through Engine.Post, and skips the handlers of scripts left from an earlier start (a test
// that starts the game again).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId { get; set; }
}

public static class GoogleIABManager
{
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void purchaseSucceeded(GooglePurchase p) { foreach (Action<GooglePurchase> h in live(purchaseSucceededEvent)) h(p); }
	internal static void purchaseFailed(string error) { foreach (Action<string> h in live(purchaseFailedEvent)) h(error); }

	// The handlers whose script is still in the running game: a script of an earlier start (its
	// root object gone) is skipped, as a new process would not have it.
	static List<Delegate> live(Delegate handlers)
	{
		List<Delegate> list = new List<Delegate>();
		if (handlers == null) return list;
		foreach (Delegate d in handlers.GetInvocationList())
		{
			Component c = d.Target as Component;
			if (ReferenceEquals(c, null) || (c != null && c.transform.root.gameObject != null)) list.Add(d);
		}
		return list;
	}
}

public class GoogleIAB
{
	private static bool nextPurchasePaid;

	// For tests only: the next purchaseProduct is paid and succeeds. Nothing else sets this.
	public static void arrangeNextPurchasePaid()
	{
		nextPurchasePaid = true;
	}

	public static void init(string publicKey)
	{
		Engine.Print("googleiab: init");
	}

	public static void queryInventory(string[] skus)
	{
		Engine.Print("googleiab: query inventory (" + string.Join(",", skus) + ")");
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		Engine.Print("googleiab: purchase " + sku);
		bool paid = nextPurchasePaid;
		nextPurchasePaid = false;
		if (!paid)
		{
			Engine.Post(() => GoogleIABManager.purchaseFailed("User canceled. (response: -1005:User cancelled)"));
			return;
		}
		GooglePurchase purchase = new GooglePurchase { productId = sku };
		Engine.Post(() => GoogleIABManager.purchaseSucceeded(purchase));
	}

	public static void consumeProduct(string sku)
	{
		Engine.Print("googleiab: consume " + sku);
	}
}
