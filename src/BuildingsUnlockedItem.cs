using UnityEngine;

/// <summary>
/// Icon of a building that the next HQ level unlocks, with how many more of it may be built
/// (no count when it is new).
/// </summary>
public class BuildingsUnlockedItem : BaseGuiElement
{
	public UISprite icon;
	public UILabel count;

	public void init(Baseclass building, int added)
	{
		icon.spriteName = building.shop_icon;
		count.gameObject.SetActive(added > 0);
		count.text = "+" + added;
	}
}
