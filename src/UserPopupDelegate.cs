/// <summary>
/// Callback signature that receives an action as a string.
/// </summary>
public delegate void UserPopupDelegate(string action);
