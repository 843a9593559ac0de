/*
 * Shows one unit entry in the win dialog: either the item's shop icon with its count, or, for a
 * clan_deploy unit, the viewer's clan icon with a fixed count of 1.
 */
using UnityEngine;

public class WinDialogUnitItem : BaseGuiElement {
    public UILabel count;
    public IconInstaller icon;
    public ClanIcon clan_icon;
    private Baseclass baseclass;

	public void init (object data, int count)
    {
        baseclass = data as Baseclass;
		this.count.text = count.ToString ();
		
		// Items flagged _countless hide the count label entirely.
		if (this.baseclass.get_param<bool>("_countless")){
			this.count.gameObject.SetActive(false);
		}
		
        icon.reliativeWidth = 78f;
        icon.IconPivot = UIWidget.Pivot.Bottom;
        icon.depth = 2;
        
        if (baseclass.tag == "clan_deploy") {
            clan_icon.icon = Config.app_user.ClanUser.clan_icon;
            this.count.text = "1";
            icon.gameObject.SetActive(false);
        } else {
            icon.SetupIcon(baseclass.shop_icon, Config.gui_manager.icons_atlas);
            this.count.text = count.ToString();
            clan_icon.gameObject.SetActive(false);
        }
	}
}
