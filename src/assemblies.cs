using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;


/// <summary>
/// Shows one hero class as a card in the hero shop carousel. init fills the fixed parts once.
/// refresh redraws everything that depends on availability, purchase and rest state. FixedUpdate
/// keeps calling refresh while the purchased hero rests.
/// </summary>
public class HeroDialogItem : UICarouselItem
{
    public UILabel time_to_rest;
    public UIButtonMessage speed_up_button;
    public UIButtonMessage info_button;
    
    public UILabel level_label;
    public UILabel powerup_label;
    public UILabel hero_ready_text;
    public UILabel soon_text;
    public UILabel m_levelup_label;
    public UILabel lock_text;
    
    public UILabel title;
    
    public UISprite m_buttonSprite;
    public IconInstaller icon_installer;

    public GameObject m_power_tooltip;
    public GameObject m_level_tooltip;

    /// <summary>
    /// refresh casts this to HeroShopDialog and calls is_hero_available on the result, so the
    /// window assigned here has to be a HeroShopDialog.
    /// </summary>
    public BaseDialog wnd;

    public GameObject timer_container;
    public GameObject ancient_power_container;
    public GameObject leveup_container;
    public GameObject locked_container;
    
    public GameObject status_container;

    /// <summary>
    /// Set by init; when it is null the card is the "new hero soon" placeholder and refresh returns
    /// straight away.
    /// </summary>
    protected Baseclass base_class;
    /// <summary>
    /// Stays null until refresh finds the class available and HeroesManager returns a purchased
    /// hero for it; FixedUpdate does nothing while it is null.
    /// </summary>
    protected HeroItem hero;
    /// <summary>
    /// Set to true by refresh once the shop reports the class as available; on_info passes it to
    /// the info dialog under "available".
    /// </summary>
    bool isAvailable;
    
    
    
    /// <summary>
    /// data is cast with as, so anything that is not a Baseclass, null included, takes the
    /// placeholder branch.
    /// </summary>
    public virtual void init(object data) {
        base_class = data as Baseclass;

        if (base_class != null) {
            // The price comes from the "create" drop of the class costs with multiplier 1. Its
            // money entry is negated before formatting, so an entry of -500 is shown as 500.
            Hashtable drop = Config.reward_manager.get_drop("create", base_class.costs, 1);
            // The buy button starts wired to buy_hero; refresh rewires the same button to speed_up
            // while a purchased hero is resting.
            setup_button(speed_up_button, "buy_hero", StringHelper.format_cost(-(int)drop["money"], " "), "text");
            setup_button(info_button, "on_info");
            title.text = base_class.name;
            setup_tooltip(m_power_tooltip, LanguageManager.get_key("hero_dialog_tooltip_powerup"));
            setup_tooltip(m_level_tooltip, LanguageManager.get_key("hero_dialog_tooltip_lvl"));
            m_levelup_label.text = LanguageManager.get_key("hero_dialog_levelup");
            
            // The rest timer stays hidden until refresh finds a resting hero.
            timer_container.SetActive(false);
            
            icon_installer.depth = 1;
            icon_installer.IconScale = new Vector3(346, 332, 1);
            // The sprite name is the class shop_icon with "Large" appended, taken from the shared
            // icons atlas.
            icon_installer.SetupIcon(base_class.shop_icon + "Large", Config.gui_manager.icons_atlas);
            
        } else {
            // Placeholder card: only the title, the "soon" text and the lock container stay
            // visible.
            title.text = LanguageManager.get_key("hero_dialog_new_hero");
            soon_text.text = LanguageManager.get_key("hero_dialog_soon");
            status_container.SetActive(false);            
            speed_up_button.gameObject.SetActive(false);
            level_label.cachedGameObject.SetActive(false);
            locked_container.SetActive(true);
            m_levelup_label.cachedGameObject.SetActive(false);
            lock_text.cachedGameObject.SetActive(false);
            ancient_power_container.SetActive(false);
        }
        
        // For the placeholder this returns at once, because base_class is null.
        refresh();
    }
    
    /// <summary>
    /// The whole second of Time.time last seen while the hero rests.
    /// </summary>
    int m_lastSecond;
    
