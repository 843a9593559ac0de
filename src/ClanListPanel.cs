/*
 * Lists all clans ranked by total score and lets the user filter them by name through a search
 * item. Opening the panel fills the list at once if `ClanManager` has already loaded it. Otherwise
 * the panel subscribes `FillPanel` to `OnClanListLoaded` and requests the list, with `is_loading`
 * and the dialog's loading flag set until the list arrives. `FillPanel` unsubscribes itself after
 * each fill, so each request fills the list only once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ClanListPanel : MonoBehaviour 
{
  [SerializeField] ClanDialog _dialog;

  public UIGrid items_container;
	public UIScrollView view;
	public UIPanel panelClip;
	public TweenAlpha fade_effect;

	List<ClanListItem> clans_list;

  public UILabel place_title;
  public UILabel flag_title;
  public UILabel clan_name_title;
  public UILabel participatns_title;
  public UILabel rank_title;

  ClanSearchItem clan_search_item;

  /// <summary>
  /// Set at the end of `Start`; before that, `reset_position` defers its work to `Update`.
  /// </summary>
  bool mStarted = false;
	
	// Use this for initialization
	void Start () 
  {
    clan_search_item = gameObject.GetComponentInChildren<ClanSearchItem>();
    clan_search_item.init(this);
    place_title.text = LanguageManager.get_key("clan_list_dialog_place_title");
    flag_title.text = LanguageManager.get_key("clan_list_dialog_flag_title");
    clan_name_title.text = LanguageManager.get_key("clan_list_dialog_clan_name_title");
    participatns_title.text = LanguageManager.get_key("clan_list_dialog_participants_title");
    rank_title.text = LanguageManager.get_key("clan_list_dialog_rank_title");

		mStarted = true;
	}
	
	/// <summary>
	/// Rebuilds every row from `ClanManager.all_clans()`, then clears both loading flags and fades
	/// in.
	/// </summary>
	void FillPanel () 
  {
    ClanManager.OnClanListLoaded -= FillPanel;
    GameObject container_item = ResourcesManager.GetPrefab("UIItems/ClanListItem") as GameObject;

    clans_list = new List<ClanListItem>();
    
    if (items_container != null)
    {
      while (items_container.transform.childCount > 0)
      {
        Transform child = items_container.transform.GetChild(0);
        NGUITools.Destroy(child.gameObject);
      }
    }

    int index = 1;
    var all_clans = new List<ClanItemBase>(ClanManager.all_clans());
		// Sorts by `TotalScore`, highest first: a higher score returns -1 and comes first, equal
		// scores return 0.
		all_clans.Sort((x, y) => x.TotalScore <= y.TotalScore ? x.TotalScore >= y.TotalScore ? 0 : 1 : -1);
    foreach (ClanItemBase item in all_clans)
    {
      // Deleted clans get no row and take no place number. With scores 90 (deleted), 80 and 70,
      // the 80 clan is numbered 1.
      if (item.IsDeleted) continue;
      GameObject new_item = NGUITools.AddChild(items_container.gameObject, container_item);
      var item_script = new_item.GetComponent<ClanListItem>();
      clans_list.Add(item_script);
      item.Index = index++;
      item_script.init(item, _dialog);
    }
    reset_position();
    _dialog.is_loading = false;
    Fade(true);
    is_loading = false;
	}

  bool reset_position_now = false;
  /// <summary>
  /// Carries out a `reset_position` that was asked for before `Start` had run.
  /// </summary>
  void Update() 
  {
    if (reset_position_now)
    {
    reset_position_now = false;
      reset_position();
    }
  }

  public bool is_loading = false;
	public void OnEnable()
  {
    // If a request is still pending when the panel is shown again, the global loading indicator is
    // turned back on.
    if (is_loading)
      Config.gui_manager.toggle_loading(true);
    if (ClanManager.loaded)
    {
      FillPanel();
    }
    else
    {
      _dialog.is_loading = true;
      ClanManager.OnClanListLoaded += FillPanel;
      ClanManager.update_clan_list();
      is_loading = true;
    }
	}

	public void OnDisable()
	{
		fade_effect.ResetToBeginning();
    // Unsubscribing here means a list that loads while the panel is hidden does not rebuild its
    // rows.
    ClanManager.OnClanListLoaded -= FillPanel;
	}

	/// <summary>
	/// Ignored while a load is in progress, so filtered requests never overlap. Otherwise it fades
	/// out and refills the list when the filtered list arrives.
	/// </summary>
	public void FilterClanItems(string filter_name)
	{
		if (is_loading) return;
		_dialog.is_loading = true;
		is_loading = true;
		Fade(false);
		ClanManager.OnClanListLoaded += FillPanel;
		ClanManager.update_clan_list(filter_name);
	}
  void reset_position()
  {
    if (!mStarted)
    {
      reset_position_now = true;
      return;
    }
    items_container.Reposition();
		view.ResetPosition(true);

  }

	void Fade(bool fade_in)
	{
    if (_dialog.gameObject.activeSelf)
    {
      fade_effect.value = fade_in ? 0 : 1;
      fade_effect.Play(fade_in);
    }
	}
}
