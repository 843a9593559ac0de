using UnityEngine;
#if TJOY_ENABLED
using TapjoyUnity;
#endif //TJOY_ENABLED

public class VideoAdsAPI
{
    private FuseSDKWrapper _fuse;
    private TapJoyWrapper _tapjoy;
    private int counter;

    public void init()
    {
        _fuse = new FuseSDKWrapper();
        _fuse.OnAdAvailabilityResponse += AdAvailabilityResponse;
        _fuse.OnVideoCompleted += VideoCompleted;
        _fuse.OnVideoClosed += VideoClosed;

        _tapjoy = new TapJoyWrapper();
        _tapjoy.OnAdAvailabilityResponse += AdAvailabilityResponse;
        _tapjoy.OnVideoCompleted += VideoCompleted;
        _tapjoy.OnVideoClosed += VideoClosed;

        AddListeners();
    }

    public void CheckAdAvailable()
    {
        _tapjoy.CheckAdAvailable();
        _fuse.CheckAdAvailable();
    }

    public void ShowAd() {
        bool showed = false;
        if (_tapjoy.HaveAd) {
           _tapjoy.ShowAd();
            showed = true;
        }
        else if (_fuse.HaveAd)
        {
            _fuse.ShowAd();
            showed = true;
        }

        if (showed)
        {
            Config.scene.service_mode(true);
            MonoSingleton<SoundManager>.Instance.mute_all_sounds();
        }else
        {
            RtsDebug.Log("VideoAds", "Something goes wrong when showing ad", null);
            MonoSingleton<VideoAdsManager>.Instance.AdAvailabilityResponse(false);
        }
    }

    public void ReportPurchase(GooglePurchase purchase, GoogleSkuInfo product_info )
    {
        _tapjoy.ReportPurchases( purchase, product_info );
    }

    public void RemoveListeners()
    {
        _fuse.RemoveListeners();
        _tapjoy.RemoveListeners();

        _fuse.OnAdAvailabilityResponse -= AdAvailabilityResponse;
        _fuse.OnVideoCompleted -= VideoCompleted;
        _fuse.OnVideoClosed -= VideoClosed;

        _tapjoy.OnAdAvailabilityResponse -= AdAvailabilityResponse;
        _tapjoy.OnVideoCompleted -= VideoCompleted;
        _tapjoy.OnVideoClosed -= VideoClosed;
    }

    void VideoCompleted(VideoAdProvider provider) {
        if (Config.is_connected)
        {
            MonoSingleton<SoundManager>.Instance.unmute_all_sounds();
            Config.scene.service_mode(false);
            MonoSingleton<VideoAdsManager>.Instance.VideoCompleted(provider);
        }
    }

    void VideoClosed(VideoAdProvider provider) {
        if (Config.is_connected)
        {
            MonoSingleton<SoundManager>.Instance.unmute_all_sounds();
            Config.scene.service_mode(false);
        }
    }

    void AdAvailabilityResponse(VideoAdProvider provider) {
        RtsDebug.Log("VideoAds", "AdAvailabilityResponse : " + provider.ToString(), null);
        bool searching = _fuse.HaveAd || _tapjoy.HaveAd;

        MonoSingleton<VideoAdsManager>.Instance.AdAvailabilityResponse(searching);
    }

    void AddListeners()
    {
        _fuse.AddListeners();
        _tapjoy.AddListeners();
    }
}
