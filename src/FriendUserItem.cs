/*
 * Friend cell for asking for help. init resets the cell to its unlocked state, starts loading the
 * photo, and sends the user to the given callback when the button is pressed. set_lock replaces
 * the button with a lock text and dims the avatar.
 */
using UnityEngine;
using socialapi;

public class FriendUserItem : BaseGuiElement
{
    public UIButtonMessage ask_help_btn;
    public UILabel name_label;
    public UILabel lock_text;
    public UITexture avatar;
    public GameObject used_container;
    
    SocApiUser _user;
    SocApiUserDelegate _callback;
    ImageLoader _loader;

    public virtual void init(SocApiUser user, SocApiUserDelegate callback, string btn_label)
    {        
        _user = user;
        _callback = callback;
        name_label.text = user.first_name;
        // These lines undo any earlier set_lock, so a reused cell starts unlocked.
        used_container.SetActive(false);
        ask_help_btn.gameObject.SetActive(true);
        avatar.color = Color.white;
        if (!string.IsNullOrEmpty(_user.photo))
        {
            _loader = new ImageLoader(_user.photo, true);
            _loader.addEventListener("loaded", on_photo_loaded);
            _loader.load();
        }        
        setup_button(ask_help_btn, "ask_help", LanguageManager.get_key(btn_label), "text");       
    }

    public void OnDestroy()
    {
        // The listener is detached so that a photo which finishes loading late does not reach a
        // destroyed cell.
        if (_loader != null)
            _loader.removeEventListener("loaded", on_photo_loaded);
    }
   
    void on_photo_loaded(SimpleEvent e)
    {
        avatar.mainTexture = _loader.image;
        AvatarHelper.scale_avatar(avatar);
    }   
    
    void ask_help()
    {        
        _callback(_user);
    }

    public void set_lock(string text)
    {
        used_container.SetActive(true);
        lock_text.text = text;
        ask_help_btn.gameObject.SetActive(false);
        avatar.color = new Color(0.5f, 0.5f, 0.5f, 0.5f); 
    }
}
