/*
 * Adapts the Tapjoy SDK to the video ad wrapper events, treating spent currency as the sign that a
 * rewarded video finished. After connect, one placement is created and a coroutine on the shared
 * CoroutineManager polls the balance every five seconds; any positive balance or earned amount is
 * spent at once, and each spend response raises OnVideoCompleted. Closing an ad view raises the
 * availability and closed events and polls again. Handlers sit on static SDK events, so
 * AddListeners and RemoveListeners must be paired.
 */
using System;
using UnityEngine;
using System.Collections;
using TapjoyUnity;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

public class TapJoyWrapper : VideoAdsWrapper 
{
    private TJPlacement directPlayPlacement;
    private IEnumerator _balance_co;

    public override void AddListeners() {
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        
        // Awards currency after the rewarded video has successfully completed.
        Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
        Tapjoy.OnViewDidClose += HandleOnViewDidClose;
        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnSpendCurrencyResponse += HandleOnSpendCurrencyResponse;
    }

    public override bool HaveAd {
        get {
            // False until connect has created the placement and requested content is available.
            return directPlayPlacement != null && directPlayPlacement.IsContentAvailable();
        }
    }

    public override void CheckAdAvailable() {
        if (directPlayPlacement != null)
        {
            directPlayPlacement.RequestContent();
        }
    }

    /// <summary>
    /// Callers must check HaveAd first, since the placement is null before connect.
    /// </summary>
    public override void ShowAd() {
        directPlayPlacement.ShowContent();
    }

    /// <summary>
    /// Mirrors AddListeners exactly; a missed removal would leave the static SDK events calling
    /// into this instance.
    /// </summary>
    public override void RemoveListeners() {
        TJPlacement.OnContentReady -= HandlePlacementContentReady;

        Tapjoy.OnConnectSuccess -= HandleOnConnectSuccess;
        Tapjoy.OnViewDidClose -= HandleOnViewDidClose;
        Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnSpendCurrencyResponse -= HandleOnSpendCurrencyResponse;
    }

    /// <summary>
    /// Parses the localized price: whitespace removed, commas turned into dots, then the first
    /// digits-any-char-digits run read invariantly. Example: "1 299,00 $" becomes "1299.00$",
    /// giving 1299.00. A price without a fractional part, such as "$5", does not match and is
    /// reported as 0; with no product info the currency is empty too.
    /// </summary>
    public override void ReportPurchases(GooglePurchase purchase, GoogleSkuInfo product_info)
    {
        double price = 0;
        string currency = string.Empty;
        if (product_info != null) {
            string original = product_info.price;
            original = Regex.Replace(original, @"\s+", string.Empty);
            original = Regex.Replace(original, @"\,", ".");
            Match regex = Regex.Match(original, @"\d+.\d+");
            if (regex.Success) {
                price = double.Parse(regex.Groups[0].Value, CultureInfo.InvariantCulture);
            }

            currency = product_info.priceCurrencyCode;
        }
        
        Tapjoy.TrackPurchase(purchase.productId, currency, price);
    }


    void HandlePlacementContentReady(TJPlacement placement) {
        Debug.Log("HandlePlacementContentReady");
        if (OnAdAvailabilityResponse != null) {
          OnAdAvailabilityResponse (VideoAdProvider.TAPJOY);
        }
    }

    void HandleOnViewDidClose(int viewType) {
        if (OnAdAvailabilityResponse != null) {
            OnAdAvailabilityResponse (VideoAdProvider.TAPJOY);
        }
        if (OnVideoClosed != null) {
            OnVideoClosed (VideoAdProvider.TAPJOY);
        }
        Tapjoy.GetCurrencyBalance();
    }

    /// <summary>
    /// Spending the earned amount right away produces the spend response that completes the video.
    /// </summary>
    void HandleEarnedCurrency(string currencyName, int amount) {
        if (amount > 0) {
            TapjoyUnity.Tapjoy.SpendCurrency(amount);
        }
    }

    void HandleOnSpendCurrencyResponse(string currencyName, int amount) {
        if (OnVideoCompleted != null)
        {
            OnVideoCompleted(VideoAdProvider.TAPJOY);
        }
    }

    /// <summary>
    /// Each connect restarts the balance poll, stopping the previous coroutine so only one runs.
    /// </summary>
    void HandleOnConnectSuccess () {
        // if placment wasn't created yet
        if (directPlayPlacement == null)
        {
            directPlayPlacement = TJPlacement.CreatePlacement(SharedConfig.tapjoy_placment_name);
        }
        if (_balance_co != null)
        {
            MonoSingleton<CoroutineManager>.Instance.StopCoroutine(_balance_co);
        }
        _balance_co = update_balance_co();
        MonoSingleton<CoroutineManager>.Instance.StartCoroutine(_balance_co);
    }

    IEnumerator update_balance_co()
    {
        while (true)
        {
            Tapjoy.GetCurrencyBalance();

            yield return new WaitForSeconds(5f);
        }
    }

    /// <summary>
    /// The whole positive balance is spent, which leads to the spend response and OnVideoCompleted.
    /// </summary>
    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        if (balance > 0)
        {
            TapjoyUnity.Tapjoy.SpendCurrency(balance);
        }
    }

    /// <summary>
    /// Failures are ignored; a running poll asks again five seconds later.
    /// </summary>
    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
    }

}
