/// <summary>
/// Callback signature that receives a VideoAdProvider value.
/// </summary>
public delegate void VideoAdDelegate(VideoAdProvider provider);
