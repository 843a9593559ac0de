// Stand-in for the DisplayMetricsAndroid snippet: off Android it reads no metrics, so the density stays 0.
public class DisplayMetricsAndroid
{
	public static float DensityDPI { get; private set; }
}