    int LastSecond {
        get {
            return m_lastSecond;
        }
        // refresh runs only when the whole second changes, so a resting hero's timer is redrawn
        // about once a second instead of on every physics step. The call comes before the store.
        set {
            if (value != m_lastSecond) {
                refresh();
                m_lastSecond = value;
            }
        }
    }
    
    bool m_HeroCurrentState;
    
    public bool HeroCurrentState {
        get {
            return m_HeroCurrentState;
        }
        // refresh runs only on a change between resting and not resting, so the card redraws once
        // when rest ends without waiting for a timer tick.
        set {
            if (m_HeroCurrentState != value) {
                m_HeroCurrentState = value;
                refresh();
            }
        }
    }

    void FixedUpdate() {
        if (hero != null) {
            // The state is updated before the timer so that a transition redraws even on the step
            // where resting stops.
            HeroCurrentState = hero.is_resting;
            // это такой способ обновлять каждую секунду.
            if (hero.is_resting)
                LastSecond = (int)Time.time;
        }
    }
    
     /// <summary>
     /// Turning the colliders on or off makes both buttons ignore or accept clicks while the
     /// carousel marks this item as disabled.
     /// </summary>
     protected override void on_item_state(bool enabled) {
        speed_up_button.collider.enabled = enabled;
        info_button.collider.enabled = enabled;
    }
    
    /// <summary>
    /// Reached through the message name "speed_up", which refresh sets on speed_up_button only
    /// while the hero rests.
    /// </summary>
    private void speed_up() {
        if (!item_enabled)
            return;
        hero.show_heal_dialog();
    }
    
    /// <summary>
    /// Queues a create_hero request with the class id and a random name from the "hero_names" key.
    /// The card itself does not change here; it shows the hero once check_purshed_hero returns it
    /// during refresh.
    /// </summary>
    protected void buy_hero() {
        Config.request_queue.add_queued_command("create_hero", new Hashtable {
            {"hero_id", base_class.class_id},
            {"name", LanguageManager.get_rand_by_key("hero_names")}
        });
    }
    
    /// <summary>
    /// heroitem is null when the class has not been bought, so the info dialog gets the class,
    /// maybe a hero and the availability flag.
    /// </summary>
    protected virtual void on_info() {
        if (!item_enabled) {
            return;
        }
        Hashtable data = new Hashtable();
        data.Add("baseclass", base_class);
        data.Add("heroitem", hero);
        data.Add("available", isAvailable);
        GenericBaseDialog<HeroInfoDialog>.show_dialog(data);
    }
    
