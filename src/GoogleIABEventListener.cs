using UnityEngine;
using System.Collections;

/// <summary>
/// Hands Google Play billing's answers to the store that asked: the zombie shop while it is open
/// (it hides otherScreen/inapp, s_zombieShop.Start), otherwise the coins and gems store on
/// otherScreen/inapp, which also answers for the lab pass. A bought product is consumed so that it
/// can be bought again.
/// </summary>
public class GoogleIABEventListener : MonoBehaviour {

	void OnEnable()
	{
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
	}

	void OnDisable()
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
	}

	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		PlayerPrefs.SetString("GotInappResponce", "GotResponse");
		shop().SendMessage("OnPurchaseCompleted", purchase.productId);
		GoogleIAB.consumeProduct(purchase.productId);
	}

	void purchaseFailedEvent(string error)
	{
		Debug.Log("purchase failed: " + error);
		PlayerPrefs.SetString("GotInappResponce", "GotResponse");
		shop().SendMessage("OnPurchaseFailed");
	}

	// SendMessage does not reach an inactive object, so inapp is switched on first.
	GameObject shop()
	{
		if(GameObject.Find("zombie_shop(Clone)") != null)
		{
			return GameObject.Find("zombie_shop(Clone)");
		}
		GameObject inapp = GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject;
		inapp.SetActive(true);
		return inapp;
	}
}
