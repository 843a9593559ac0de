/*
 * Previews a social wall post. init_dialog fills the title, text and OK label from param and picks
 * the post photo by tag or at random. Start loads that photo from its URL, and OK sends the post
 * to the user's wall through the social API.
 */
using System.Collections;

using UnityEngine;

using socialapi;

public class WallPostDialog : GenericBaseDialog<WallPostDialog>
{
	public UIButtonMessage ok_btn;
	public UIButtonMessage close_btn;
	public UILabel title;
	public UILabel text;
	public UITexture post_image;
	
	private SimpleDelegate _on_ok;
	private socialapi.WallPostImageType			_wall_post;
	
	private ImageLoader _loader;
	
	public static string get_prefab_path() 
	{
	   return "Dialogs/WallPostDialog";
	}	

	public static void init_wall_post(Hashtable param)
	{
	}
	
	public override void Start()
	{
		base.Start();
		
		// Needs _wall_post, which init_dialog sets from param["post"].
		_loader = new ImageLoader(_wall_post.photoUrl, true);
		_loader.addEventListener("loaded", on_image_loaded);
		_loader.load();
	}
	
	public override void init_dialog(Hashtable param)
	{
		// ok_label is optional; when it is absent the post_save text is used.
		setup_button(ok_btn, "on_ok", !param.ContainsKey("ok_label") ? LanguageManager.get_key("post_save") : param["ok_label"].ToString(), "text");
		
		_on_ok = param["on_ok"] as SimpleDelegate;

        // These values are the format arguments for the text and for process_wall_text and
        // process_wall_title.
        object[] @params = param["params"] as object[];

		_wall_post  = param["post"] as
					socialapi.WallPostImageType;
		
		if (param.ContainsKey("tag"))
		{
			_wall_post.set_photo_by_tag(param["tag"].ToString());
		}
		else
		{
			_wall_post.set_random_photo();
		}
		
		title.text = LanguageManager.get_key(_wall_post.title);		
        text.text = LanguageManager.get_key(_wall_post.text, @params);
        _wall_post.process_wall_text(@params);
        _wall_post.process_wall_title(@params);

        setup_button(close_btn, "close");

        // dialog_closed removes the loaded listener, so on_image_loaded is not called after the
        // dialog closes.
        on_close += dialog_closed;
	}
	
	private void on_image_loaded(SimpleEvent e)
	{
		// Unity's bool check is false for a destroyed texture widget, so the image is skipped in
		// that case.
		if (post_image)
		{
			post_image.mainTexture = _loader.image;
			post_image.mainTexture.filterMode = FilterMode.Point;
			post_image.MakePixelPerfect();
		}
	}
	
	public void dialog_closed(BaseDialog dlg)
	{
		if (_loader != null)
		{
			_loader.removeEventListener("loaded", on_image_loaded);
		}
	}
	
	/// <summary>
	/// The caller's callback runs before close. Fullscreen is then turned off and the post is sent,
	/// and on_post_ok ignores the reply.
	/// </summary>
	private void on_ok()
	{
		if (_on_ok != null)
			_on_ok();
		
		close();
		
		if (Screen.fullScreen)
			Screen.fullScreen = false;
		
		DORDAVIOSocApi.api.sendNoticeOnWall(DORDAVIOSocApi.network_user_id, _wall_post.wall_text, _wall_post, 0, on_post_ok);
	}	
	
	void on_post_ok(object data)
	{

	}
	
	public override bool animate 
	{
		get
		{
			return true;
		}
	}
}
