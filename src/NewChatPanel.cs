/*
 * Drives the sliding chat panel: a button tween or a horizontal drag opens and closes it, two tabs
 * switch between common and clan chat, and each tab keeps a queue of ChatLine objects. Incoming
 * lines pass through add_line into base_add_line, which caps the queue and restacks every line;
 * update_chat and refresh later prune the queues. The anchor moves between x 16 when closed and x
 * -323 when open. _closed, _animate, slide and swipeStarted decide whether a tween, a drag or a
 * settle step may run. init_panel has to run first, since it loads the prefab that base_add_line
 * instantiates.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

/// <summary>
/// Главный класс для работы со всем GUI чата:
/// обработка нажатий на кнопки, визуализация, анимация и фильтрация сообщений
/// </summary>
public class NewChatPanel : BaseGuiPanel
{    
	//Параметры размера и анимации панели чата
    private const float chat_size = 323f;
    /// <summary>
    /// The closed anchor x and the length of travel; the methods below write the same numbers as
    /// literals, so the two must change together.
    /// </summary>
    private const float chat_start_pos = 16f;
	
	//Кнопка при нажатии на которую появляется либо закрывается чат
	public Transform m_btnToggleChatArrow;
	
	//Кнопка для актвации анимации появления или закрытия панели чата
    public UIButtonMessage btn_toggle_chat;
	
    public UIButtonMessage btn_clan_chat;
    public UIButtonMessage btn_common_chat;
    public UIButtonMessage btn_send;
    public UILabel clanhall_icon_label;
    public UIInput input;
	
    public GameObject exclamation;
	
    public GameObject clan_chat_exclamation;
	
    public GameObject clanhall_icon_container;
    public IconInstaller clanhall_icon;
	
	//Панели клан чата и общего, с них идет прокрутка , по ним закидываются объекты сообщения.
    public UIPanel common_chat_panel;
    public UIPanel clan_chat_panel;	
    public UIPanel dialog_panel;
	
    public GameObject common_chat_drag;
    public GameObject clan_chat_drag;
    public Transform anchor;
    public ChatResizer resizer;
	//Присоски для закрытия и открытия чата
    private bool _animate;
    /// <summary>
    /// _animate stays true while a toggle tween runs and blocks both on_toggle_chat and
    /// on_swipe_chat until on_animate_finish; _closed flips when a toggle starts, not when it ends.
    /// </summary>
    private bool _closed;
	
	//Префаб сообщения чата.
    private GameObject _message_prefab;
	
	//////Отфильтрованный список сообщений все
    private Queue _messages;
	//Отфильтрованный список сообщений клан
    private Queue _clan_messages;
	
	//Сдвигающиеся панели клан и общего чата
    public GameObject common_chat_scroller;
    public GameObject clan_chat_scroller;
	
	//Присоска сдвига
    private bool slide;
    /// <summary>
    /// swipeStarted keeps Update calling on_swipe_chat every frame; slide switches that call from
    /// following the pointer to easing toward the resting end.
    /// </summary>
    private bool swipeStarted;
	
	//Начальная позиция резинки сдвига
    private float start_swipe_x;
	
	//Позиция каркаса панели чата
    private Vector2 anchor_start;
	
	//Текущая позиция резинки захвата (перетаскивания)
    private float current_swipe_x;

    /// <summary>
    /// The queues exist from construction, so clear and filter calls find empty queues even before
    /// init_panel.
    /// </summary>
    public NewChatPanel()
    {
        this._messages = new Queue();
        this._clan_messages = new Queue();
    }

    //Инициализация панели
	public override void init_panel()
    {
        // Called first so the common tab is the one shown at start; it also resets the resizer
        // position.
        this.on_common_chat();
        //Сообщения
		this._message_prefab = ResourcesManager.GetPrefab("UIItems/ChatLine") as GameObject;
        this.exclamation.SetActive(false);
        this.clan_chat_exclamation.SetActive(false);
        // Content stays hidden while closed; on_toggle_chat and on_swipe_chat show it before the
        // panel moves in.
        this.resizer.content_transform.gameObject.SetActive(false);
        this._closed = true;
        this.clanhall_icon.depth = 3;
        this.clanhall_icon.SetupIcon(ObjectBase.class_baseclass_from_name("HumanClanHall").shop_icon);
        this.update_language();
        // Submitting the input field sends the text the same way the send button does.
        this.input.onSubmit.Add(new EventDelegate(this, "on_send"));
        this._closed = true;
    }

    public override void update_language()
    {
        // Each tab and the send button get a handler name and a localized label; running this
        // again after a language change refreshes the texts.
        base.update_language();
		//Чат Общий
        this.setup_button(this.btn_common_chat, "on_common_chat", LanguageManager.get_key("chat_common"), "text");
		//Чат Клан
        this.setup_button(this.btn_clan_chat, "on_clan_chat", LanguageManager.get_key("chat_clan"), "text");
		//Чат Отправить
        this.setup_button(this.btn_send, "on_send", LanguageManager.get_key("chat_send"), "text");
        this.input.defaultText = LanguageManager.get_key("chat_input_here");
		this.setup_tooltip(this.btn_toggle_chat.gameObject, LanguageManager.get_key("tooltip_chat"));
    }

    public bool closed
    {
        get
        {
            return this._closed;
        }
    }

    //Вызывается на кнопку чата.
	public void on_toggle_chat()
    {
        // A press during the 0.25 s tween is ignored; any drag in progress is dropped so Update
        // stops moving the anchor.
        if (this._animate)
            return;
        this.swipeStarted = this.slide = false;
        MonoSingleton<SoundManager>.Instance.play("options", this.transform.position, false);
        // The clan marker is cleared only when the clan tab is the one in view; the general marker
        // is always cleared.
        if (this.clan_chat_panel.cachedGameObject.activeSelf)
            this.clan_chat_exclamation.SetActive(false);
        this.exclamation.SetActive(false);
        TweenParms parms = new TweenParms();
        // Opening from closed turns the arrow to -180, closing turns it back to 0.
        parms.NewProp("localEulerAngles", new Vector3(0.0f, 0.0f, (float)(!this._closed ? 0 : -180)));
        HOTween.To((object)this.m_btnToggleChatArrow, 0.25f, parms);
        if (this._closed)
        {
			// Before opening, the resizer fits the content and the content is shown, so it is
			// visible while sliding to x -323.
			this.resizer.resize();
            //Новый параметр смещения и включить скроллбар
			parms = new TweenParms();
            parms.NewProp("localPosition", new Vector3(-323f, 0.0f, 0.0f));
            this.resizer.content_transform.gameObject.SetActive(true);
        }
        else
        {
            parms = new TweenParms();
            parms.NewProp("localPosition", new Vector3(16f, 0.0f, 0.0f));
        }
        // The callback runs when the anchor reaches its target and releases _animate.
        parms.OnComplete(new TweenDelegate.TweenCallbackWParms(this.on_animate_finish), new object[0]);
        HOTween.To((object)this.anchor, 0.25f, parms);
        this._animate = true;
        // Flipped now, so on_animate_finish and closed already see the target state.
        this._closed = !this._closed;
        this.resizer.reset_panel_position();
        UIInput.close_keyboard();
    }
	
	//Резинка для перетаскивания сдвига чата
    public void on_release_swipe()
    {
		//Присоска сдвига не используется (как есть при старте)
        if (!this.swipeStarted) {
            return;
        }
        UIInput.close_keyboard();
		
        // Distance the anchor travelled during this drag.
        float num = Mathf.Abs(this.anchor.localPosition.x - this.anchor_start.x);
        if ((double)num < 5.0)
        {
            if ((double)Mathf.Abs(this.anchor.localPosition.x - this.anchor_start.y) < 5.0)
            {
                return;
            }
        }
        // From here Update eases the anchor toward the resting end of the current state, which may
        // have just flipped below.
        this.slide = true;
        // 161.5 is half of the 323 units of travel, so a drag past the midpoint flips the state.
        // Example: a closed panel dragged from 16 to -150 moved 166 and opens; stopping at -100
        // moved 116, and it slides back closed.
        if ((double)num > 161.5)
        {
            this._closed = !this._closed;
            MonoSingleton<SoundManager>.Instance.play("options", this.transform.position, false);
            this.turn_arrow(this._closed);
        }
    }

	//Функция стрелочки чата
    public void turn_arrow(bool is_enable)
    {
        // Angle 0 means closed and 180 means open; the shared on_animate_finish then shows or
        // hides the content for the new state.
        float num = !is_enable ? 180 : 0;
        TweenParms parms = new TweenParms();
        parms.NewProp("localEulerAngles", new Vector3(0.0f, 0.0f, num));
        parms.OnComplete(new TweenDelegate.TweenCallbackWParms(this.on_animate_finish), new object[0]);
        HOTween.To((object)this.m_btnToggleChatArrow, 0.25f, parms);
    }
	
	//Встроенная функция перетаскивания на панели открытого чата (сдвиг чата влево)
    private void Update()
    {
        // Runs only while a drag or its settling is in progress.
        if (!this.swipeStarted) {
            return;
        }
        this.on_swipe_chat();
    }
	//При перестаскивании резинки сдвига чата
    public void on_swipe_chat()
    {
        // Frozen while a toggle tween runs.
        if (this._animate)
            return;
        Vector3 vector3;
        if (this.slide)
        {
            vector3 = !this.closed ? new Vector3(-323f, 0.0f, 0.0f) : new Vector3(16f, 0.0f, 0.0f);
            // Covers 30% of the remaining distance per frame and stops within 0.2 units, then
            // clears both flags. Example: 100 units away becomes 70, then 49.
            this.anchor.localPosition = Vector3.Lerp(this.anchor.localPosition, vector3, 0.3f);
            if ((double)Mathf.Abs(this.anchor.localPosition.x - vector3.x) >= 0.200000002980232)
                return;
            this.slide = false;
            this.swipeStarted = false;
        }
        else
        {
            // Pointer x in GUI units, so it compares directly with the anchor's local position.
            this.current_swipe_x = Input.mousePosition.x * Config.gui_manager.current_scale;
			
            // The first call of a drag records the start point; a closed panel's content is shown
            // and sized so it is visible while being pulled in.
            if (!this.swipeStarted)
            {
                if (this._closed)
                {
                    this.resizer.content_transform.gameObject.SetActive(true);
                    this.resizer.resize();
                }
                this.anchor_start = (Vector2) this.anchor.localPosition;
                this.start_swipe_x = this.current_swipe_x;
                this.swipeStarted = true;
            }
            else
            {
				//Разница между начальной точкой захвата резинки и текущей
                float num = this.start_swipe_x - this.current_swipe_x;
                // The anchor follows the pointer from its resting end, clamped to the range of
                // travel. Example: closed at 16, pointer moved 100 left gives num 100 and x -84;
                // moving 400 left clamps at -323.
                vector3 = !this.closed ? new Vector3(Mathf.Clamp(-323f - num, -323f, 16f), 0.0f, 0.0f) : new Vector3(Mathf.Clamp(16f - num, -323f, 16f), 0.0f, 0.0f);
                this.anchor.localPosition = vector3;
            }
        }
    }

    private void on_animate_finish(TweenEvent e)
    {
        // Shows content when open and hides it when closed; this also runs at the end of
        // turn_arrow.
        this.resizer.content_transform.gameObject.SetActive(!this._closed);
        // If the tab buttons are still inactive in the hierarchy, the content is shown again half
        // a second later.
        if (!this._closed && !this.btn_common_chat.gameObject.activeInHierarchy)
            this.Invoke("reactivate_chat_elements", 0.5f);
        this._animate = false;
        this.dialog_panel.Invalidate(true);
    }

	//Отправить чат сообщение на сервер. В зависимости какой чат Общий или клановый то параметр common_chat на сервер отправляет
    public void on_send()
    {
        string text = this.input.value;
        // The field is cleared even when nothing ends up being sent.
        this.input.value = string.Empty;
        if (string.IsNullOrEmpty(text))
            return;
        string chanel = "common";
        // The visible tab picks the channel: the clan tab sends to "clan" plus the id, so clan_id
        // 42 gives "clan42"; with no clan an error text is shown and nothing is sent.
        if (this.clan_chat_panel.gameObject.activeSelf)
        {
            if (Config.app_user.clan_id == 0)
            {
                Config.gui_manager.spawn_error_text(LanguageManager.get_key("сhat_error_no_clan"));
                return;
            }
            chanel = "clan" + (object) Config.app_user.clan_id;
        }
        MonoSingleton<SoundManager>.Instance.play("message_out");
        MonoSingleton<ChatManager>.Instance.write_text(chanel, text);
        // Invoke with zero delay selects the input on a later frame, outside the current submit
        // handling.
        this.Invoke("focus_input", 0.0f);
    }

    private void focus_input()
    {
        this.input.isSelected = true;
    }

    //По кнопке общий чат. Активность чата
    private void on_common_chat()
    {
        this.common_chat_scroller.SetActive(true);
        this.clan_chat_scroller.SetActive(false);
        this.resizer.common_chat_mode(true);
        this.clan_chat_panel.cachedGameObject.SetActive(false);
        this.common_chat_panel.cachedGameObject.SetActive(true);
        this.clan_chat_drag.SetActive(false);
        this.common_chat_drag.SetActive(true);
        this.resizer.reset_panel_position();
    }

    //По кнопке клан чата. Активность чата
    private void on_clan_chat()
    {
        this.common_chat_scroller.SetActive(false);
        // The clan scroller is shown only to a user who has a clan.
        this.clan_chat_scroller.SetActive(Config.app_user.has_clan);
        this.resizer.common_chat_mode(false);
        this.clan_chat_panel.cachedGameObject.SetActive(true);
        this.common_chat_panel.cachedGameObject.SetActive(false);
        this.clan_chat_drag.SetActive(true);
        this.common_chat_drag.SetActive(false);
        this.resizer.reset_panel_position();
        // Opening the clan tab counts as reading it, so both new-message markers are cleared.
        this.exclamation.SetActive(false);
        this.clan_chat_exclamation.SetActive(false);
    }

    /// <summary>
    /// Destroys every line in both tabs.
    /// </summary>
    public void reset()
    {
        this.clear_clan_chat();
        this.clear_common_chat();
    }

    public void clear_common_chat()
    {
        this.clear_messages(this._messages);
    }

    //Очистить сообщения клана
    public void clear_clan_chat()
    {
        this.clear_messages(this._clan_messages);
    }

    public void refresh()
    {
        // With a clan id the clan hall hint is hidden; without one it is shown, and its text
        // depends on whether the field cache holds a clan hall.
        bool flag = Config.app_user.clan_id != 0;
        this.clanhall_icon_container.SetActive(!flag);
        bool nonEmpty = FieldCacheManager.count(FieldCacheManager.TAG_CACHE, "clan_hall") > 0;
        this.clanhall_icon_label.text = LanguageManager.get_key(!nonEmpty ? "сhat_no_clan_hall_help_text" : "сhat_no_clan_help_text");
        // Leftover clan lines are destroyed once the user has no clan.
        if (this._clan_messages.Count <= 0 || flag)
            return;
        this.clear_messages(this._clan_messages);
    }

    //После фильтрации получаем оставшиеся сообщения
    public void update_chat()
    {
        // Both queues are rebuilt: dropped lines are destroyed and the rest are restacked.
        this._messages = this.filter_messages(this._messages);
        this._clan_messages = this.filter_messages(this._clan_messages);
    }

    //Фильтрация сообщений
    private Queue filter_messages(Queue messages)
    {
        Queue queue = new Queue();
        while (messages.Count > 0)
        {
            // Lines from hidden users and lines reporting is_full_or_old are destroyed; the others
            // keep their order.
            ChatLine chatLine = messages.Dequeue() as ChatLine;
            if (MonoSingleton<ChatManager>.Instance.is_user_hided(chatLine.user_id) || chatLine.is_full_or_old)
                Object.Destroy((Object) chatLine.gameObject);
            else
                queue.Enqueue((object) chatLine);
        }
        // Each kept line is offset down by the summed heights of the lines after it, so the newest
        // sits at zero. Example: heights 20, 30 and 10 give y -40, -10 and 0.
        float num1 = 0.0f;
        foreach (ChatLine chatLine in queue)
            num1 += chatLine.height;
        foreach (ChatLine chatLine in queue)
        {
            num1 -= chatLine.height;
            chatLine.transform.localPosition = Vector3.down * num1;
        }
        return queue;
    }

    /// <summary>
    /// Uses the first clan line with that post id and returns false when there is none.
    /// </summary>
    public bool can_donate_item(int post_id, Baseclass unit_bc)
    {
        foreach (ChatLine current in this._clan_messages)
        {
            if (current.post_id == post_id)
                return current.can_donate(unit_bc);
        }
        return false;
    }

    /// <summary>
    /// Null when no clan line has that post id.
    /// </summary>
    public ChatLine get_line_by_post_id(int post_id)
    {
        foreach (ChatLine current in this._clan_messages)
        {
            if (current.post_id == post_id)
                return current;
        }
        return (ChatLine) null;
    }

    //Когда сообщение получил то надо добавить событие того что он получил
    public void add_event(string chanel, Hashtable data, bool is_old = false)
    {
        // post_id must be present and parse as an int, or int.Parse throws; every clan line with
        // that id gets the event, and the channel argument is not used.
        int num = int.Parse(data[(object) "post_id"].ToString());
        foreach (ChatLine current in this._clan_messages)
        {
            if (current.post_id == num)
                current.add_event(data, is_old);
        }
    }

    //Когда отправил или получил сообщение, то чат отобразить активность Новое, послать на сервер
    public void add_line(string chanel, Hashtable data, bool is_old = false)
    {
        // Any channel not starting with "common" counts as a clan channel and is dropped when the
        // user has no clan.
        if (chanel.StartsWith("common"))
        {
            this.base_add_line(this._messages, this.common_chat_panel, data);
        }
        else
        {
            //Иначе добавить чат клан, добавить строку в чат, сортированная очередь сообщений
			if (!Config.app_user.has_clan)
                return;
            this.base_add_line(this._clan_messages, this.clan_chat_panel, data);
            // Markers appear only for live clan lines that arrive while the panel is closed.
            if (!this._closed || is_old)
                return;
            this.clan_chat_exclamation.SetActive(true);
            this.exclamation.SetActive(true);
        }
    }
	
    private void base_add_line(Queue messages, UIPanel parent, Hashtable data)
    {
        // No line object is created for a hidden user.
        string str = data[(object) "user_id"].ToString();
        if (MonoSingleton<ChatManager>.Instance.is_user_hided(str))
            return;
        // At the cap the oldest line is destroyed before the new one is added, so the count never
        // passes MAX_CHAT_MESSAGES.
        if (messages.Count >= Config.MAX_CHAT_MESSAGES)
            Object.Destroy((Object) ((ChatLine) messages.Dequeue()).gameObject);
        ChatLine component = NGUITools.AddChild(parent.cachedGameObject, this._message_prefab).GetComponent<ChatLine>();
        component.from_hash(data);
        component.transform.localPosition = Vector3.zero;
        // Same restack as filter_messages with the new line included: it sits at zero and each
        // older line moves down by the heights that follow it.
        float num1 = component.height;
        foreach (ChatLine line in messages)
            num1 += line.height;
        foreach (ChatLine current in messages)
        {
            num1 -= current.height;
            current.transform.localPosition = Vector3.down * num1;
            // A new help line calls check_help_btn(true) on the same user's earlier help lines.
            if (component.is_help && current.is_help && component.user_id == current.user_id)
                current.check_help_btn(true);
        }
        messages.Enqueue((object) component);
        // Only the user's own lines reset the scroll view, so lines from others leave the current
        // scroll position alone.
        if (component.user_id != Config.app_user.user_id)
            return;
        parent.GetComponent<UIScrollView>().ResetPosition(true);
    }

    /// <summary>
    /// Destroys each line's GameObject and empties the queue; the queue object itself is kept.
    /// </summary>
    private void clear_messages(Queue messages)
    {
        while (messages.Count > 0)
        {
            ChatLine chatLine = messages.Dequeue() as ChatLine;
            Object.Destroy((Object) chatLine.gameObject);
        }
    }

    // Все сообщения 
    public IEnumerable AllClanChatLines
    {
        // Walks the live clan queue lazily, so adding or removing lines during the walk
        // invalidates the enumerator.
        get
        {
            IEnumerator enumerator = this._clan_messages.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ChatLine current = (ChatLine) enumerator.Current;
                yield return current;
            }
        }
    }

    //Активировать элементы чата
    private void reactivate_chat_elements()
    {
        // Scheduled by on_animate_finish.
        this.resizer.content_transform.gameObject.SetActive(true);
    }

    //Отключения от панелей присосков сдвига чата
    public void OnDisable()
    {
        // Clearing the drag flag keeps Update from resuming an old drag when the panel is enabled
        // again.
        this.swipeStarted = false;
    }
}
