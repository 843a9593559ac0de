/// <summary>
/// callback for a loaded bundle with the name of the requested asset inside it
/// </summary>
public struct BundleCallbackData
{
    public OnBudleLoadDelegate callback;
    public string asset_name;

    /// <summary>
    /// An empty asset_name means the callback receives the bundle's main asset.
    /// </summary>
    public BundleCallbackData(OnBudleLoadDelegate callback, string asset_name = "")
    {
        this.callback = callback;
        this.asset_name = asset_name;
    }
}
