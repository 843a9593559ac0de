/*
 * Shows one account's summary from a server hashtable: name, user and HQ levels, money, gold, the
 * HQ icon and a deleted marker. The static captions are localized once in Start.
 */
using System.Collections;
using UnityEngine;

public class IntegrationChangeDialogItem : MonoBehaviour
{

	public IconInstaller icon;
	public UILabel title;
	public UILabel level_label;
	public UILabel hq_label;
	public UILabel deleted_label;
	public UILabel level_value;
	public UILabel hq_value;
	public UILabel money_value;
	public UILabel gold_value;
	public GameObject deleted_container;

	void Start()
	{
		level_label.text = LanguageManager.get_key("integration_user_level");
		hq_label.text = LanguageManager.get_key("integration_base_level");
		deleted_label.text = LanguageManager.get_key("integration_base_will_delete");
	}

	public void from_hash(Hashtable data)
	{
		// A missing premium_time reads as "0" and leaves the name uncolored. Only a premium end
		// later than server time adds the premium color.
		int time = int.Parse(RtsHash.get_string(data, "premium_time", "0"));
		string name = data["name"].ToString();
		title.text =  time <= Config.scene.server_time ? name : PremiumAccountManager.Instance.add_premium_color(name);
		level_value.text = data["level"].ToString();
		hq_value.text = data["hq_level"].ToString();

		int hq_level = int.Parse(data["hq_level"].ToString());
		// The icon is the level variant of the HumanHg class that matches hq_level.
		Baseclass hq_baseclass = ObjectBase.class_level_baseclass(ObjectBase.class_baseclass_from_name("HumanHg"), hq_level);

		money_value.text = StringHelper.format_cost(int.Parse(data["money"].ToString()), " ");
		gold_value.text = StringHelper.format_cost(int.Parse(data["gold"].ToString()), " ");
		icon.IconScale = new Vector2(172, 172);
		icon.depth = 13;
		icon.SetupIcon(hq_baseclass.shop_icon, null);

		// Only the presence of the deleted key matters; its value is never read.
		deleted_container.SetActive(data.ContainsKey("deleted"));
	}

}
