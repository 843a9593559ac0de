/*
 * Shared tooltip with a single live instance kept in _instance. show builds a fresh instance from
 * the prefab for the target's tooltip_type and destroys the old one. show_tooltip then stores the
 * target, runs init_content, scale_background and update_position, and fades the panel in over 0.3
 * s; subclasses override these hooks and update_click. Each frame, a quick click hides the
 * tooltip, and on desktop a non-3D tooltip follows the pointer.
 */
using System;
using UnityEngine;

public class Tooltip : CachedBehaviour
{
    protected float starting_time;

    protected static Tooltip _instance = null;
    public static Tooltip Instance { get { return _instance; } }
    public UISprite background;
    public UILabel text;
    public UIPanel panel;

    void OnDestroy()
    {
        if (Instance == this)
            _instance = null;
    }

    ~Tooltip()
    {
    }

    protected TooltipTarget _target = null;
    public TooltipTarget Target { get { return _target; } }

    public void Start()
    {
        // The last started instance becomes the shared one.
        _instance = this;

        // An instance started without a target hides itself.
        if (_target == null)
            gameObject.SetActive(false);
    }

    public void Update()
    {
        if (!Config.is_mobile)
        {
            update_position();
        }

        update_click();
    }
    protected float _click_timer = 0;
    protected virtual void update_click()
    {
        if (Input.GetMouseButton(0))
        {
            if (_click_timer == 0)
                _click_timer = Time.time;
        }
        else
        {
            // A press and release within 0.25 s anywhere counts as a click and hides the tooltip.
            if (Math.Abs(Time.time - _click_timer) < 0.25f)
                Tooltip.hide();
            _click_timer = 0;
        }
    }

    protected void update_position()
    {
        if (is_3d_target(Target))
            return;

        // Uses the current touch if there is one, converted to virtual units centred on the
        // screen.
        var mPos = UICamera.currentTouch == null ? (Vector2)Input.mousePosition : UICamera.currentTouch.pos;
        mPos.x -= Screen.width / 2;
        mPos.y -= Screen.height / 2;
        mPos *= Config.gui_manager.current_scale;

        var new_pos = new Vector3(0, 0, -10);
        var pos_sign = Vector3.one;

        // Flips to the left at the right edge. Virtual width 1024, x 400, margin 12 and width 200
        // give 612 > 512, so x becomes 200 and the margin x is negated.
        if (mPos.x + _target.margin.x + background.width > Config.gui_manager.screen_virtual_width / 2)
        {
            new_pos.x = mPos.x - background.width;
            pos_sign.x = -1;
        }
        else
            new_pos.x = mPos.x;

        var globalPosY = background.height - background.cachedTransform.localPosition.y;
        // The vertical flip works the same way, using the height minus the background's local y
        // offset.
        if (-mPos.y + _target.margin.y + globalPosY > Config.gui_manager.screen_virtual_height / 2)
        {
            new_pos.y = mPos.y + globalPosY;
            pos_sign.y = -1;
        }
        else
            new_pos.y = mPos.y;

        cachedTransform.localPosition = new_pos + Vector3.Scale(_target.margin, pos_sign);
    }

    protected virtual void show_tooltip(TooltipTarget target)
    {
        _target = target;
        panel.alpha = 0;
        gameObject.SetActive(true);

        init_content();
        scale_background();
        update_position();

        // Stops any running fade on the panel before starting the new one.
        Holoville.HOTween.HOTween.Kill(panel);
        Holoville.HOTween.HOTween.To(panel, 0.3f, "alpha", 1f);
    }

    protected virtual void scale_background()
    {
        background.width = 18 + text.width;
        background.height = 12 + text.height;
    }

    protected virtual void init_content()
    {
        text.text = _target.content as string;
    }

    void hide_tooltip()
    {
        gameObject.SetActive(false);

        Holoville.HOTween.HOTween.Kill(panel);
        Holoville.HOTween.HOTween.To(panel, 0.15f, "alpha", 0f);
    }

    public static void show(TooltipTarget target)
    {
        var _instance_valid = create_valid_instance(target);

        // Assumes an instance already exists; the old one is destroyed even when it is the same
        // type.
        UnityEngine.Object.Destroy(_instance.gameObject);
        _instance = _instance_valid;

        _instance.show_tooltip(target);
        // Gives subclasses a 0.25 s grace period to count down in update_click.
        _instance.starting_time = 0.25f;
    }

    public static void hide()
    {
        // Skipped while the application is quitting.
        if (!Config.quiting)
            _instance.hide_tooltip();
    }

    protected virtual TooltipType TooltipType
    {
        get { return global::TooltipType.String; }
    }

    static bool is_valid_instance_for_target(TooltipTarget target)
    {
        return _instance.TooltipType == target.tooltip_type;
    }

    public static bool is_3d_target(TooltipTarget target)
    {
        return target.gameObject.layer == UnityEngine.LayerMask.NameToLayer("3DGUI");
    }

    static Tooltip create_valid_instance(TooltipTarget target)
    {
        // The prefab comes from TooltipList.list, keyed by the target's tooltip type.
        var obj = UnityEngine.Object.Instantiate(ResourcesManager.GetPrefab(TooltipList.list[target.tooltip_type])) as GameObject;
        Tooltip result = obj.GetComponent<Tooltip>();

        if (!is_3d_target(target))
        {
            ComponentEtension.SetLayerRecursively(obj, LayerMask.NameToLayer("UILayer"));
            obj.transform.parent = Config.gui_manager.ui_camera.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.rotation = Quaternion.identity;
        }
        else
        {
            // 3D tooltips are scaled to 0.06 and placed once at the 3D GUI mouse position at z -5.
            // On the right half (x > 0) they shift left by the background width.
            obj.transform.localScale = Vector3.one * 0.06f;
            var new_position = Config.gui_3d_manager.get_3dgui_mouse_coords();
            new_position.z = -5;

            if (new_position.x > 0)
                new_position.x -= result.background.width;

            Config.gui_3d_manager.add_object_at(obj.transform, new_position, UIAnchor.Side.Center);
            obj.transform.rotation = Quaternion.identity;
        }

        return result;
    }
}