    /// <summary>
    /// Works in two stages. First it decides locked, bought or not bought; then it sets up the
    /// speed-up button from whatever hero is known after that.
    /// </summary>
    public virtual void refresh() {
        
        if (base_class == null) {
            return;
        }
        
        // hero is looked up further down, so on the first refresh this shows base_class.name, and
        // the short hero name appears from the next refresh on.
        title.text = hero != null ? hero.HeroShortName : base_class.name;
        
        // A locked class gets a grey icon and a lock text filled with its "_open_on_level"
        // parameter. hero is not looked up in this branch.
        if (!(wnd as HeroShopDialog).is_hero_available(base_class)) {
            icon_installer.Widget.color = Color.gray;
            lock_text.text = LanguageManager.get_key("altar_dialog_hero_upgrade",
                                                     base_class.get_param<object>("_open_on_level"));
        } else {
            icon_installer.Widget.color = Color.white;
            m_level_tooltip.gameObject.SetActive(true);
            m_power_tooltip.gameObject.SetActive(true);
            // The purchased hero is looked up again on every refresh, so a purchase finished
            // elsewhere shows up on the next redraw.
            hero = HeroesManager.check_purshed_hero(base_class);
            lock_text.gameObject.SetActive(false);
            isAvailable = true;
            if (hero != null) {
            
                level_label.gameObject.SetActive(true);
                powerup_label.gameObject.SetActive(true);
                
                level_label.text = hero.Level.ToString();
                powerup_label.text = hero.PowerUp.ToString();
                timer_container.SetActive(false);
                hero_ready_text.gameObject.SetActive(true);
                
                
                hero_ready_text.text = LanguageManager.get_key("hero_dialog_bought");
                
                // A resting hero swaps the "bought" text for the timer, which shows RestingTime
                // formatted by seconds_to_time.
                if (hero.is_resting) {
                    hero_ready_text.gameObject.SetActive(false);
                    timer_container.SetActive(true);
                    leveup_container.SetActive(hero.CanUpgrade);
                    time_to_rest.text = StringHelper.seconds_to_time(hero.RestingTime);
                } else {
                    timer_container.SetActive(false);
                    // The level-up container follows CanUpgrade whether or not the hero rests.
                    leveup_container.SetActive(hero.CanUpgrade);
                    hero_ready_text.text = LanguageManager.get_key("hero_dialog_bought");
                    hero_ready_text.color = Color.green;
                    
                    // добавочка второго прокачивания
                    if (hero.CanUpgrade) {
                        timer_container.SetActive(false);
                    }
                }
            } else {
                // Not bought: level, power, tooltips and ready text are hidden, and the button
                // sprite shows money to match the money price set in init.
                level_label.gameObject.SetActive(false);
                powerup_label.gameObject.SetActive(false);
                hero_ready_text.gameObject.SetActive(false);
                m_level_tooltip.gameObject.SetActive(false);
                m_power_tooltip.gameObject.SetActive(false);
                hero_ready_text.cachedGameObject.SetActive(false);
                m_levelup_label.cachedGameObject.SetActive(false);
                m_buttonSprite.spriteName = "icon_hud_money";
            }
        }
        // This uses hero as it stands after the branches above. For a locked class that is
        // whatever an earlier refresh found.
        if (hero != null) {
            if (hero.is_resting) {
                
                speed_up_button.gameObject.SetActive(true);
                // The gold price is computed from the remaining RestingTime on each refresh, so
                // the label goes down as the rest runs out.
                setup_button(speed_up_button, "speed_up", LanguageManager.get_key("altar_dialog_hero_speed_button", CostsManager.get_gold_for_seconds(hero.RestingTime)),"text");
                m_buttonSprite.spriteName = "icon_hud_gold";
            } else {
                // A hero that is not resting needs neither buying nor speeding up, so the button
                // is hidden.
                speed_up_button.gameObject.SetActive(false);
            }

        }
    }
}
/// <summary>
/// Fills a scrollable grid with one AttackListItem row for each entry from
/// AttackListManager.all_attacks, then resets the scroll view.
/// </summary>
public class InboxAttackPanel : BaseGuiElement
{
    public UIGrid grid;
    public UIScrollView view;
    
    /// <summary>
    /// Keeps init from running twice, once from Start and once from an outside call, which would
    /// duplicate every row.
    /// </summary>
    private bool _inited = false;
    
    public UIScrollBar scroll_bar;
    
    private List<AttackListItem> _list;
    
    
    // Use this for initialization
    public override void Start()
    {
        init();
    }
    public void init()
    {
        if(_inited)
            return;
        _inited = true;
        _list = new List<AttackListItem>();
        
        // The prefab is loaded once and cloned as a child of the grid for each attack entry.
        GameObject obj_item = ResourcesManager.GetPrefab("UIItems/AttackListItem") as GameObject;
        foreach(AttackListItemBase item in AttackListManager.all_attacks())
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, obj_item);
            AttackListItem script = obj.GetComponent<AttackListItem>();
            
            script.init(item);
            _list.Add(script);
        }

        // The scroll bar appears only with more than three rows; four rows show it, three hide it.
        scroll_bar.gameObject.SetActive(_list.Count > 3);
        reset_position();
    }
    
    /// <summary>
    /// Moves the scroll view back to its start. It checks _list for null because OnEnable can
    /// schedule this before init has run.
    /// </summary>
    void reset_position()
    {
        view.ResetPosition();
        scroll_bar.gameObject.SetActive(_list != null && _list.Count > 3);
    }
    /// <summary>
    /// Invoke looks the method up by its name string, so it also finds the private reset_position.
    /// </summary>
    void OnEnable()
    {
        //fix for reset_position in off state
        this.Invoke("reset_position", 0.2f);        
    }
}
/// <summary>
/// Same grid of AttackListItem rows as the attack panel, filled from all_defences, with a counter
/// badge for AttackListManager.attacks_count.
/// </summary>
public class InboxDefencePanel : BaseGuiElement
{
    public UIGrid grid;
    public UIScrollView view;
    
