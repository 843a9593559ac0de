/*
 * Dims the screen around a highlighted area using five sprites: a centre piece over the area, top
 * and bottom strips above and below it, and left and right strips across the full height.
 * highlight_rect places them in screen pixels and fades the panel in. highlight_object tracks a
 * transform, and Update recomputes the rect whenever the transform moves. hide_hightlight stops
 * the tracking, fades the panel out, then deactivates the object.
 */
using UnityEngine;

public class TutorialOverlay : MonoBehaviour 
{
    public UISprite t;
    public UISprite l;
    public UISprite c;
    public UISprite r;
    public UISprite d;
    public UIPanel panel;

    Transform _target;
    /// <summary>
    /// Extra pixels by which the bottom, left and right strips reach past the screen edges.
    /// </summary>
    int error = 6;
    Rect _target_rect;

	void Start () 
    {
        
	}

    public void hide_hightlight()
    {
        _target = null;
        // Completing any running panel tween first keeps an earlier fade from overriding this one.
        Holoville.HOTween.HOTween.Complete(panel);
        Holoville.HOTween.HOTween.To(panel, 0.4f,  new Holoville.HOTween.TweenParms()
                            .OnComplete(on_tween_complite)
                            .NewProp("alpha", 0f));
    }

    void on_tween_complite(Holoville.HOTween.TweenEvent ev)
    {
        gameObject.SetActive(false);
    }

    public void highlight_object(GameObject obj, Rect size)
    {
        Holoville.HOTween.HOTween.Complete(panel);
        gameObject.SetActive(true);
        _target = obj.transform;
        _target_rect = size;
        // NaN matches no real position, so the next Update recomputes the highlight immediately.
        _last_position = new Vector3(float.NaN, float.NaN, float.NaN);
    }

    public void highlight_rect(Rect rect)
    {
        Holoville.HOTween.HOTween.Complete(panel);
        gameObject.SetActive(true);
        Holoville.HOTween.HOTween.To(panel, 0.5f, "alpha", 0.7f);

        rect = rect.RountRect();
        Rect _bounds = new Rect(0,0,Screen.width,Screen.height);


        set_sprite_rect(c, rect);
        // The bottom strip runs from the area's lower edge to the screen bottom plus error; a
        // 100x50 rect at (200,300) on a 768-high screen gives a strip at y 350 with a height of
        // 768 - 350 + 6 = 424.
        set_sprite_rect(d, new Rect(rect.x, rect.yMax, rect.width, _bounds.height - rect.yMax+error));
        set_sprite_rect(t, new Rect(rect.x, 0, rect.width,rect.y));

        set_sprite_rect(l, new Rect(-error,-error, rect.x +  error, _bounds.height + error*2));
        set_sprite_rect(r, new Rect(rect.xMax, -error, _bounds.width - rect.xMax + error, _bounds.height + error*2));
        // Rects are in screen pixels, so the overlay is scaled by the GUI scale to line up with
        // them.
        transform.localScale = new Vector3(Config.gui_manager.current_scale, Config.gui_manager.current_scale, Config.gui_manager.current_scale);
    }

    void set_sprite_rect(UISprite sprite, Rect rect)
    {
        // Rect y grows downward while local y grows upward, hence the negation.
        sprite.cachedTransform.localPosition = new Vector3(Mathf.FloorToInt(rect.x), Mathf.FloorToInt(-rect.y), 0);
        sprite.width = Mathf.FloorToInt(rect.width);
        sprite.height = Mathf.FloorToInt(rect.height);
    }

    Vector3 _last_position;
    public void Update()
    {
        if (_target && _target.position != _last_position)
        {
            Vector3 pos = UICamera.currentCamera.WorldToScreenPoint(_target.position);
            // Converts the target to screen space and flips y to top-down. It then centres a rect
            // of _target_rect's size, divided by the GUI scale, on that point and shifts it by
            // _target_rect's x and y.
            highlight_rect(new Rect(pos.x - (_target_rect.width / 2) / Config.gui_manager.current_scale + _target_rect.x,Screen.height - pos.y - (_target_rect.height / 2) / Config.gui_manager.current_scale + _target_rect.y, _target_rect.width / Config.gui_manager.current_scale, _target_rect.height / Config.gui_manager.current_scale));
            _last_position = _target.position;
        }
    }

}
