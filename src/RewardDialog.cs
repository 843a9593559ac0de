/*
 * Shows a reward notice built from param: a localized title, text and ok label, plus an optional
 * count, an optional icon and an optional on_close callback. close calls the callback only while
 * _closed is false, and always before base.close runs.
 */
using System.Collections;
using UnityEngine;

public class RewardDialog : GenericBaseDialog<RewardDialog>{
    public UIButtonMessage close_btn;
    public UIButtonMessage ok_btn;

    public UILabel title;
    public UILabel description;
    public UILabel reward_text;

    public static string get_prefab_path(){
        return "Dialogs/RewardDialog";
    }

    private SimpleDelegate _on_close;

    public IconInstaller icon;

    public override void init_dialog(Hashtable param){
        base.init_dialog(param);

        setup_button(close_btn, "close");

        // Missing keys fall back to an empty string, which is still passed to
        // LanguageManager.get_key.
        string title_string = RtsHash.get_string(param,  "title", string.Empty);
        string description_string = RtsHash.get_string(param, "text", string.Empty);
        string ok_label = RtsHash.get_string(param, "ok_label", string.Empty);
        title.text = LanguageManager.get_key(title_string);
        description.text = LanguageManager.get_key(description_string);
        if(param.ContainsKey("count")){
            reward_text.text = param["count"].ToString();
        }else{
            // Without a "count" entry, the reward text label is hidden.
            reward_text.enabled = false;
        }

        if(param.ContainsKey("on_close")){
            _on_close = param["on_close"] as SimpleDelegate;
        }

        if (param.ContainsKey("icon")) {
            icon.IconScale = new Vector2(168f,168f);
            string icon_name = param["icon"].ToString();
            UIAtlas atlas = null;
            // The atlas is chosen in order: gui atlas, then icons atlas, then bonus atlas. The
            // bonus atlas is used without checking that it holds the sprite.
            if (Config.gui_manager.gui_atlas.GetSprite(icon_name) != null) {
                atlas = Config.gui_manager.gui_atlas;
            } else if (Config.gui_manager.icons_atlas.GetSprite(icon_name) != null) {
                atlas = Config.gui_manager.icons_atlas;
            } else {
                atlas = Config.gui_manager.bonus_atlas;
            }
            
            icon.SetupIcon(param["icon"].ToString(), atlas);
            icon.depth = 14;
        }
        
        setup_button(ok_btn, "close", LanguageManager.get_key(ok_label), "text");
    }

    public override void play_open_sound(){
        MonoSingleton<SoundManager>.Instance.play("gui/congrat");
    }

    public override void close(){
        // The callback runs before base.close, and only while _closed is still false.
        if(!_closed && _on_close != null){
            _on_close();
        }
        base.close();
    }
}
