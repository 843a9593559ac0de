/*
 * Reuses the friend cell as an invite entry that shows only the localized invite label and does
 * nothing on refresh.
 */
using UnityEngine;

public class InviteFriendCell : FriendUserCell
{
	public override void init(socialapi.SocApiUser user)
	{
		name_label.text = LanguageManager.get_key("hud_invite");
	}

	public override void refresh()
	{ }
}
