/*
 * Singleton front end for in-app purchases. On its first Init it picks a billing controller from
 * HardConfig.iap_network, adds it to the same GameObject and subscribes to its events. Every Init
 * call is then passed on to that controller.
 */
using System.Collections;
using UnityEngine;

public class IAPManager : MonoSingleton<IAPManager>
{
	private BaseIAPController _controller;

	public System.Action<bool> onPurchaseCompleted;

	public void Init()
	{
		if (_controller == null)
		{
			switch (HardConfig.iap_network)
			{
			case "appstore_iap":
				_controller = base.gameObject.AddComponent<StoreKitController>();
				break;
			case "google_iap":
				_controller = base.gameObject.AddComponent<IAPController>();
				break;
			case "amazon_iap":
				_controller = base.gameObject.AddComponent<AmazonController>();
				break;
			// Any unrecognised network name falls back to LocalController.
			default:
				_controller = base.gameObject.AddComponent<LocalController>();
				break;
			}
			_controller.onPurchaseFailedToReward += onPurchaseFailedToReward;
			_controller.onPurchaseCompleted += onControllerPurchaseCompleted;
		}
		_controller.Init();
	}

	private void onControllerPurchaseCompleted(bool success)
	{
		if (onPurchaseCompleted != null)
		{
			onPurchaseCompleted(success);
		}
	}

	private void onPurchaseFailedToReward()
	{
		if (!TutorialManager.tutorial_active)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("title", LanguageManager.get_key("buy_google_product_error_dialog_title"));
			hashtable.Add("text", LanguageManager.get_key("reward_google_purchase_error_dialog_text"));
			GenericBaseDialog<AlertDialog>.show_dialog(hashtable);
		}
	}

	public void PurchaseConsumableProduct(string key, string action_id)
	{
		_controller.PurchaseConsumableProduct(key, action_id);
	}

	public string GetPriceString(string key)
	{
		return _controller.getPriceLabel(key);
	}

	public void loadNetworkResponce(Hashtable data)
	{
		if (_controller != null)
		{
			_controller.loadNetworkResponce(data);
		}
	}

	public void ConsumeIfNeeded()
	{
	}

	public void fixPurchases()
	{
		_controller.fixPurchases();
	}
}
