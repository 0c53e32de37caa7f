/*
 * Sends purchases and restores to Store with removeAds as the callback, which sets ADS_AVAILABLE
 * to 0 and has GameManager check its ads; registers itself with GameManager on waking.
 */
using UnityEngine;
using Services;

public class InAppPurchase : MonoBehaviour {

	private GameManager gameManager;
	
	void Awake()
	{
		gameManager = GameObject.Find("Managers").GetComponent<GameManager>();
		gameManager.plugin_InAppPurchase = this;
	}
	
	public void purchaseItem(string id)
	{
		Store.Purchase(id, removeAds);
	}
	
	public void restorePurchases()
	{
		Store.Restore(removeAds);
	}
	
	// every product sold removes the ads
	private void removeAds(string id)
	{
		gameManager.ADS_AVAILABLE = 0;
		gameManager.checkIfNeedsRemoveAds();
	}
}
