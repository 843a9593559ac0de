/// <summary>
/// Event that names an ImageLoader under LOADED or START. ToString passes the loader to
/// string.Format, so a null loader prints as empty text.
/// </summary>
public class ImageLoaderEvent : SimpleEvent
{
	public ImageLoaderEvent(string type, ImageLoader loader) : base(type)
	{
		this.loader = loader;
	}

	public override string ToString()
	{
		return string.Format("[{0}] {1} - {2}", "ImageLoaderEvent", this.type, this.loader);
	}

	public const string LOADED = "loaded";

	public const string START = "start_load";

	public ImageLoader loader;
}