    private bool _inited = false;
    
    public UIScrollBar scroll_bar;
    
    private List<AttackListItem> _list;
    
    public GameObject counter;
    
    // Use this for initialization
    public override void Start()
    {
        init();
    }
    public void init()
    {
        if(_inited)
            return;
        _inited = true;
        _list = new List<AttackListItem>();
        
        GameObject obj_item = ResourcesManager.GetPrefab("UIItems/AttackListItem") as GameObject;
        foreach(AttackListItemBase item in AttackListManager.all_defences())
        {
            GameObject obj = NGUITools.AddChild(grid.gameObject, obj_item);
            AttackListItem script = obj.GetComponent<AttackListItem>();
            
            script.init(item);
            _list.Add(script);
        }
        reset_position();

        // The counter is only switched on when the count is above zero; otherwise init leaves its
        // active state alone.
        if (AttackListManager.attacks_count > 0)
            init_counter();
    }
    
    void reset_position()
    {
        view.ResetPosition();
        scroll_bar.gameObject.SetActive(_list != null && _list.Count > 3);
    }
    
    /// <summary>
    /// The counter object has to carry a UILabel, which receives the shared count as text.
    /// </summary>
    public void init_counter()
    {
        counter.SetActive(true);
        counter.GetComponent<UILabel>().text = AttackListManager.attacks_count.ToString();
    }
    
    /// <summary>
    /// Hides the badge and zeroes the shared AttackListManager.attacks_count, so any other code
    /// that reads it sees no unseen entries.
    /// </summary>
    public void update_message_counter() {
        counter.SetActive(false);
        AttackListManager.attacks_count = 0;
    }
    
    /// <summary>
    /// Same delayed reset as the attack panel, with a 0.1 second delay.
    /// </summary>
    void OnEnable()
    {
        //fix for reset_position in off state
        this.Invoke("reset_position", 0.1f);        
    }
}
/// <summary>
/// One inbox row. It shows either a player message through init(UserInbox), laid out by setup_type
/// according to data.type, or an admin message through init(AdminMessage). Accept and reject queue
/// a server command and remove the row.
/// </summary>
public class InboxListItem : BaseGuiElement
{
    public Texture2D bot_texture;
        
    public UILabel user_name;
    public UIButtonMessage btn_accept;
    public UIButtonMessage btn_reject;
    public UIButtonMessage btn_show_popup;
    
    public UILabel clan_name;
    public UISprite rang_icon;
    public UILabel text;
    public UILabel time;
    public UILabel clan_bonus_count;
    public UILabel quantity;
    
    public UserInbox data;
    public AdminMessage admin_data;
    public ClanIcon clan_icon;
        
    /// <summary>
    /// Called by destroy after the row is deactivated and before the object is destroyed.
    /// </summary>
    public SimpleDelegate on_destroy;

    public IconInstaller icon;
    
    public void init(UserInbox data)
    {
        this.data = data;
        user_name.text = data.sender_name;
        
        // A sender id of "0" means there is no player to rank; on_show_popup also ignores such
        // rows.
        if(data.sender_id == "0")
            rang_icon.cachedGameObject.SetActive(false);
        else
        {
            // The rank sprite is sized to its native pixels first, then scaled to half of that
            // width.
            rang_icon.spriteName = "human_rank_" + User.rank_by_level(data.sender_level);
            rang_icon.MakePixelPerfect();
            rang_icon.scale_reliative_width(rang_icon.width * 0.5f);
        }
        
        time.text = StringHelper.time_to_date(data.time);

        // Without a clan, clan_name still takes data.text and is only hidden. setup_type (type 12)
        // and on_accept (type 7) later read clan_name.text.
        if(data.sender_clan_id > 0)
        {
            clan_name.text = data.sender_clan_name;
            clan_icon.icon = data.sender_clan_icon;
        }
        else
        {
            clan_name.text = data.text;
            clan_name.gameObject.SetActive(false);
            clan_icon.gameObject.SetActive(false);
        }
        // Must come after clan_name is filled, since type 12 puts clan_name.text into its message.
        setup_type();
        setup_button(btn_show_popup, "on_show_popup");
        
        icon.IconScale = new Vector2(54f, 54f);
        icon.depth = 8;
        
        // The sender's friend photo is used when it is valid; otherwise the generic bot texture is
        // shown.
        socialapi.SocApiUser user = socialapi.FriendsAllList.getFriendById(data.sender_id);
        if (user != null && user.is_photo_valid()) {
            icon.SetupIcon(user.photo);
        }
        else {
            icon.SetupIcon(bot_texture);
        }
        
    }
    
