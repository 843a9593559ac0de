/*
 * Runs the HUD screen-controls panel: fullscreen, sound and music toggles, camera zoom, settings
 * and a video-ad button. init_panel binds each button to a handler by name, hides the ad button,
 * then calls update_language, which sets tooltips and ends with refresh. refresh picks icon
 * sprites from the fullscreen and mute state. On mobile it hides the desktop-only buttons and
 * repositions settings, showing the ad button only when an ad is available for a player user. The
 * sound and music handlers toggle through SoundManager and then call refresh to update the icons.
 */
using System;
using UnityEngine;

public class ScreenPanel : BaseGuiPanel
{
	public UIButtonMessage fullscreen_btn;
	public UIButtonMessage sound_toggle;
	public UIButtonMessage music_toggle;
	public UIButtonMessage zoom_in;
	public UIButtonMessage zoom_out;
	public UIButtonMessage settings;
	public UIButtonMessage video_ad_btn;

	public UISprite icon_fs;
	public UISprite icon_music;
	public UISprite icon_sound;

	public override void init_panel()
	{
		// Handlers are named by string, so renaming a handler method means changing the matching
		// string here.
		setup_button(fullscreen_btn, "on_fullscreen");
		setup_button(sound_toggle, "on_sound_toggle");
		setup_button(music_toggle, "on_music_toggle");
		setup_button(zoom_in, "on_zoom_in");
		setup_button(zoom_out, "on_zoom_out");
		setup_button(settings, "on_settings");
		setup_button(video_ad_btn, "on_video_ad");

		// Stays hidden unless refresh, on mobile, finds an ad available.
		video_ad_btn.gameObject.SetActive(false);
		
		update_language();
	}

	private void on_settings() {
		SettingsDialog.show_dialog(null);
	}

	private void on_zoom_in() {
		// Each click changes zoom by 0.2; zoom in lowers the value and zoom out raises it.
		Config.field_camera.zoom = Config.field_camera.zoom - 0.2f;
	}

	private void on_zoom_out() {
		Config.field_camera.zoom = Config.field_camera.zoom + 0.2f;
	}

	private void on_fullscreen() {
	
		try {
			if (!Screen.fullScreen) {
				// Takes the last entry of Screen.resolutions; an empty array would throw here, and
				// like any exception in this block it is only logged.
				Resolution res = Screen.resolutions[Screen.resolutions.Length - 1];
				Screen.SetResolution(res.width, res.height, true);
			} else {
				Screen.fullScreen = false;
			}
		} catch (Exception ex) {
			Debug.Log(ex);
		}

		// The tooltip names the action the next click performs, based on the state after the
		// switch.
		setup_tooltip(fullscreen_btn.gameObject, !Screen.fullScreen ? LanguageManager.get_key("tooltip_fullscreen") : LanguageManager.get_key("tooltip_windowed"), TooltipType.String, false);
	}

	public void refresh() {
        icon_fs.spriteName = !Screen.fullScreen ? "icon_hud_fullscreen_off" : "icon_hud_fullscreen_on";
        icon_sound.spriteName = !Config.sound_muted ? "icon_hud_sound_off" : "icon_hud_sound_on";
        icon_music.spriteName = !Config.music_muted ? "icon_hud_music_off" : "icon_hud_music_on";
        icon_fs.MakePixelPerfect();
        icon_sound.MakePixelPerfect();
        icon_music.MakePixelPerfect();

        if (Config.is_mobile) {
			fullscreen_btn.gameObject.SetActive(false);
			sound_toggle.gameObject.SetActive(false);
			music_toggle.gameObject.SetActive(false);
			zoom_in.gameObject.SetActive(false);
			zoom_out.gameObject.SetActive(false);
			
			// On mobile, settings moves to local (0, -64); without an ad it is instead placed at
			// the hidden fullscreen button's world position.
			settings.gameObject.transform.localPosition = new Vector3(0, -64);

			if (VideoAdsManager.Instance.ad_avaliable && Config.is_player_user()) {
				settings.gameObject.transform.localPosition = new Vector3(0, -64);

				video_ad_btn.gameObject.SetActive(true);
			} else {
				// A deactivated object keeps its transform, so the hidden button's position is
				// still usable.
				settings.gameObject.transform.position = fullscreen_btn.gameObject.transform.position;
				video_ad_btn.gameObject.SetActive(false);
			}
		}
		else {
			video_ad_btn.gameObject.SetActive(false);
		}
		setup_tooltip(fullscreen_btn.gameObject, !Screen.fullScreen ? LanguageManager.get_key("tooltip_fullscreen") : LanguageManager.get_key("tooltip_windowed"), TooltipType.String, false);
	}

	private void on_sound_toggle() {
		SoundManager.Instance.mute_sound();
        refresh();
	}

	private void on_music_toggle() {
		SoundManager.Instance.mute_music();
        refresh();
    }

	private void on_tutorial_fullscreen() {
		on_fullscreen();
		// Same as the normal fullscreen handler, plus an event that tutorial listeners can react
		// to.
		Config.scene.global_dispatcher.dispatchEvent(new SimpleEvent ("fullscreen_bt_clicked"));
	}

	private void on_video_ad() {
		VideoAdsManager.Instance.show_ad();
	}

	public override void update_language() {
		base.update_language();
		setup_tooltip(music_toggle.gameObject, LanguageManager.get_key("tooltip_music"), TooltipType.String, false);	
		setup_tooltip(sound_toggle.gameObject, LanguageManager.get_key("tooltip_sounds"), TooltipType.String, false);
		setup_tooltip(settings.gameObject, LanguageManager.get_key("tooltip_settings"), TooltipType.String, false);
		setup_tooltip(zoom_in.gameObject, LanguageManager.get_key("tooltip_zoomin"), TooltipType.String, false);
		setup_tooltip(zoom_out.gameObject, LanguageManager.get_key("tooltip_zoomout"), TooltipType.String, false);
        // Called last, so the icons and the fullscreen tooltip also follow the language change.
        refresh();
	}

}
