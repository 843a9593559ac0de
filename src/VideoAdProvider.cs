/// <summary>
/// The rewarded-video networks.
/// </summary>
public enum VideoAdProvider
{
	FUSESDK,
	TAPJOY
}
