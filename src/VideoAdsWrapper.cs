/// <summary>
/// Base for one ad provider: subclasses raise the three delegates with their provider value, while
/// HaveAd, CheckAdAvailable and ShowAd let callers pick among providers.
/// </summary>
public abstract class VideoAdsWrapper
{
    public VideoAdDelegate OnAdAvailabilityResponse;
    public VideoAdDelegate OnVideoCompleted;
    public VideoAdDelegate OnVideoClosed;

    protected bool video_ad_completed;

    public abstract bool HaveAd { get; }

    public abstract void AddListeners();

    public abstract void CheckAdAvailable();
    
    public abstract void ShowAd();

    public abstract void RemoveListeners();

	// report when we have to
	public abstract void ReportPurchases(GooglePurchase purchase, GoogleSkuInfo product_info);
	
}
