using UnityEngine;

/// <summary>
/// Every member is inert: HaveAd is always false, so this provider is never shown.
/// </summary>
public class FuseSDKWrapper : VideoAdsWrapper
{
    private bool _ad_avaliable;

    public override void AddListeners() { /* nothing by default */ }

    public override void RemoveListeners() { /* nothing by default */ }

    public override bool HaveAd {
        get { return false; }
    }

    public override void CheckAdAvailable() {/* nothing by default */ }

    public override void ShowAd() { /* nothing by default */}

    /// <summary>
    /// Grants the reward only if the video completed, then clears the flag so one video grants at
    /// most once.
    /// </summary>
    void HandleAdWillClose() {
        if (!video_ad_completed)
        {
            return;
        }
        if (OnVideoCompleted != null)
        {
            OnVideoCompleted(VideoAdProvider.FUSESDK);
        }

        video_ad_completed = false;
    }

    public override void ReportPurchases(GooglePurchase purchase, GoogleSkuInfo product_info)
    {  /* default implementation do nothing */}

}
