/*
 * Runs the sliding chat window with a common tab and a clan tab, each holding its lines in its own
 * queue, oldest first. Incoming lines go through add_line, which hides lines from hidden users,
 * drops the oldest line when the queue is full and lays the lines out again, while update_chat
 * later throws out hidden, full or old lines. toggle_chat slides and fades the window between the
 * two heights, and _animate blocks any new toggle until a tween's completion callback clears it.
 * Outgoing text is sent to ChatManager on the channel of the tab that is active.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;
using System;

public class ChatPanel : BaseGuiElement {

    /// <summary>
    /// Local y of the panel when closed (DOWN_POS) and open (UP_POS); the header width and height
    /// are used when the header is scaled open or shut.
    /// </summary>
    private const float DOWN_POS = 126f;
    private const float UP_POS = 558f;
    private const float HEADER_WIDTH = 306;
    private const float HEADER_HEIGHT = 64;

    public UIButtonMessage toggle_chat_btn;
    public UIButtonMessage arrow_chat_btn;
    public UIButtonMessage submit_chat_btn;
    public UIButtonMessage common_chat_btn;
    public UIButtonMessage clan_chat_btn;

    public UILabel common_chat_label;
    public UILabel clan_chat_label;
    public UILabel input_label;

    public UISprite chat_bg;
    public UISprite header_sprite;

    public UIPanel common_chat_panel;
    public UIPanel clan_chat_panel;    

    public UIPanel alpha_panel;

    public GameObject clanhall_icon_container;
    public UILabel clanhall_icon_label;
    public UIInput input;
    public GameObject exclamation;
    public IconInstaller clanhall_icon;

    /// <summary>
    /// _closed starts false but Start sets it to true, so the window counts as closed from its
    /// first frame.
    /// </summary>
    private bool _closed = false;
    private bool _animate = false;
    private GameObject _message_prefab;
    private Queue _messages;
    private Queue _clan_messages;
    
    public ChatPanel()
        : base() {
            _messages = new Queue();
            _clan_messages = new Queue();
    }

    public override void Start() {
        setup_button(toggle_chat_btn, "toggle_chat");
        setup_button(arrow_chat_btn, "toggle_chat");
        setup_button(submit_chat_btn, "OnSubmit");

        common_chat_label.text = LanguageManager.get_key("chat_common");
        clan_chat_label.text = LanguageManager.get_key("chat_clan");
        input_label.text = LanguageManager.get_key("сhat_input_here");
        update_language();
        _message_prefab = ResourcesManager.GetPrefab("UIItems/ChatLine") as GameObject;

        // The first toggle therefore takes the opening branch.
        _closed = true;

        clanhall_icon_label.text = LanguageManager.get_key("сhat_no_clan_help_text");

        // on_common_chat makes the common panel active again right below, so the common tab is the
        // one shown at start.
        common_chat_panel.cachedGameObject.SetActive(false);
        setup_button(common_chat_btn, "on_common_chat");
        setup_button(clan_chat_btn, "on_clan_chat");
        on_common_chat();
        exclamation.SetActive(false);

        clanhall_icon.SetupIcon(ObjectBase.class_baseclass_from_name("HumanClanHall").shop_icon,
                                Config.gui_manager.icons_atlas);        
    }

    public void Reset() {        
        clear_messages(_clan_messages);
        clear_messages(_messages);
    }

    
    private void on_common_chat() {
        clan_chat_panel.cachedGameObject.SetActive(false);
        common_chat_panel.cachedGameObject.SetActive(true);

        common_chat_label.color = Color.white;
        clan_chat_label.color = Color.gray;
    }

    private void on_clan_chat() {
        clan_chat_panel.cachedGameObject.SetActive(true);
        common_chat_panel.cachedGameObject.SetActive(false);

        common_chat_label.color = Color.gray;
        clan_chat_label.color = Color.white;
    }

    private void OnSubmit() {
        string text = input.value;
        if(String.IsNullOrEmpty(text)) {
            return;
        }

        // A message goes to "common" unless the clan tab is active, where the channel is "clan"
        // followed by the clan id, e.g. id 57 gives "clan57".
        string chanel = "common";
        if(clan_chat_panel.gameObject.activeSelf) {
            // With no clan (id 0) an error is shown and the input is kept as typed, so the text is
            // not lost.
            if(Config.app_user.clan_id == 0) {
                Config.gui_manager.spawn_error_text(LanguageManager.get_key("сhat_error_no_clan"));
                return;
            }
            chanel = "clan" + Config.app_user.clan_id;
        }

        ChatManager.Instance.write_text(chanel, text);
        input.value = String.Empty;
        // Putting focus back on the input is deferred through Invoke instead of being done right
        // after the value is cleared.
        Invoke("focus_input", 0);
    }

    private void focus_input() {
        input.isSelected = true;
    }

    public void toggle_chat() {
        // Any toggle while a tween runs is ignored, so the slide can't be reversed halfway and
        // _closed stays in step with where the window is.
        if(_animate) {
            return;
        }

        if(_closed) {
            Vector3 newPos = transform.localPosition;
            newPos.y = UP_POS;

            // Opening grows the background to a height of 442 while the panel moves up; the tab
            // panels fade in only after a 0.25 s delay, once the slide has ended.
            Vector3 scale = chat_bg.cachedTransform.localScale;
            scale.y = 442;
            HOTween.To(transform, 0.25f, "localPosition", newPos);
            HOTween.To(chat_bg.cachedTransform, 0.25f, "localScale", scale);

            TweenParms parms = new TweenParms();
            parms.Delay(0.25f);
            parms.NewProp("alpha", 1f);
            parms.OnComplete(on_animate_finish);

            TweenParms chat_bg_alpha_parms = new TweenParms();
            chat_bg_alpha_parms.Delay(0.05f);
            chat_bg_alpha_parms.NewProp("alpha", 1);
            HOTween.To(chat_bg, 0.1f, chat_bg_alpha_parms);

            HOTween.To(alpha_panel, 0.25f, parms);
            HOTween.To(common_chat_panel, 0.25f, parms);
            HOTween.To(clan_chat_panel, 0.25f, parms);
            HOTween.To(header_sprite.cachedTransform, 0.25f, "localScale", new Vector3(HEADER_WIDTH, HEADER_HEIGHT, 1));

            // Opening clears the unread mark and shows the clan tab if the user has a clan, else
            // the common tab.
            exclamation.SetActive(false);

            if(Config.app_user.clan_id > 0) {
                on_clan_chat();
            } else {
                on_common_chat();
            }
        } else {
            Vector3 newPos = transform.localPosition;
            newPos.y = DOWN_POS;

            Vector3 scale = chat_bg.cachedTransform.localScale;
            scale.y = 0;

            // Closing fades the contents first and only after a 0.15 s delay moves the panel down
            // and shrinks the background to zero height; the move's completion clears _animate.
            TweenParms parms = new TweenParms();
            parms.Delay(0.15f);
            parms.NewProp("localPosition", newPos);
            parms.OnComplete(on_animate_finish);

            TweenParms parms2 = new TweenParms();
            parms2.Delay(0.15f);
            parms2.NewProp("localScale", scale);

            TweenParms parms3 = new TweenParms();
            parms3.Delay(0.15f);
            parms3.NewProp("alpha", 0);            

            HOTween.To(transform, 0.15f, parms);
            HOTween.To(chat_bg.cachedTransform, 0.15f, parms2);
            HOTween.To(chat_bg, 0.1f, parms3);
            HOTween.To(alpha_panel, 0.15f, "alpha", 0f);
            HOTween.To(common_chat_panel, 0.15f, "alpha", 0f);
            HOTween.To(clan_chat_panel, 0.15f, "alpha", 0f);
            HOTween.To(header_sprite.cachedTransform, 0.25f, "localScale", new Vector3(0, HEADER_HEIGHT, 1));           
        }

        _animate = true;
        // _closed is flipped as the tweens start, not when they end.
        _closed = !_closed;
    }

    public void refresh() { 
        bool has_clan = Config.app_user.clan_id != 0;

        clanhall_icon_container.SetActive(!has_clan);

        // Once the user has no clan, any clan lines that are left are destroyed.
        if(_clan_messages.Count > 0 && !has_clan) {
            clear_messages(_clan_messages);
        }                
    }

    /// <summary>
    /// Update logic, remove hidden users and full or old messages
    /// </summary>
    public void update_chat() {
        _messages = filter_messages(_messages);
        _clan_messages = filter_messages(_clan_messages);        
    }

    /// <summary>
    /// Empties the given queue into a new one, destroying the lines of hidden users and lines that
    /// are full or old, then lays the kept lines out again. Each line gets y equal to minus the
    /// total height of the lines after it: heights 20, 30, 10 give y of -40, -10 and 0, so the
    /// newest line sits at zero.
    /// </summary>
    private Queue filter_messages(Queue messages) {
        Queue temp_queue = new Queue();
        
        ChatLine chat_line;
        while(messages.Count > 0) {
            chat_line = (messages.Dequeue() as ChatLine);
            if(ChatManager.Instance.is_user_hided(chat_line.user_id) || chat_line.is_full_or_old) {                
                Destroy(chat_line.gameObject);
            } else {
                temp_queue.Enqueue(chat_line);
            }
        }

        float offset = 0;
        foreach(ChatLine line in temp_queue) {
            offset += line.height;
        }

        foreach(ChatLine line in temp_queue) {
            offset -= line.height;
            line.transform.localPosition = Vector3.down * offset;
        }

        return temp_queue;
    }

    private void on_animate_finish(TweenEvent e) {
        _animate = false;
    }

    /// <summary>
    /// Only the first clan line with this post id is asked; with no such line the answer is false.
    /// </summary>
    public bool can_donate_item(int post_id, Baseclass unit_bc) {
        foreach(ChatLine line in _clan_messages) {
            if(line.post_id == post_id) {
                return line.can_donate(unit_bc);
            }
        }
        return false;
    }

    public ChatLine get_line_by_post_id(int post_id) {
        foreach(ChatLine line in _clan_messages) {
            if(line.post_id == post_id) {
                return line;
            }
        }
        return null;
    }

    /// <summary>
    /// post_id is read with int.Parse, so a missing or non-numeric value throws; every clan line
    /// with that id gets the event, not just the first.
    /// </summary>
    public void add_event(string chanel, Hashtable data, bool is_old = false) {
        int post_id = int.Parse(data["post_id"].ToString());
        foreach(ChatLine line in _clan_messages) {
            if(line.post_id == post_id) {
                line.add_event(data, is_old);
            }
        }            
    }

    public void add_line(string chanel, Hashtable data, bool is_old = false) {
        // Every channel that isn't "common" goes to the clan tab, and the unread mark is set only
        // for new lines that come while the window is closed.
        if(chanel == "common") {
            base_add_line(_messages, common_chat_panel, data);            
        } else {
            if(_closed && !is_old) {
                exclamation.SetActive(true);
            }
            base_add_line(_clan_messages, clan_chat_panel, data);
        }
    }

    private void base_add_line(Queue messages, UIPanel parent, Hashtable data) {
        string user_id = data["user_id"].ToString();
        if(ChatManager.Instance.is_user_hided(user_id)) {
            return;
        }

        ChatLine replaced;
        // At Config.MAX_CHAT_MESSAGES lines the oldest is taken out and destroyed before the new
        // one is added, so the queue never grows past that limit.
        if(messages.Count >= Config.MAX_CHAT_MESSAGES) {
            replaced = messages.Dequeue() as ChatLine;
            Destroy(replaced.gameObject);
        }

        var obj = NGUITools.AddChild(parent.cachedGameObject, _message_prefab);
        ChatLine line = obj.GetComponent<ChatLine>();
        line.from_hash(data);
        obj.transform.localPosition = Vector3.zero;

        // The same layout as in filter_messages, but the offset starts with the new line's height,
        // so each older line moves down by the new line's height while the new line stays at zero.
        float offset = line.height;
        foreach(ChatLine mes in messages) {
            offset += mes.height;
        }

        foreach(ChatLine mes in messages) {
            offset -= mes.height;
            mes.transform.localPosition = Vector3.down * offset;

            // When a help request comes in, older help lines from the same user are told to check
            // their help button.
            if(line.is_help && mes.is_help && line.user_id == mes.user_id) {
                mes.check_help_btn(true);
            }
        }
        messages.Enqueue(line);
    }

    private void clear_messages(Queue messages) {
        while(messages.Count > 0) {
            var msg = messages.Dequeue() as ChatLine;
            Destroy(msg.gameObject);
        }
    }

    public override void update_language() {
        base.update_language();
        setup_tooltip(toggle_chat_btn.gameObject, LanguageManager.get_key("tooltip_chat"));
    }
}
