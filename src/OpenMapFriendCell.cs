/*
 * Shows a friend's avatar in a map slot. The id "0" shows the bot image. A known friend with a
 * valid photo has it loaded asynchronously and scaled. Any other non-empty id falls back to the
 * bot image. A null or empty id leaves the avatar unchanged. OnDisable detaches the load listener.
 */
using UnityEngine;

public class OpenMapFriendCell : BaseGuiElement
{
	public UITexture avatar;
	public Texture2D bot_texture;

	ImageLoader _loader;

	public override void Start()
	{

	}

	public void refresh(string friend_id, int pve_id)
	{
		if (friend_id == "0")
		{
			avatar.mainTexture = bot_texture;
			return;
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
				avatar.mainTexture = bot_texture;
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
		avatar.mainTexture = _loader.image;
		AvatarHelper.scale_avatar(avatar);
	}

}
