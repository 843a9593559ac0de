/// <summary>
/// Callback signature that receives one UnitBase.
/// </summary>
public delegate void UnitAttackDelegate(UnitBase unit);
