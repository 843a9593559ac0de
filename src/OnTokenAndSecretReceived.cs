/// <summary>
/// Callback signature with a single string argument, info.
/// </summary>
public delegate void OnTokenAndSecretReceived(string info);
