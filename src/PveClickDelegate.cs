/// <summary>
/// Callback signature that receives one PveDialogItem.
/// </summary>
public delegate void PveClickDelegate(PveDialogItem item);
