/*
 * Serves as one form for both creating a clan and editing an existing one, switched by whether
 * SetClanInfo gets clan info or null. OnEnable builds the labels and the type and rank scroll
 * lists once, then puts the form in create mode. A later SetClanInfo call with real info switches
 * it to edit mode. OnSaveClick checks for a clan hall and a valid name, queues a create or update
 * command, marks the parent dialog as loading and fades the panel out. A one-shot dialog-close
 * handler clears that loading flag after a no-money dialog closes if no create command remains
 * queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

public class CreateClanPanel : BaseDialog
{
	/// <summary>
	/// Used both as the description input's character limit and to cut the description sent on
	/// save.
	/// </summary>
	const int DESC_LENGTH = 96;
	
	public ScrollList _clan_type;
	public ScrollList _ranks_list;
	
	public UILabel label_name;
	public UILabel label_name_hint;
	public UILabel label_symbol;
	public UILabel label_description;
	public UILabel label_type;
	public UILabel label_type_desc;
	public UIInput name_input;
	public UIInput description_input;

	public UIButtonMessage type_next_btn;
	public UIButtonMessage type_prev_btn;
	public UIButtonMessage rank_next_btn;
	public UIButtonMessage rank_prev_btn;
	public UIFont clan_types_font;

	public UIButtonMessage save_btn;
	public UIButtonMessage select_icon_btn;

	public UILabel name_lbl;
	public UILabel description_lbl;

	public GameObject create_btn_icon;

	public ClanIcon icon_sprite;

	public TweenAlpha fade_effect;

	/// <summary>
	/// Makes OnEnable build the lists and labels only on the first enable; later enables only fade
	/// in.
	/// </summary>
	private bool _is_enabled;
	
	[SerializeField]
	private GameObject _clan_rank_panel;
	[SerializeField]
	private ClanInfoPanel _clan_info_panel;
	[SerializeField]
	private ClanDialog _dialog;

	/// <summary>
	/// Null means create mode; otherwise the panel edits this clan.
	/// </summary>
	private ClanInfoBase _clan_info;
	
	public void SetClanInfo(ClanInfoBase clan_info)
	{
		_clan_info = clan_info;
		if (_clan_info != null)
		{		
			description_lbl.text = _clan_info.Clan.Description;
			description_input.value = _clan_info.Clan.Description;
			name_lbl.text = _clan_info.Clan.Name;
			
			// The name can't change when editing, so the input and its collider are both turned
			// off.
			name_input.enabled = false;
			name_input.value = _clan_info.Clan.Name;
			name_input.collider.enabled = false;
			
			_clan_rank_panel.gameObject.SetActive(true);
			// The type list is selected by the localized text of the clan type, and the rank list
			// by the rank number as text.
			_clan_type.Select(LanguageManager.get_key(_clan_info.Clan.Type));
			_ranks_list.Select(_clan_info.Clan.MinRank.ToString());
			
			setup_button(save_btn, "OnSaveClick", LanguageManager.get_key("clan_dialog_save"), "Price");
		
			create_btn_icon.SetActive(false);
			
			isRankShown();
			
			on_icon_selected(_clan_info.Clan.Icon);
		}
		else
		{
			// The button shows the negated "money" amount of the create drop, so a drop of -500
			// money shows "500".
			Hashtable create_price = Config.reward_manager.get_drop("create", SharedConfig.create_clan_price["reward"] as RewardData);
			setup_button(save_btn, "OnSaveClick", (-(int)create_price["money"]).ToString(), "Price");

			create_btn_icon.SetActive(true);
			
			name_input.value = string.Empty;
			description_input.value = string.Empty;
			
			description_lbl.text = string.Empty;
			
			name_input.enabled = true;
			// The pattern matches any character that is not a letter, digit, underscore or space.
			name_input.regExp = @"[^A-Za-z0-9_ ]";
			
			name_lbl.text = string.Empty;
			name_input.collider.enabled = true;
		}
		
		// The labels mirror the inputs, and OnSaveClick reads the labels, not the inputs.
		name_lbl.text = name_input.value;
		description_lbl.text = description_input.value;
		
	}
	
	new public void OnEnable()
	{
		// Fades in unless the parent dialog is loading; after the first enable it fades in
		// regardless.
		if (!_dialog.is_loading || _is_enabled)
			Fade(true);
		
		if (_is_enabled)
			return;
		
		setup_button(type_next_btn, "OnTypeNextClick");
		setup_button(type_prev_btn, "OnTypePrevClick");

		setup_button(rank_next_btn, "OnRankNextClick");
		setup_button(rank_prev_btn, "OnRankPrevClick");

		Hashtable create_price = Config.reward_manager.get_drop("create", SharedConfig.create_clan_price["reward"] as RewardData);
		setup_button(save_btn, "OnSaveClick", (-(int)create_price["money"]).ToString(), "Price");
		
		setup_button(select_icon_btn, "OnSelectIconClick", LanguageManager.get_key("clan_create_symbol_select"), "text");
		
		label_name.text = LanguageManager.get_key("clan_create_panel_name");
		label_name_hint.text = LanguageManager.get_key("clan_create_panel_name_hint");
		label_symbol.text = LanguageManager.get_key("clan_create_symbol");
		label_description.text = LanguageManager.get_key("clan_create_description");
		label_type.text = LanguageManager.get_key("clan_create_type");
		label_type_desc.text = LanguageManager.get_key("clan_create_type_desc");
		
		_clan_type.Reset();
		_clan_type.Add(LanguageManager.get_key("clan_type_all"), "all");
		_clan_type.Add(LanguageManager.get_key("clan_type_rank"), "rank");
		_clan_type.Add(LanguageManager.get_key("clan_type_request"), "request");
		
		_clan_type.Select(0);
		
		_ranks_list.Reset();
		// Ranks 0 to 2400 in steps of 100 give 25 entries, each stored with its int value.
		for (int i = 0; i <= 2400; i += 100)
			_ranks_list.Add(i.ToString(), i);
		
		_ranks_list.Select(0);
		
		// Starts in create mode; edit mode needs a later SetClanInfo call with real info.
		SetClanInfo(null);
		
		isRankShown();
		
		description_input.characterLimit = DESC_LENGTH;

		_is_enabled = true;
	}
	
	void OnSelectIconClick()
	{
		Hashtable data = new Hashtable();
		// The icon dialog hands the chosen icon number to on_icon_selected.
		data.Add("on_select", new SelectColorDelegate(on_icon_selected));
		ClanIconDialog.show_dialog(data);
	}
	
	void on_icon_selected(int icon_data)
	{
		icon_sprite.icon = icon_data;
	}
	
	void OnTypeNextClick()
	{
		_clan_type.Next();
		isRankShown();
	}
	
	void OnTypePrevClick()
	{
		_clan_type.Previous();
		isRankShown();
	}

	void OnRankNextClick()
	{
		_ranks_list.Next();
	}

	void OnRankPrevClick()
	{
		_ranks_list.Previous();
	}
	
	private float getListDelta(ScrollList list) 
	{
		// Scales the selected index to the range 0 to 1, e.g. index 12 of 25 ranks gives 12 *
		// (1/24) = 0.5.
		return list.selected_index * (1f/(list.Values.Count - 1));
	}
	
	void OnSaveClick()
	{
		var clan_hall = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "clan_hall") as List<ObjectBase>;
		
		// The first cached clan_hall object must be a clan hall building, or saving stops with an
		// error.
		if (clan_hall == null || clan_hall.Count == 0 || !(clan_hall[0] is ClanHallBuildingBase))
		{
			AlertDialog.show_dialog(new Hashtable { {"title", LanguageManager.get_key("error")}, {"text", LanguageManager.get_key("no_clan_text")}});
			return;
		}
		
		if (string.IsNullOrEmpty(name_lbl.text))
		{
			AlertDialog.show_dialog(new Hashtable { {"title", LanguageManager.get_key("error")}, {"text", LanguageManager.get_key("clan_dialog_error_name")}});
			return;
		}
		
		if (!Regex.IsMatch(name_lbl.text, SharedConfig.clan_ex))
		{
			AlertDialog.show_dialog(new Hashtable { {"title", LanguageManager.get_key("error")}, {"text", LanguageManager.get_key("clan_dialog_error_name")}});
			return;
		}
		
		string command = (_clan_info != null ? "update_clan_info" : "create_clan");
		
		// The text is cut to 96 characters before surrogate pairs are removed.
		string desc_text = (description_lbl.text.Length <= (DESC_LENGTH) ? description_lbl.text : description_lbl.text.Substring(0, (DESC_LENGTH)));
		
		desc_text = StringHelper.RemoveSurrogateParis(desc_text);
		
		// ShowClanInfoPanel is passed only when creating; on_got_money retries the whole save when
		// it gets action 1.
		Config.request_queue.add_queued_command(
			command,
			new Hashtable
			{
				{"name", StringHelper.RemoveSurrogateParis(name_lbl.text)},
				{"description", desc_text},
				{"type", _clan_type.CurrentElement.Value},
				{"min_rank", _ranks_list.CurrentElement.Value},
				{"icon", icon_sprite.icon},
				{"callback", new IndexCallbackDelegate(on_got_money)}
			},
			_clan_info != null ? null : new SimpleDelegate(_dialog.ShowClanInfoPanel),
			null
			);
		
		// When editing, the clan info is reloaded and OnClanUpdated then shows the info panel.
		_dialog.is_loading = true;
		if (_clan_info != null)
			ClanInfoManager.load_clan_info(_clan_info.Clan.Id, OnClanUpdated);
		Config.gui_manager.on_dialog_close += no_money_dialog_closed;
		Fade(false);
	}
	
	void on_got_money(int action)
	{
		 if (action == 1)
			OnSaveClick();
	}

	void OnClanUpdated(ClanInfoBase clan_info)
	{
		_dialog.ActivateClanInfoPanel(clan_info);
	}
	
	void isRankShown()
	{
		// The rank panel shows only for the second type, "rank", at index 1.
		_clan_rank_panel.SetActive(_clan_type.selected_index == 1);
	}
	
	void Fade(bool fade_in)
	{
		// Fading is skipped while the parent dialog is inactive.
		if (_dialog.gameObject.activeSelf)
		{
			fade_effect.value = fade_in ? 0 : 1;
			fade_effect.Play(fade_in);
		}
	}
		
	void OnDisable()
	{
		// A tween left at 1 is rewound so the next enable starts from its beginning.
		if (fade_effect.value == 1)
			fade_effect.ResetToBeginning();
	}
	
	void no_money_dialog_closed(BaseDialog dlg)
	{
		// Unsubscribes first, so the handler runs once per save.
		Config.gui_manager.on_dialog_close -= no_money_dialog_closed;
		if (dlg is NoMoneyDialog)
		{
			bool has_command = false;
			// Only a still-queued "create_clan" command keeps the loading flag set.
			Config.request_queue.with_commands("create_clan", delegate(RequestData r) {
				has_command = true;
			});
			if (!has_command)
				_dialog.is_loading = false;
		}
	}
	
	public override void close()
	{
		base.close();	
		// Also unsubscribes here, so a closed panel no longer reacts to dialog closes.
		Config.gui_manager.on_dialog_close -= no_money_dialog_closed;
	}

}
