/*
 * Shows one tutorial gold offer in the shop and runs its purchase. init reads the offer from a
 * dictionary entry, and buy flies a copy of the dialog's gold icon from this item to that icon.
 * Only after the flight does add_buy_command queue the gold request with the stored key.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TutorialGoldsDialogItem : ShopDialogItem
{
	public SimpleDelegate on_buy;
	public TweenAlpha fade_effect;
	Hashtable param;
	string key;
	UISprite spice_icon;
	public TutorialGoldsDialogItem()
	{
	}
	
	/// <summary>
	/// Expects a DictionaryEntry with a string key and a Hashtable value holding "reward", "name"
	/// and "shop_icon".
	/// </summary>
	public override void init(object data)
	{
		this.key = ((DictionaryEntry)data).Key as string;
		this.param = ((DictionaryEntry)data).Value as Hashtable;
		
		var reward = Config.reward_manager.get_drop("create", this.param["reward"] as RewardData, 1f);
		
		this.title.text = LanguageManager.get_key(this.param["name"].ToString(), reward["gold"]);
		this.icon_installer.SetupIcon(this.param["shop_icon"].ToString(), Config.gui_manager.bonus_atlas);
	}
	
	protected override void buy()
	{
		// Disabling the collider blocks repeated taps while the purchase animates.
		this.collider.enabled = false;
		fade_effect.PlayForward();
		// Expects the owning window to be a GoldsShopDialog.
		var dlg = this.wnd as GoldsShopDialog;
		
		var local_gold = dlg.gold_icon.transform.localPosition;
		
		this.spice_icon = NGUITools.AddSprite(dlg.gold_icon.transform.parent.gameObject, dlg.gold_icon.atlas, dlg.gold_icon.spriteName);
		this.spice_icon.dimension = dlg.gold_icon.dimension;
		this.spice_icon.transform.position = this.transform.position;
		this.spice_icon.transform.localScale = Vector3.zero;
   		this.spice_icon.transform.localPosition -=new Vector3(this.spice_icon.dimension.x/2f, 0,0);
        
		this.spice_icon.pivot = UIWidget.Pivot.Left;
		
		var spice_sequence = new Sequence();
		
		spice_sequence.Append(HOTween.To(this.spice_icon.transform,0.5f,new TweenParms().
		                                 Prop("localScale",Vector3.one)));
		spice_sequence.AppendInterval(0.5f);
		
		spice_sequence.Append(HOTween.To(this.spice_icon.transform,1f,new TweenParms().
		                                 Prop("localPosition",local_gold)));

		spice_sequence.PlayForward();
		
		MonoSingleton<SoundManager>.Instance.play("click");
		TutorialArraowManager.hide_arrow();
		// The sequence takes 0.5 + 0.5 + 1 = 2 seconds, so at 2.1 seconds the request is queued
		// just after the icon lands.
		base.Invoke("add_buy_command",2.1f);
	}
	
	void add_buy_command()
	{
		Config.request_queue.add_urgent_command("add_gold", new Hashtable(){{"key",this.key}} , this.on_buy);
	}
}
