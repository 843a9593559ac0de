/// <summary>
/// Callback signature carrying one float, delta.
/// </summary>
public delegate void ScrollDelegate(float delta);