    /// <summary>
    /// For admin messages data stays null and only admin_data is set; btn_show_popup is not wired
    /// here.
    /// </summary>
    public void init(AdminMessage data)
    {
        admin_data = data;
        user_name.text = data.title;

        icon.IconScale = new Vector2(54f, 54f);
        icon.depth = 8;
        icon.SetupIcon(bot_texture);
        
        text.text = data.text;
        rang_icon.cachedGameObject.SetActive(false);
        clan_name.gameObject.SetActive(false);
        clan_icon.gameObject.SetActive(false);
        
        time.text = StringHelper.time_to_date(data.time_start);
        
        
        // Single button layout: reject is hidden and accept takes its place, wired to
        // on_read_message.
        btn_reject.gameObject.SetActive(false);
        btn_accept.transform.position = btn_reject.transform.position;
        setup_button(btn_accept, "on_read_message", LanguageManager.get_key("inbox_type_admin_message_read_button"), "text");
        
    }
    
    void on_read_message()
    {
        Hashtable data = new Hashtable();
        
        data.Add("title", admin_data.title);
        data.Add("text", admin_data.text);
        
        GenericBaseDialog<AdminMessageViewDialog>.show_dialog(data);
    }
    
    /// <summary>
    /// Default layout: accept moves into reject's slot and reject is hidden. Types 6 and 7 bring
    /// reject back and return accept to the saved position. A type not listed keeps the moved
    /// accept button without text or handler set here.
    /// </summary>
    void setup_type()
    {
        // Saved before the move so the two-button cases can put accept back.
        Vector3 pos = btn_accept.transform.position;
        btn_accept.transform.position = btn_reject.transform.position;
        btn_reject.gameObject.SetActive(false);
        switch (data.type) {
        case 4:
            text.text = LanguageManager.get_key("inbox_type_request_open_map_text");
            setup_button(btn_accept, "on_accept", LanguageManager.get_key("inbox_type_request_open_map_button"), "text");
            break;
        
        case 5:
            text.text = LanguageManager.get_key("inbox_type_request_open_map_responce_text");
            setup_button(btn_accept, "on_accept", LanguageManager.get_key("inbox_type_request_open_map_responce_button"), "text");
            break;
        
        case 7:
            text.text = LanguageManager.get_key("inbox_type_request_join_clan_text_leader");
            setup_button(btn_accept, "on_accept", LanguageManager.get_key("inbox_type_request_join_clan_button"), "text");
            setup_button(btn_reject, "on_reject", LanguageManager.get_key("inbox_type_request_join_clan_button2"), "text");
            btn_reject.gameObject.SetActive(true);
            btn_accept.transform.position = pos;
            break;
            
        case 6:
            text.text = LanguageManager.get_key("inbox_type_request_join_clan_text_candidate");
            setup_button(btn_accept, "on_accept", LanguageManager.get_key("inbox_type_request_join_clan_button"), "text");
            setup_button(btn_reject, "on_reject", LanguageManager.get_key("inbox_type_request_join_clan_button2"), "text");
            btn_reject.gameObject.SetActive(true);
            btn_accept.transform.position = pos;
            break;

        // Type 8 is plain text with no buttons at all.
        case 8:
            text.text = data.text;
            btn_accept.gameObject.SetActive(false);
            break;

        case 12:
            text.text = LanguageManager.get_key("inbox_type_clan_request_accepted_text", clan_name.text);
            setup_button(btn_accept, "on_accept", LanguageManager.get_key("inbox_type_clan_request_accepted_responce_button"), "text");
            btn_accept.transform.localPosition = new Vector3(224, -42, 0);
            break;
            
        // data.data is read as three colon-separated fields, so "a:3:b" gives tournament key "a",
        // place "3" and prize type "b". With fewer than three fields the indexing throws.
        case 9:  // tournament win
            string[] td = data.data.Split(':');
            string tournament_key = td[0];
            string tplace = td[1];
            string tournament_type_key = td[2];
            // The reward comes from the prize table under the prize type key, not the tournament
            // key.
            RewardData reward = (SharedConfig.tournament_prizes[tournament_type_key] as Hashtable)["reward"] as RewardData;
            text.text = LanguageManager.get_key("inbox_tournament_win_text", tplace, TournamentManager.tournament_name_by_key(tournament_key), TournamentManager.get_reward_string_from_reward_data(reward));
            setup_button(btn_accept, "on_accept", LanguageManager.get_key("inbox_tournament_win_accept"), "text");
            break;
            
        // data.data is "key:place", and data.text holds a float factor. A place reward of 100 with
        // text "0.25" shows 25 after flooring.
        case 10: // clan tournament win
            string[] tdd = data.data.Split(':');
            string clan_tournament_key = tdd[0];
            int ttplace = int.Parse(tdd[1]);
            text.text = LanguageManager.get_key("inbox_clan_tournament_win_text", ttplace, Mathf.FloorToInt(ClanTournamentManager.get_reward_for_place(clan_tournament_key, ttplace)*float.Parse(data.text)));
            setup_button(btn_accept, "on_accept", LanguageManager.get_key("inbox_tournament_win_accept"), "text");
            break;
            
        
        // The local clan_icon hides the field of the same name; this one is a new child object
        // holding the gold bonus icon.
        case 11: // clan_bonus
            GameObject clan_icon = NGUITools.AddChild(this.gameObject);
            clan_icon.transform.localPosition = new Vector3(-90, 0, 0);
            IconInstaller inst = clan_icon.AddComponent<IconInstaller>();
            inst.IconPivot = UIWidget.Pivot.Center;
            inst.IconScale = new Vector3(152, 152, 0);
            inst.depth = 6;
            inst.SetupIcon("gold_5", Config.gui_manager.bonus_atlas);
            
            string bonus_key = data.data;
            int bonus_gold;
            // A numeric data.data is the gold amount itself and is tracked as income; "150" shows
            // 150. Anything else is a clan_bonus key whose "pick" drop gives the gold, and that
            // path tracks nothing.
            if (int.TryParse(bonus_key, out bonus_gold))
                StatisticsManager.track_spice_income(bonus_gold.ToString(), "Clan Alies Bonus", bonus_gold);
            else
            {
                RewardData bonus_reward = (SharedConfig.clan_bonus[bonus_key] as Hashtable)["reward"] as RewardData;
                Hashtable drop = Config.reward_manager.get_drop("pick", bonus_reward, 1f);
                bonus_gold = (int)drop["gold"];
            }
            
            clan_bonus_count.gameObject.SetActive(true);
            clan_bonus_count.text = bonus_gold.ToString();
            text.text = LanguageManager.get_key("inbox_clan_user_bought_gold", data.sender_name);
            setup_button(btn_accept, "on_accept", LanguageManager.get_key("quest_item_get_reward"), "text");
            break;
            
            
        // Gift messages are laid out by setup_gift.
        case 1: // факапный gift
            setup_gift();
            break;
        }
    }
    
