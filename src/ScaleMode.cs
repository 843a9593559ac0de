/// <summary>
/// How IconInstaller fits an icon into its widget.
/// </summary>
public enum ScaleMode
{
	PIXEL_PERFECT,
	SCALE,
	RELATIVE_WIDTH,
	RELATIVE_HEIGHT
}
