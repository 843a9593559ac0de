/*
 * Shows and advances the preloader bar. init attaches a bundle manager, and each frame blends
 * data-parse progress at 10% with bundle progress at 90%, reports the percentage to
 * PreloaderController and animates the bar toward it. When bundles are fully loaded, the
 * controller is connected, no error has been recorded and the data parser is ready, it loads the
 * main scene and disables itself. Bundle load failures open an offline dialog unless one is
 * already open.
 */
using UnityEngine;
using System.Collections;

public class PreloaderProgress : MonoBehaviour
{

	public UILabel text;
	public UISprite progress_bar;
	private Vector2 full_progress_dimension;
	private float _last_progress;
	private float _cur_progress;
	private MobileBundleManager bundles_manager;

    [SerializeField]
    private int mainSceneID = 1;

	public void Awake ()
	{
		// The bar's designed size is captured before any resizing, so later widths are computed as
		// a fraction of it.
		this.full_progress_dimension = this.progress_bar.dimension;
	}

	public void init ()
	{
		this.text.text = "0%";
		bundles_manager = this.gameObject.AddComponent<MobileBundleManager> ();
		bundles_manager.on_bundle_load_failed += new OnBundleLoadFailed (on_bundle_load_failed);
		if (!bundles_manager.IsLoaded) {
			bundles_manager.autoload_bundles ();
		}
	}

	public float real_progress {
		get {
			// A missing manager and a NaN value both read as 0.
			float _cur_progress = ((bundles_manager == null) ? 0f : bundles_manager.real_progress);
			if (float.IsNaN (_cur_progress)) {
				return 0f;
			}
			return _cur_progress;
		}
	}

	public float total_progress {
		get {
			float _cur_progress = ((bundles_manager == null) ? 0f : bundles_manager.total_progress);
			if (float.IsNaN (_cur_progress)) {
				return 0f;
			}
			return _cur_progress;
		}
	}

	public string ProgressString {
		get {
			// Until the manager knows a positive total size, a connection message is shown instead
			// of the loaded and total sizes.
			if (bundles_manager == null || bundles_manager.BundlesToLoadSize <= 0) {
				return LanguageManager.get_key("preloader_connection");
			}
			return LanguageManager.get_key ("preloader_progress_bar_text", new object[] { this.bundles_manager.LoadedBundlesSize, this.bundles_manager.BundlesToLoadSize });
		}
	}
	
	public void FixedUpdate ()
	{
		int fpercent = Mathf.CeilToInt (this.total_progress * 100f);
		PreloaderController.instance.track_detailed_percents (fpercent);
	}

	public void Update ()
	{
		float _data_progress = MonoSingleton<DataParser>.Instance.progress;
		float _fin = this.real_progress;
		// Any change in real progress closes every offline dialog.
		if (_fin != this._last_progress) {
			PreloaderOfflineDialog.close_all (true);
			this._last_progress = _fin;
		}
		// Example: data at 1.0 and bundles at 0.5 give 0.1 + 0.45 = 0.55, reported as 55.
		float _overall = _data_progress * 0.1f + this.total_progress * 0.9f;
		PreloaderController.instance.track_detailed_percents (Mathf.CeilToInt (_overall * 100f));
		if (this.total_progress == 1f && PreloaderController.instance.is_connected && !ErrorManager.Instance.ErrorHappened && 
			MonoSingleton<DataParser>.Instance.ready) {
			this.load_level ();
			// Disabling the component stops Update, so load_level runs only once.
			base.enabled = false;
			this.text.text = LanguageManager.get_key ("preloader_connection");
		} else {
			this.text.text = this.ProgressString;
		}
		// The shown value climbs by 2 per second but never past the overall value, so filling the
		// whole bar takes at least half a second.
		this._cur_progress = Mathf.Clamp (this._cur_progress + Time.deltaTime * 2f, 0f, _overall);
		// The width never drops below 52; on a 400-wide bar at 0.1, the computed 40 becomes 52.
		this.progress_bar.dimension = new Vector2 (Mathf.Max (52f, this.full_progress_dimension.x * this._cur_progress), this.full_progress_dimension.y);
	}

	private void load_level ()
	{
        Application.LoadLevel(mainSceneID);
	}

	private void on_bundle_load_failed (string error, string bundle_name)
	{
		if (!PreloaderOfflineDialog.opened_dialog) {
			Transform dialog = PrealoderGUI.Instance.dialog_container;
			Hashtable d = new Hashtable ();
			d.Add ("title", LanguageManager.get_key ("connection_error_title"));
			d.Add ("text", LanguageManager.get_key ("preloader_connection_error_text"));
			PreloaderOfflineDialog.show_dialog (dialog, d, false);
		}
	}

	private void OnDestroy ()
	{
		if (bundles_manager != null) {
			bundles_manager.on_bundle_load_failed -= on_bundle_load_failed;
		}
	}
}
