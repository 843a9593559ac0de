/*
 * Shows one clan's details in a panel and lets the app user join, leave, edit or dissolve that
 * clan. `clan_info_recieved` fills the labels, picks the action button, rebuilds the member rows
 * and medal icons from a `ClanInfoBase`, then schedules `refresh_info` to lay out the medals and
 * fade the panel in. Join, leave and dissolve queue server commands through
 * `Config.request_queue`, set the dialog's `is_loading` flag and fade the panel out until their
 * callbacks run. `refresh` re-renders only when the cached info for the user's own clan has a
 * newer update time. The panel and its owning `ClanDialog` share `is_loading`, which decides
 * whether the panel fades in when it is enabled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Object=UnityEngine.Object;

public class ClanInfoPanel : BaseGuiElement {
	public EventDispatcher events = new EventDispatcher();

	/*View stuff */
	public UILabel clan_points_label;
 	public UILabel clan_members_cnt_label;
  public UILabel clan_type_label;
  public UILabel clan_action_label;
  public UILabel clan_name;
  public UILabel clan_points; 	
	public UILabel clan_members_cnt;
  public UILabel clan_type;
  public UILabel clan_description;

  public UILabel title_place;
  public UILabel title_league;
  public UILabel title_user_name;
  public UILabel title_online;
  public UILabel title_sent;
  public UILabel title_recieved;
  public UILabel title_rating;

  /// <summary>
  /// The clan being shown. It is set before the deleted check, so it holds the last info passed in
  /// even when that clan was deleted and nothing was drawn.
  /// </summary>
  private ClanInfoBase _clan;
	public UIScrollView view;

  public UIPanel items_panel;
  public RTSUIGrid items_container;
  public UIGrid medals_grid;

  public UIButtonMessage join_button;
  public UIButtonMessage dissolution_button;

  public ClanIcon icon;
	
	/// <summary>
	/// Scripts for the member rows currently built; the list is emptied and refilled on every
	/// `clan_info_recieved`.
	/// </summary>
	List<ClanUserItem> _items = new List<ClanUserItem>();

  [SerializeField] public ClanDialog _dialog;

  public ClanUserDescriptionPanel user_description;

  public TweenAlpha fade_effect;

	public override void Start()
  {  
    clan_points_label.text  = LanguageManager.get_key("clan_info_points");
    clan_members_cnt_label.text  = LanguageManager.get_key("clan_info_members", string.Empty);
    clan_type_label.text  = LanguageManager.get_key("clan_info_min_rank");

    title_place.text = LanguageManager.get_key("clan_users_list_title_place");
    title_league.text = LanguageManager.get_key("clan_users_list_title_league");
    title_user_name.text = LanguageManager.get_key("clan_users_list_title_user_name");
    title_online.text = LanguageManager.get_key("clan_users_list_title_online");
    title_sent.text = LanguageManager.get_key("clan_users_list_title_units_sent");
    title_recieved.text = LanguageManager.get_key("clan_users_list_title_units_received");
    title_rating.text = LanguageManager.get_key("clan_users_list_title_rating");

    // While the dialog is still loading, the tween is stopped at alpha 0 so the panel stays
    // invisible until a load path calls `Fade(true)`.
    if (_dialog.is_loading)
    {
      fade_effect.enabled = false;
      fade_effect.value = 0;
    }
    user_description.init();

    // Any scrolling of the member list hides an open tooltip, which would otherwise stay at its
    // old position.
    view.onPositionUpdated += on_scroll;
  }

  void on_scroll() 
  {
    Tooltip.hide();
  }
  public void clan_info_recieved(ClanInfoBase info)
  {
    clan_info_recieved(info, false);
  }

  /// <summary>
  /// With `is_from_search` false, a deleted clan just closes the dialog; from search, the user goes
  /// back to creating a clan if the deleted one was their own, and back to searching otherwise.
  /// </summary>
  public void clan_info_recieved(ClanInfoBase info, bool is_from_search)
  {
    _items.Clear();
    _clan = info;
    if (info.Clan.IsDeleted)
    {
      _dialog.is_loading = false;
      Config.gui_manager.spawn_notice_text(LanguageManager.get_key("clan_no_with_id"), Color.yellow);
      if (!is_from_search)
        _dialog.close();
      else if (info.Clan.Id == Config.app_user.clan_id)
        _dialog.OnCreateClan();
      else
        _dialog.OnSearchClan();
      return;
    }
    // The online column title is shown only when viewing the user's own clan.
    title_online.gameObject.SetActive(info.Clan.Id == Config.app_user.clan_id);
    clan_name.text = _clan.Clan.Name;
    clan_points.text = _clan.Clan.TotalScore.ToString();
    clan_type.text = LanguageManager.get_key(_clan.Clan.Type, _clan.Clan.MinRank);
    clan_members_cnt.text = string.Format("{0}/{1}", _clan.Clan.MembersCnt, _clan.Clan.MembersMax);
    clan_description.text = _clan.Clan.Description;
    dissolution_button.gameObject.SetActive(false);
    icon.icon = info.Clan.Icon;
    ClanUserBase app_user_info = null;
    
    // `app_user_info` stays null unless the user belongs to this clan and appears in its member
    // table; the master checks below rely on that.
    if (Config.app_user.clan_id == _clan.Clan.Id && _clan.Members.ContainsKey(Config.app_user.user_id))
    {
      app_user_info = _clan.Members[Config.app_user.user_id];
    }
    // The label checks run in order and later ones override earlier ones: join by default, leave
    // for a member of this clan, edit for its master, and request for a user with no clan viewing
    // a "request" clan. For example, the master of the shown clan ends with "clan_edit".
    string button_label = LanguageManager.get_key("clan_join");
    join_button.gameObject.SetActive(true);
    if (Config.app_user.clan_id != 0 && Config.app_user.clan_id == _clan.Clan.Id)
    {
      button_label = LanguageManager.get_key("clan_leave");
    }
    // A user who already belongs to a different clan gets no action button.
    if (Config.app_user.clan_id != 0 && Config.app_user.clan_id != _clan.Clan.Id)
    {
      join_button.gameObject.SetActive(false);
    }
    if (app_user_info != null && Config.app_user.clan_id == _clan.Clan.Id && app_user_info.PostValue == ClanUserBase.clan_posts.master)
    {
      button_label = LanguageManager.get_key("clan_edit");
    }
    if (Config.app_user.clan_id == 0 && _clan.Clan.TypeValue == "request")
    {
      button_label = LanguageManager.get_key("clan_request");
    }
    // Dissolution is offered only to the master when they are the clan's only member.
    if (app_user_info != null && Config.app_user.clan_id == _clan.Clan.Id && app_user_info.PostValue == ClanUserBase.clan_posts.master && _clan.Members.Count == 1)
    {
      dissolution_button.gameObject.SetActive(true);
      setup_button(dissolution_button, "OnClanDissolution", LanguageManager.get_key("clan_dissolution"), "text");
    }
    clan_action_label.text = button_label;
    setup_button(join_button, "DoClanAction");

    // Old rows are destroyed immediately, not at end of frame, so the `Reposition` below counts
    // only the new rows.
    if (items_container != null)
    {
      while (items_container.transform.childCount > 0)
      {
        Transform child = items_container.transform.GetChild(0);
        Object.DestroyImmediate(child.gameObject);
      }
    }

    int index = 1;
    items_container.reset();
    GameObject container_item = ResourcesManager.GetPrefab("UIItems/ClanUserItem") as GameObject;
    
    var list = new List<ClanUserBase>(_clan.Members.Values);
    // Members are ordered by `UserRank`, highest first, and numbered from 1 in that order; with
    // ranks 3 and 7, the rank 7 member gets place 1.
    list.Sort((ClanUserBase l, ClanUserBase r)=> r.UserRank - l.UserRank);
	foreach(ClanUserBase item in list)
	{
      GameObject new_item = NGUITools.AddChild(items_container.gameObject, container_item);
      ClanUserItem item_script = new_item.GetComponent<ClanUserItem>();
      item_script.init(item, index++, this);
      items_container.add_item(item_script);
      _items.Add(item_script);
    }

    // Smooth animation is turned off for this one `Reposition` so the rows snap into place, and
    // the previous setting is then restored.
    bool animate = items_container.animateSmoothly;
    items_container.animateSmoothly = false;
    items_container.Reposition();
    items_container.animateSmoothly = animate;
      
    view.ResetPosition(true);

    //Clear Medals 
    foreach (Transform child in medals_grid.transform)
    {
      // `Destroy` removes these children only at the end of the frame, which is why the medal grid
      // is repositioned later in `refresh_info`, not here.
      Destroy(child.gameObject);
    }

    if (_clan.Clan.Medals != null)
    {
      UIAtlas atlas = Config.gui_manager.icons_atlas;
      string atlas_key = "clan_place_";
      int width = 0;
      // Each medal is an int pair: index 0 is the place, used for the sprite name and the child's
      // name, and index 1 is the count shown in the label. For example, {2, 5} gives sprite
      // "clan_place_2", label "5" and a child named "2".
      foreach (int[] medal in _clan.Clan.Medals)
      {
        GameObject child = ResourcesManager.GetInstatinatedPrefab("UIItems/medal_grid_element");
        child.transform.parent = medals_grid.transform;
        child.transform.localScale = Vector3.one;
        child.transform.localPosition = Vector3.zero;

        UILabel label = child.GetComponentInChildren<UILabel>();
        label.text = medal[1].ToString();
        UISprite sprite = child.GetComponentInChildren<UISprite>();
        sprite.atlas = atlas;
        sprite.spriteName = atlas_key + medal[0];
        int depth = 3;
        sprite.depth = depth;
        label.depth = depth;
        sprite.MakePixelPerfect();
        child.name = medal[0].ToString();
        width = Mathf.Max(sprite.width + label.width, width);
      }
      // Each grid cell is as wide as the widest sprite-plus-label pair. Numeric sorting orders the
      // medals by the place stored in their names.
      medals_grid.cellWidth = width;
      medals_grid.sorting = UIGrid.Sorting.Numeric;
    }

    _dialog.is_loading = false;

    // A zero-delay `Invoke` runs `refresh_info` on a later frame, after the old medal children are
    // gone.
    Invoke("refresh_info", 0f);

    user_description.reset();
  }

  public bool is_app_user_clan
  {
    get
    {
      return _clan != null && _clan.Clan.Id == Config.app_user.clan_id;
    }
  }
  void refresh_info()
  {
    medals_grid.Reposition();
    Fade(true);
  }

  /// <summary>
  /// The action follows the app user's own clan state, not `_clan`: a master edits, any other clan
  /// member leaves, and a user without a clan joins.
  /// </summary>
  void DoClanAction()
  {
    if (Config.app_user.has_clan && Config.app_user.ClanUser.PostValue == ClanUserBase.clan_posts.master)
    {
      EditClan();
    }
    else if (Config.app_user.has_clan)
    {
      OnLeaveClan();
    }
    else
    {
      JoinToClan();
    }
  }

  void JoinToClan()
  {
    // A join already waiting in the queue makes a second click do nothing.
    if (Config.request_queue.get_command_count("join_clan") > 0) return;
    // A "rank" clan refuses users whose rating is below its `MinRank`.
    if (_clan.Clan.TypeValue == "rank" && (int)Config.app_user.rating < _clan.Clan.MinRank)
    {
      var text = new Hashtable();
      text.Add("title", LanguageManager.get_key ("error"));
      text.Add("text", LanguageManager.get_key("clan_rating_insufficiently"));
      AlertDialog.show_dialog(text);
      return;
    }
    // Joining needs a cached "clan_hall" entry whose first element is a `ClanHallBuildingBase`;
    // otherwise an error alert is shown.
    var clan_hall_list = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "clan_hall");
    if (clan_hall_list == null || clan_hall_list.Count == 0 || (!(clan_hall_list[0] is ClanHallBuildingBase)))
    {
      var text = new Hashtable();
      text.Add("title", LanguageManager.get_key("error"));
      text.Add("text", LanguageManager.get_key("no_clan_text"));
      AlertDialog.show_dialog(text);
      return;
    }
    
    Config.request_queue.add_queued_command("join_clan",
                                            new Hashtable()
                                            {
                                              {"user_id",   Config.viewer_id},
                                              {"clan_id",  _clan.Clan.Id},
                                              {"request",  2},
                                              {"post",     "member"},
                                              {"second_user_id",     _clan.LeaderId},
                                            },
                                            OnClanLeaveJoin);
    // The panel fades out and stays marked as loading until `OnClanLeaveJoin` runs.
    _dialog.is_loading = true;
    Fade(false);
	}

  /// <summary>
  /// Leaving happens only after the user confirms the alert, which calls `LeaveClan`.
  /// </summary>
  void OnLeaveClan()
  {
    Hashtable data = new Hashtable();
    data.Add("title", LanguageManager.get_key("clan_alert_leave_title"));
    data.Add("text", LanguageManager.get_key("clan_alert_leave_text"));
    data.Add("on_ok", new SimpleDelegate(LeaveClan));
    data.Add("ok_label", LanguageManager.get_key("ok"));
    data.Add("cancel_label", LanguageManager.get_key("cancel"));    
    AlertDialog.show_dialog(data);
  }

  void LeaveClan()
  {
    Config.request_queue.add_queued_command("leave_clan",
                                            new Hashtable()
                                            {
                                              {"deleted_user_id",   Config.viewer_id},
                                            },
                                            OnClanLeave);
    _dialog.is_loading = true;
    Fade(false);
	}

  /// <summary>
  /// The app user is removed from the cached clan info first, so the clan shown next no longer
  /// lists them.
  /// </summary>
  void OnClanLeave()
  {
    ClanInfoBase info = ClanInfoManager.get_clan_info(_clan.Clan.Id);
    info.delete_member(Config.app_user.user_id);
    OnClanLeaveJoin();
  }
	

  /// <summary>
  /// Shows the info panel again, stores the updated clan in `ClanManager`, clears the loading flag
  /// and fades in.
  /// </summary>
  void OnUpdateClanInfo(ClanInfoBase clan_info)
  {
    _dialog.ShowClanInfoPanel();
    ClanManager.update_clan(clan_info.Clan);
    _dialog.is_loading = false;
    Fade(true);
  }

  void EditClan()
  {
    _dialog.OnCreateClan(_clan);
  }

  void OnClanDissolution()
  {
    Hashtable data = new Hashtable();
    data.Add("title", LanguageManager.get_key("clan_alert_dissolution_title"));
    data.Add("text", LanguageManager.get_key("clan_alert_dissolution_text"));
    data.Add("on_ok", new SimpleDelegate(DissolutionAccept));
    data.Add("ok_label", LanguageManager.get_key("ok"));
    data.Add("cancel_label", LanguageManager.get_key("cancel"));
    AlertDialog.show_dialog(data);
  }

  /// <summary>
  /// `ClanUser` is cleared right after the dissolution command is queued, before the server
  /// replies. `OnCreateClan` then runs as the completion callback.
  /// </summary>
  void DissolutionAccept()
  {
    Config.request_queue.add_queued_command("clan_dissolution", null,
                                            _dialog.OnCreateClan);
    _dialog.is_loading = true;
    Fade(false);
    Config.app_user.ClanUser = null;
  }

  /// <summary>
  /// Shared completion for join and leave. A "request" clan closes the dialog. While any join or
  /// leave is still queued the panel is not reopened, so only the last callback shows it.
  /// </summary>
  void OnClanLeaveJoin()
  {
    if (_clan.Clan.TypeValue == "request")
      _dialog.close();
    if (Config.request_queue.get_command_count("leave_clan") > 0 ||
        Config.request_queue.get_command_count("join_clan") > 0)   
    return;
    _dialog.ShowClanInfoPanel();
  }

  /// <summary>
  /// Fades in on enable unless a request is still pending; in that case a load path fades the panel
  /// in when it finishes.
  /// </summary>
  void OnEnable()
  {
    if (!_dialog.is_loading)
      Fade(true);
  }

  /// <summary>
  /// The tween is reset to its start value before playing. Fading in plays forward from alpha 0,
  /// fading out plays backward from 1. Nothing happens while the dialog object is inactive.
  /// </summary>
  void Fade(bool fade_in)
  {
    if (_dialog.gameObject.activeSelf)
    {
      fade_effect.value = fade_in ? 0 : 1;
      fade_effect.Play(fade_in);
    }
  }

  /// <summary>
  /// A panel disabled while fully visible has its tween reset, so the next fade starts from the
  /// beginning.
  /// </summary>
  void OnDisable()
  {
    if (fade_effect.value == 1)
      fade_effect.ResetToBeginning();
  }

  /// <summary>
  /// Only the user's own clan is re-rendered, and only when the cached copy's `UpdateTime` is later
  /// than the one on display.
  /// </summary>
  public void refresh()
  {
    if (_clan != null && Config.app_user.clan_id == _clan.Clan.Id)
    {
      var info = ClanInfoManager.get_clan_info(_clan.Clan.Id);
      if(info != null && info.Clan.UpdateTime > _clan.Clan.UpdateTime)
      {
        clan_info_recieved(info);
      }
    }
  }
}
