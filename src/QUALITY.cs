/// <summary>
/// Old name of the lowest QualityManager level.
/// </summary>
public static class QUALITY
{
	public const int LOW = QualityManager.QUALITY_FAST;
}
