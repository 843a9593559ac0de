// Stand-in for the Tapjoy Unity SDK (TapjoyUnity): never connected, no ad content, no currency.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapjoyUnity
{
	public class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action<int> OnViewDidClose;
		public static event Action<string, int> OnEarnedCurrency;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;

		public static readonly List<string> trackedPurchases = new List<string>();

		public static void GetCurrencyBalance()
		{
			PluginCallbacks.Later(() => { if (OnGetCurrencyBalanceResponseFailure != null) OnGetCurrencyBalanceResponseFailure("Tapjoy is not connected"); });
		}

		public static void SpendCurrency(int amount)
		{
			Debug.Log("Tapjoy: not connected, nothing spent");
		}

		public static void TrackPurchase(string productId, string currencyCode, double productPrice)
		{
			string e = productId + " " + productPrice + " " + currencyCode;
			Debug.Log("Tapjoy: TrackPurchase " + e);
			trackedPurchases.Add(e);
		}
	}

	// A placement never has content: a request reports back with IsContentAvailable() false.
	public class TJPlacement
	{
		public static event Action<TJPlacement> OnContentReady;

		public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(); }

		public bool IsContentAvailable() { return false; }

		public void RequestContent()
		{
			PluginCallbacks.Later(() => { if (OnContentReady != null) OnContentReady(this); });
		}

		public void ShowContent()
		{
			Debug.Log("Tapjoy: no content to show");
		}
	}
}