    /// <summary>
    /// The gift config is looked up in friend_gifts with data.data as the key, and a drop is rolled
    /// here to show the amount.
    /// </summary>
    void setup_gift()
    {
        
        Hashtable gift_data = SharedConfig.friend_gifts[data.data.ToString()] as Hashtable;
        text.text = LanguageManager.get_key(LanguageManager.get_key("inbox_type_gift_accept_text"));
        text.cachedTransform.localPosition = new Vector3(140, 41, 0);
        text.width = 220;
        Hashtable gift_drop;
        // дроп магненовых генется на cli
        if(gift_data["type"].ToString() == "money") 
        {
            
            // For money gifts the drop tag includes the player's HQ level, for example "level5" at
            // HQ level 5; other gifts use "pick".
            gift_drop = Config.reward_manager.get_drop("level"+ Config.app_user.hq_level, (gift_data["reward"] as RewardData), 1f);
        }
        else
            gift_drop = Config.reward_manager.get_drop("pick", (gift_data["reward"] as RewardData), 1f);
        
        // Money is shown in preference to gold; if the drop has neither, quantity keeps its
        // current text.
        if(gift_drop.ContainsKey("money"))
            quantity.text = gift_drop["money"].ToString();
        else if(gift_drop.ContainsKey("gold"))
            quantity.text = gift_drop["gold"].ToString();

        GameObject gift_icon = NGUITools.AddChild(this.gameObject);
        gift_icon.transform.localPosition = new Vector3(85, 0, 0);
        IconInstaller inst = gift_icon.AddComponent<IconInstaller>();
        inst.IconPivot = UIWidget.Pivot.Center;
        inst.IconScale = new Vector3(152, 118, 0);
        inst.depth = 6;
        // The icon path is a format string filled with the first static server. A Hashtable gives
        // null for a missing key, so a drop without gold picks the icons atlas and one with gold
        // picks the bonus atlas.
        inst.SetupIcon(gift_icon, String.Format(gift_data["icon"].ToString(),SharedConfig.static_servers[0]), gift_drop["gold"] == null ? Config.gui_manager.icons_atlas : Config.gui_manager.bonus_atlas);
        // Moves the text 55 units further right, from 140 to 195.
        text.cachedTransform.localPosition += new Vector3(55, 0, 0);

        setup_button(btn_accept, "on_accept", LanguageManager.get_key("inbox_type_gift_accept_button"), "text");
    }
    
