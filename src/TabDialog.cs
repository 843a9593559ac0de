/*
 * A generic full-screen base for tabbed dialogs. Subclasses show one panel of tabs_panels, chosen
 * by index or by reference, and highlight the matching button in tabs_btns. Both forms of show_tab
 * call refresh after switching.
 */
using UnityEngine;

public class TabDialog<T> : GenericBaseDialog<T> where T : BaseDialog
{
	// -------------------------------------------------------------------------
	#region Fields
	
	public UIButtonMessage close_btn;
	public UIButtonMessage[] tabs_btns;
	public UIPanel[] tabs_panels;

	#endregion
	
	// -------------------------------------------------------------------------
	#region Methods
	
	protected virtual void show_tab(int index)
	{
		// An index outside the range leaves every panel hidden.
		for (int i = 0; i < tabs_panels.Length; i++)
			tabs_panels[i].cachedGameObject.SetActive(i == index);
		
		this.refresh();
	}
	
	protected virtual void show_tab(UIPanel panel)
	{
		for (int i=0; i<this.tabs_panels.Length; i++)
			this.tabs_panels[i].cachedGameObject.SetActive(this.tabs_panels[i] == panel);
		
		this.refresh();
	}
	
	protected virtual void set_active_btn(int index)
	{
		for (int i=0; i<this.tabs_btns.Length; i++)
		{
			// Each button may have "bg" and "btn" children, and missing ones are skipped. The
			// active button shows its bg and the blue sprite, while the others hide bg and use the
			// disabled sprite.
			bool on_active = i == index;
			Transform bg_t = this.tabs_btns[i].transform.Find("bg");
			Transform btn_t = this.tabs_btns[i].transform.Find("btn");
			UISprite bg = bg_t != null ? bg_t.GetComponent<UISprite>() : null;
			UISprite btn = btn_t != null ? btn_t.GetComponent<UISprite>() : null;
			if (bg != null)
				bg.cachedGameObject.SetActive(on_active);
			if (btn != null)
				btn.spriteName = on_active ? "button_hud_blue" : "button_hud_disabled";
		}
	}
	#endregion

	// -------------------------------------------------------------------------
	public override bool IsFullScreen {
		get{ return true; }
	}
}
