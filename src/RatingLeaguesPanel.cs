/*
 * League overview tab. init runs once: it fills the score thresholds and localized names and shows
 * the highlight on the previous league. If the player's league has changed, it starts an
 * animation. Update then moves and resizes the previous highlight toward the current league's
 * highlight until the progress reaches 1.
 */
using UnityEngine;

public class RatingLeaguesPanel : BaseGuiElement {

    public BaseDialog parent_dialog;

    public UILabel items_desc;
    public UILabel[] items_names;
    public UILabel[] need_scores;

    public UISprite[] items_select;

    bool _inited = false;
    bool _animate = false;

    Vector3 _start_position;
    Vector3 _end_position;
    Vector2 _start_dimension;
    Vector2 _end_dimension;
    float _animation_progesss = 0.0f;
    UISprite _animated_sprite = null;
    float  _animation_speed = 1.5f;

    public void init(int old_league)
    {
        if (_inited)
            return;

        // The loop is fixed at indices 0 to 5, so need_scores and leagues_ratings each need at
        // least six entries.
        for(int i = 0; i <= 5; i++)
        {
            need_scores[i].text = SharedConfig.leagues_ratings[i].ToString();
        }

        items_desc.text = LanguageManager.get_key("leagues_dialog_description");

        for(int i = 0 ; i < items_names.Length; i++ )
        {
            items_names[i].text = LanguageManager.get_key("leagues_dialog_item_" + i);
        }

        items_select[old_league].gameObject.SetActive(true);
        // The comparison uses Config.app_user.league, while animate_change_league reads the target
        // league from Config.current_user.
        if(old_league != Config.app_user.league)
        {
            animate_change_league(old_league);
        }

        _inited = true;
    }

    public void Update()
    {
        if(_animate)
        {
            // Progress rises by deltaTime / 1.5 and is clamped to 1. The move therefore takes
            // about 1.5 seconds, roughly 90 frames at 60 fps.
            _animation_progesss = Mathf.Clamp01(_animation_progesss + Time.deltaTime / _animation_speed);
            _animated_sprite.cachedTransform.localPosition = Vector3.Lerp(_start_position, _end_position, _animation_progesss);
            _animated_sprite.dimension = Vector2.Lerp(_start_dimension, _end_dimension, _animation_progesss);
            _animated_sprite.MarkAsChanged();

            if(_animation_progesss >= 1.0f)
                _animate = false;
        }
    }

    public void animate_change_league(int _old)
    {
        UISprite s1 = items_select[_old];
        UISprite s2 = items_select[Config.current_user.league];

        _start_position = s1.cachedTransform.localPosition;
        _end_position = s2.cachedTransform.localPosition;
        _start_dimension = s1.dimension;
        _end_dimension = s2.dimension;
        s1.cachedGameObject.SetActive(true);
        // The target highlight is hidden, and the old one moves onto its position and size, where
        // it stays visible when the animation ends.
        s2.cachedGameObject.SetActive(false);
        _animate = true;
        _animation_progesss = 0.0f;
        _animated_sprite = s1;
    }
}
