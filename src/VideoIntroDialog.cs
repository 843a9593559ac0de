/*
 * Plays a localized intro.mp4 from the save path's video folder for the current language in full
 * screen, where input cancels it, and logs when the file is missing. It closes the dialog at the
 * end of Start in both cases.
 */
using UnityEngine;

public class VideoIntroDialog : GenericBaseDialog<VideoIntroDialog>
{
	public UILabel tap_label;
	public UIButtonMessage skip_button;
	
	public UITexture texture;
	
	public GameObject loader;
	
	private bool _closing = false;
	
	public static string get_prefab_path() 
	{
	   return "Dialogs/VideoIntroDialog";
	}
	
	public override void Start()		
	{
		base.Start();
		
		string video_file = BundlesManager.Instance.application_save_path + "/video/" + LanguageManager.current_lang +"/intro.mp4";
		
		RtsDebug.Log("INTRO", "Play " + video_file);
		if (System.IO.File.Exists(video_file))
			Handheld.PlayFullScreenMovie(video_file, Color.black, FullScreenMovieControlMode.CancelOnInput);
		else
			RtsDebug.Log("INTRO", "File not exists");
		 
		close();
	}
}
