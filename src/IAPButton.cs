/*
 * Fills the price label from the store catalog. Until IAPManager has a price, each enable tries
 * again, and it stops once a price is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using VeltaRo;

public class IAPButton : MonoBehaviour {

	public int productId;
	public Text priceLabel;
	private bool populated = false;
	void OnEnable() {
		if (!populated) {
			string price = IAPManager.GetPrice(productId);
			if (price != null) {
				priceLabel.text = price;
				populated = true;
			}			
		}
	}
}