    /// <summary>
    /// Type 6 may be accepted only by a clan master. Type 7 needs a clan hall in the field cache
    /// and then a master block or a leave confirmation. Type 1 first checks whether the gift fits.
    /// Every other case goes straight to on_accept_confirm.
    /// </summary>
    void on_accept()
    {
        if(data.type == 6)
        {
            if(Config.app_user.has_clan && Config.app_user.ClanUser.PostValue == ClanUserBase.clan_posts.master)
            {
                on_accept_confirm();
                return;
            }
            else
            {
                Hashtable dt = new Hashtable();
                
                dt.Add("title", LanguageManager.get_key("alert_title"));
                dt.Add("text", LanguageManager.get_key("clan_accept_invite_no_right"));
                
                GenericBaseDialog<AlertDialog>.show_dialog(dt);
                return;
            }
        }
        else if(data.type == 7)
        {
            // A missing cache entry, an empty list or a first object that is not a clan hall all
            // lead to the "no clan" error.
            List<ObjectBase> chb = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "clan_hall");
            if( chb == null || chb.Count <= 0 || (chb[0] as ClanHallBuildingBase) == null)
            {
                Hashtable dt = new Hashtable();
                
                dt.Add("title", LanguageManager.get_key("error"));
                dt.Add("text", LanguageManager.get_key("no_clan_text"));
                
                GenericBaseDialog<AlertDialog>.show_dialog(dt);
                return;
            }
                
            if(Config.app_user.has_clan)
            {
                // A clan master only gets an alert with no on_ok, so nothing is sent.
                if(Config.app_user.ClanUser.PostValue == ClanUserBase.clan_posts.master)
                {
                    Hashtable dt = new Hashtable();
                    
                    dt.Add("title", LanguageManager.get_key("alert_title"));
                    dt.Add("text", LanguageManager.get_key("changle_clan_master_alert_text"));
                    
                    GenericBaseDialog<AlertDialog>.show_dialog(dt);
                    return;
                }
                else
                {
                    Hashtable dt = new Hashtable();
                    
                    dt.Add("title", LanguageManager.get_key("alert_title"));
                    // The NGUI color tags show both clan names in light blue and switch back to
                    // white: the player's current clan and the inviting clan from clan_name.
                    dt.Add("text", LanguageManager.get_key("changle_clan_alert_text", 
                        "[00BBff]" + Config.app_user.ClanUser.ClanName + "[ffffff]",
                        "[00BBff]" + clan_name.text + "[ffffff]"
                    ));
                    
                    dt.Add("ok_label", LanguageManager.get_key("ok"));
                    dt.Add("cancel_label", LanguageManager.get_key("cancel"));
                    // accept_inbox is sent only if the player confirms this dialog.
                    dt.Add("on_ok", new SimpleDelegate(on_accept_confirm));
                    
                    GenericBaseDialog<AlertDialog>.show_dialog(dt);
                    return;
                }
            }
        } else if(data.type == 1){
            Hashtable dt = make_accept_gift_check();
            if(dt != null ) 
            {
                GenericBaseDialog<AlertDialog>.show_dialog(dt);
                return;    
            }
        }
        
