/*
 * Wraps a UniWebView in a dialog object. show_dialog creates it, callers set OnLoadCompleted or
 * OnTokenAndSecretReceived and call Load, and load results are forwarded through safe_invoke.
 * close stops, hides and destroys the object. When the web view asks to close, an unsuccessful
 * load with error "Dialog closed" is reported first.
 */
using UnityEngine;

public class WebViewDialog : MonoBehaviour 
{
	private const string PREFAB_PATH = "Dialogs/WebViewDialog";
	
	public UniWebView web_view;
	
	private OnLoadCompleted on_load_completed = null;
	private OnTokenAndSecretReceived on_token_secret_received = null;
	
	/// <summary>
	/// Loads the prefab from Resources on every call and resets the position, rotation and scale of
	/// the new instance.
	/// </summary>
	public static WebViewDialog show_dialog()
	{
		GameObject prefab = Resources.Load(PREFAB_PATH) as GameObject;
		GameObject dlg = Instantiate(prefab) as GameObject;
		dlg.transform.localPosition = Vector3.zero;
		dlg.transform.localRotation = Quaternion.identity;
		dlg.transform.localScale = Vector3.one;
		
		return dlg.GetComponent<WebViewDialog>();
	}
	
	public void Start()
	{
		// Handlers are attached in Start, so load events before Start are not forwarded.
		web_view.OnLoadComplete += on_load_complete;
		web_view.OnWebViewShouldClose += OnWebViewClosing;
	}
	
	/// <summary>
	/// Passes the current URL, the error and the success flag, in that order, to the stored
	/// callback.
	/// </summary>
	private void on_load_complete(UniWebView view, bool is_successful, string error)
	{
		if (on_load_completed != null)
		{
			on_load_completed.safe_invoke(view.currentUrl, error, is_successful);	
		}
	}
	
	private void on_token_and_secert_recieved(string info)
	{
		if (on_token_secret_received != null)
		{
			on_token_secret_received.safe_invoke(info);	
		}
	}
	
	public string URL
	{
		get { return web_view.currentUrl; }
	}
	
	public OnLoadCompleted OnLoadCompleted
	{
		get
		{
			return on_load_completed;
		}
		set
		{
			on_load_completed = value;
		}
	}
	
	public OnTokenAndSecretReceived OnTokenAndSecretReceived
	{
		get
		{
			return on_token_secret_received;
		}
		set
		{
			on_token_secret_received = value;
		}
	}
	
	public void Load(string url)
	{
		web_view.Load(url);
	}
	
	/// <summary>
	/// Destroys the whole dialog object, so the component must not be used after this.
	/// </summary>
	public void close()
	{
		web_view.Stop();
		web_view.Hide();
		Destroy(gameObject);
	}
	
	public void Show()
	{
		web_view.Show();
	}
	
	public void Hide()
	{
		web_view.Hide();
	}
	
	public bool AutoShowWhenLoaded
	{
		set
		{
			web_view.autoShowWhenLoadComplete = value;
		}
		
		get
		{
			return web_view.autoShowWhenLoadComplete;
		}
	}
	
	public void CleanCookie()
	{
		web_view.CleanCookie(null);
	}
	
	public void CleanCache()
	{
		web_view.CleanCache();
	}
	
	/// <summary>
	/// Reports an unsuccessful load to the callback, then destroys the dialog; true is returned to
	/// the should-close event.
	/// </summary>
	private bool OnWebViewClosing(UniWebView view)
	{
		on_load_complete(view, false, "Dialog closed");
		close();
		return true;
	}
}
