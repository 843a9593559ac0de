/// <summary>
/// Enum of two buying dialog kinds, and callback delegates that receive a dialog, a daily gift item
/// or an event item.
/// </summary>
public enum DialogType
{
   BUY_MANY_DIALOG,
   BUY_INVENTORY_SLOTS_DIALOG
};

public delegate void DailyGiftSelected(DailyGiftDialogItem item);
public delegate void OnEventSelected(EventDialogItem event_item);
public delegate void OnActiveDelegate(BaseDialog dlg);
public delegate void OnCloseDelegate(BaseDialog dlg);
public delegate void OnDialogOpen(BaseDialog dlg);
public delegate void OnHideDelegate(BaseDialog dlg);
