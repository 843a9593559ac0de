/*
 * Shows a connection-lost message whose only button closes the dialog. Closing restarts the game
 * through Config.scene. With run_time set, a coroutine counts down on the button and triggers the
 * same close when the count ends.
 */
using System.Collections;
using UnityEngine;

public class OfflineDialog : GenericBaseDialog<OfflineDialog>
{
	
	private float timer;

	public UIButtonMessage ok_btn;
	public UILabel title;
	public UILabel text;
	
	public static string get_prefab_path()
	{
		return "Dialogs/OfflineDialog";
	}
	
	public override void Start()
	{
		base.Start();
		var panel = GetComponent<UIPanel>();
		panel.depth = 30;
		panel.fix_children_panels();
	}

	public override void init_dialog (System.Collections.Hashtable param)
	{
		setup_button(ok_btn, "on_reconnect", (string)param ["button_text"], "text");
		
		text.text = (string)param ["text"];
		title.text = (string)param ["title"];

		if(param.ContainsKey("run_time") && (bool)param["run_time"]) {
			StartCoroutine(run_timer());
		}
	}
	
	IEnumerator run_timer()
	{
		timer = 10f;
		UILabel _uiText = ok_btn.transform.FindChild("text").GetComponent<UILabel>();
		// The caption is captured once, so each tick rebuilds the text from the original instead
		// of appending to it.
		string _tmpText = _uiText.text + " (";
		while(true)
		{
			// The first tick already shows 9, so on_reconnect fires about nine seconds after the
			// start. The timer is then reset for any later ticks.
			timer -= 1;
			_uiText.text = _tmpText + timer + ") ";
			if(timer <= 0f)
			{
				on_reconnect();
				timer = 10f;
			}
			yield return new WaitForSeconds(1f);
		}
	}
	
	private void on_reconnect ()
	{
		close();
	}
	
	public override bool animate
	{
		get { return true; }
	}
	
	public override void close ()
	{
		// _closed keeps the game from restarting a second time when close is reached again, for
		// example by the timer.
		if (!_closed) {
			base.close ();
			Config.scene.restart_game();
		}
	}
}