        on_accept_confirm();
    }
    
    /// <summary>
    /// Rolls its own "pick" drop for the gift and returns the alert for the first item that cannot
    /// be taken, or null when everything fits.
    /// </summary>
    Hashtable make_accept_gift_check()
    {
        Hashtable gift_data = SharedConfig.friend_gifts[data.data] as Hashtable;
        RewardData reward = gift_data["reward"] as RewardData;

        Hashtable drop = Config.reward_manager.get_drop("pick", reward, 1f);
        
        foreach (DictionaryEntry drop_item in drop)
        {
            string key = drop_item.Key.ToString();
            // Drop values are cast straight to int, so a value of another type throws here.
            int quantity = (int) drop_item.Value;

            // A non-resource key is resolved to its class, and only items in the "inventory"
            // category are checked against scroll capacity.
            if(!Config.reward_manager.is_resource(key))
            {
                Baseclass baseclass = ObjectBase.class_baseclass_from_name(key);
                if(baseclass != null)
                {
                    string ic = baseclass.get_param<string>("_item_category");
                    if(!String.IsNullOrEmpty(ic) && ic == "inventory" && !ItemsManager.CanAddScroll(baseclass.class_id, quantity))
                    {
                        Hashtable dt = new Hashtable();
                        dt.Add("title", LanguageManager.get_key("gift_alert_title_inventory_is_full"));
                        dt.Add("text", LanguageManager.get_key("gift_alert_text_inventory_is_full"));
                        return dt;
                    }
                }
            } else {
                // Money is blocked only when the player is already at or above the cap, so 1000 of
                // 1000 blocks while 999 lets the gift through.
                if(key == "money") {
                    if(Config.app_user.money >= Config.app_user.max_money){
                        Hashtable dt = new Hashtable();
                        dt.Add("title", LanguageManager.get_key("gift_alert_title_money_max"));
                        dt.Add("text", LanguageManager.get_key("gift_alert_text_money_max"));
                        return dt;
                    }
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Queues accept_inbox with the message id and removes the row straight away, without waiting
    /// for the server.
    /// </summary>
    void on_accept_confirm()
    {
        Config.request_queue.add_queued_command("accept_inbox",
                                                new Hashtable() {
            {"id",  data.id}
        });
        
        destroy();
    }
    
    /// <summary>
    /// Same as accept, but queues reject_inbox.
    /// </summary>
    void on_reject()
    {
        Config.request_queue.add_queued_command("reject_inbox",
                                                new Hashtable() {
            {"id", data.id}
        });
        destroy();
    }
    
    /// <summary>
    /// The row is deactivated before on_destroy runs, so the owner can lay out again without it;
    /// Unity then removes the object at the end of the frame.
    /// </summary>
    void destroy()
    {
        gameObject.SetActive(false);
        if (on_destroy != null)
            on_destroy();
        
        Destroy(gameObject);
    }
    
    /// <summary>
    /// The popup gets a User carrying only the sender id and clan id.
    /// </summary>
    void on_show_popup()
    {
        if(data.sender_id == "0")
            return;
        
        User user = new User();
        user.user_id = data.sender_id;
        user.clan_id = data.sender_clan_id;
        
        UserPopup.show_at(transform, user, on_user_action);
    }
    
    /// <summary>
    /// Viewing a user closes every open dialog, this inbox included.
    /// </summary>
    void on_user_action(string cmd)
    {
        if(cmd == "view_user")
            Config.gui_manager.close_all_dialogs();
    }
}
