/*
 * One friend slot inside a PvE node. Pressing it asks the owning PveDialogItem, set through
 * set_connection, to open the invite dialog. init_friend shows the bot image for id "0" and loads
 * a valid friend photo asynchronously. Other ids fall back to the bot image, and a null or empty
 * id leaves the icon unchanged.
 */
using UnityEngine;

public class PveFriendItem : BaseGuiElement
{
	public UITexture friend_icon;
	public UISprite background;
	public UIButtonMessage button;
	public Texture2D bot_image;
	ImageLoader _loader;

	private PveDialogItem owner;

	public override void Start()
	{
		string add_friend_tooltip = LanguageManager.get_key("add_friend_tooltip");
		setup_tooltip(gameObject, add_friend_tooltip, TooltipType.String, false);
		setup_button(button, "on_pressed");
	}

	public void set_connection(PveDialogItem processor)
	{
		owner = processor;
	}

	public void on_pressed()
	{
		owner.on_invite(this);
	}

	public void init_friend(string friend_id)
	{

		if (friend_id == "0")
		{
			friend_icon.mainTexture = bot_image;
			friend_icon.color = Color.white;
		}
		else if (!string.IsNullOrEmpty(friend_id))
		{
			socialapi.SocApiUser friend = socialapi.FriendsAllList.getFriendById(friend_id);
			if (friend != null && friend.is_photo_valid())
			{
				_loader = new ImageLoader(friend.photo);
				_loader.addEventListener("loaded", on_photo_loaded);
				_loader.load();
			}
			else
			{
				friend_icon.mainTexture = bot_image;
				friend_icon.color = Color.white;
			}
		}
		
		if (background != null && !string.IsNullOrEmpty(friend_id))
		{
			NGUITools.SetActive(background.gameObject, true);
			// Keeps the background at least 10% wider than the icon. Example: a 100 by 100 icon
			// with a 105-wide background gives 1.05 < 1.1, so the background becomes 110 by 110.
			if ((float)background.width / (float)friend_icon.width < 1.1f)
			{
				background.width = Mathf.FloorToInt(friend_icon.width * 1.1f);
				background.height = Mathf.FloorToInt(friend_icon.height * 1.1f);
			}
		}
	}

	public void OnDisable()
	{
		if (_loader != null)
			_loader.removeEventListener("loaded", on_photo_loaded);
	}

	void on_photo_loaded(SimpleEvent e)
	{
		friend_icon.color = Color.white;
		friend_icon.mainTexture = _loader.image;
		AvatarHelper.scale_avatar(friend_icon);
	}
}
