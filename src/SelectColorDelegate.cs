/// <summary>
/// Callback signature carrying one int, named value.
/// </summary>
public delegate void SelectColorDelegate(int value);
