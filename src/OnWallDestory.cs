/// <summary>
/// Callback signature that receives one ObjectBase, passed as wall.
/// </summary>
public delegate void OnWallDestory(ObjectBase wall);
