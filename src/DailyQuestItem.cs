/*
 * One tile in a list of daily quests. init binds a quest, or null for an empty slot, sets the icon
 * and name, and routes clicks to on_clicked with the tile itself. A finished quest gets a
 * checkmark and a grey icon, and is_disabled greys the icon and blocks clicks.
 */
using UnityEngine;

public class DailyQuestItem : BaseGuiElement
{
    public UILabel name; 
    public UISprite name_bg;

    public IconInstaller icon;
    public UIButtonMessage button;
    public UISprite checker;
    public GameObject hightlight;

    public DailyQuestItemDelegate on_clicked;

    private DailyQuestBase _quest;
    private int _width = 124;
    private int _height = 64;
    private bool _is_disabled;

    public void init(DailyQuestBase quest)
    {
        _quest = quest;
        // The icon is sized to the tile's fixed 124 by 64.
        icon.IconScale = new Vector2(_width, _height);
        icon.depth = 2;
        // An empty slot shows the placeholder icon and has its collider disabled, so it cannot be
        // clicked.
        if(_quest == null)
        {
            button.collider.enabled = false;
            icon.SetupIcon(quest_empty_icon);
            name.gameObject.SetActive(false);
            name_bg.gameObject.SetActive(false);
            checker.gameObject.SetActive(false);

        }
        else
        {
            button.collider.enabled = true;
            name.gameObject.SetActive(true);
            name_bg.gameObject.SetActive(true);
            setup_button(button, "on_click");

            name.text = LanguageManager.get_key(quest.base_class.name);
            icon.SetupIcon(_quest.base_class.get_param<string>("_icon"));
        }
        refresh();
    }

    public int width
    {
        get{return _width;}
    }

    public int height
    {
        get{return _height;}
    }

    string quest_empty_icon
    {
        get{return "{0}images/quests/daily/icon_empty.png";}
    }

    public DailyQuestBase quest
    {
        get{return _quest;}
    }

    void on_click()
    {
        if(on_clicked != null)
            on_clicked(this);
    }

    public bool is_selected
    {
        set
        {
            hightlight.SetActive(value);
        }
    }

    public float progress
    {
        get
        {
            return _quest != null? _quest.progress : 0;
        }
    }

    public void refresh()
    {
        // refresh only ever shows the checker. Only init hides it, and only for an empty slot.
        if(progress == 1)
        {
            checker.gameObject.SetActive(true);
            icon.IconColor = Color.gray;
        }
    }

    public bool is_disabled
    {
        set
        {
            _is_disabled = value;
            icon.IconColor = _is_disabled == false? Color.white: Color.grey;
            // Clicks stay off while disabled or while no quest is bound.
            button.collider.enabled = _is_disabled == false && quest != null;
        }
        get{return _is_disabled;}
    }
}
