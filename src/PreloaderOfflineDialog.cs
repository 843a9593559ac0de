/*
 * Shows a connection-lost message during preloading and keeps at most one instance in the static
 * opened_dialog. show_dialog instantiates the prefab under the given container unless one is
 * already open; force closes the current one first. Without run_time the button is hidden. With
 * it, a coroutine counts down on the button and closes the dialog, and closing a timed dialog
 * calls on_reconnect.
 */
using System.Collections;
using UnityEngine;

public class PreloaderOfflineDialog : BaseGuiElement
{
	public static PreloaderOfflineDialog opened_dialog;
	
	public static string get_prefab_path()
	{
		return "Dialogs/PreloaderOfflineDialog";
	}
	
	public static void show_dialog(Transform dialog_container, Hashtable param = null, bool force = false)
	{
		bool run_timer = param.ContainsKey("run_time") && (bool)param["run_time"];
		
		if (force)
		{
			close_all(!run_timer);
		}
		
		// Without force, the open dialog stays and the new request is dropped.
		if (opened_dialog != null)
			return;
		
		GameObject prefab = ResourcesManager.GetInstatinatedPrefab(get_prefab_path());
		// Scale and position are reset after reparenting so the prefab sits at the container's
		// origin at unit scale.
		prefab.transform.parent = dialog_container;
		prefab.transform.localScale = Vector3.one;
		prefab.transform.localPosition = Vector3.zero;
		opened_dialog = prefab.GetComponent<PreloaderOfflineDialog>();
		
		opened_dialog.init_dialog(param);
	}
	
	public static void close_all(bool reconnect=true)
	{
		if (opened_dialog != null)
		{
			opened_dialog.close();
		}
	}
	
	private float timer;
	
	public UIButtonMessage ok_btn;
	public UILabel title;
	public UILabel text;
	private bool _use_timer;
	
	public override void Start()
	{
		var panel = GetComponent<UIPanel>();
		panel.depth = 30;
		panel.fix_children_panels();
	}
	
	private SimpleDelegate _on_reconnect;
	
	public void init_dialog (System.Collections.Hashtable param)
	{
		// The cast throws if the value is not a SimpleDelegate. A missing key leaves null, and
		// reconnect then does nothing.
		_on_reconnect = (SimpleDelegate)param["on_reconnect"];
		setup_button(ok_btn, "on_reconnect_btn", (string)param ["button_text"], "text");
		
		text.text = (string)param ["text"];
		title.text = (string)param ["title"];
		
		if(param.ContainsKey("run_time") && (bool)param["run_time"]) {
			_use_timer = true;
			StartCoroutine(run_timer());
		} else {
			// Without the timer there is no button, so the dialog closes only through close_all or
			// a forced show.
			ok_btn.gameObject.SetActive(false);
		}
	}
	
	IEnumerator run_timer()
	{
		timer = 10f;
		UILabel _uiText = ok_btn.transform.FindChild("text").GetComponent<UILabel>();
		string _tmpText = _uiText.text + " (";
		while(true)
		{
			// The button shows 9 down to 0, one step per second, and the dialog closes at 0.
			timer -= 1;
			_uiText.text = _tmpText + timer + ")";
			if(timer <= 0f)
			{
				on_reconnect_btn();
				timer = 10f;
			}
			yield return new WaitForSeconds(1f);
		}
	}
	
	
	protected void on_reconnect_btn ()
	{
		close();
	}
	
	public void reconnect()
	{
		if (_on_reconnect != null)
			_on_reconnect ();
	}
	
	
	public void close()
	{
		// An untimed dialog is released at once, so a forced show replaces it; a timed one stays
		// until destroyed, and its retry's failure opens the next one.
		if (opened_dialog == this && !_use_timer)
			opened_dialog = null;
		if (_use_timer) {
			reconnect();
		}
		// Destroying the GameObject also stops the countdown coroutine.
		Destroy(this.gameObject);
	}
}
