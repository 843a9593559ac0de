/// <summary>
/// One inventory slot: a user item and how many of it the slot holds (at most its stack).
/// </summary>
public class InventoryItem
{
	public UserItem user_item;
	public int count;
}
