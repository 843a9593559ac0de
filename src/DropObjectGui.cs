/*
 * Screen-side visual of a dropped object. It can follow a world transform, fly into the attack
 * panel's box anchor or an open-box dialog, and play a growing, shaking open animation.
 * Reparenting goes through set_parent so the NGUI widgets are notified of their new parent. A
 * tween then moves the transform to the anchor's origin.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class DropObjectGui : ObjectGuiElement
{
    public DropObject obj;

    private float _fly_timer = 0f;
    private bool _attached_to_anchor = false;

    private bool _shaking = false;
    private float _shake_timer = 0f;
    private float _shake_amplitude = 1f;
    private float _shake_period = 0.03f;

    public override void init(Transform trans)
    {
        base.init(trans);
    }

    public override void LateUpdate()
    {
        // Follows the world object only while a tracked transform is set.
        if (_tracked_transform)
            base.LateUpdate();

        // While shaking, the local position jumps every 0.03 s to a random unit direction times
        // the amplitude. The amplitude grows 5% per jump, so after 20 jumps it is about 2.65.
        if (_shaking && _shake_timer < Time.time)
        {
            cachedTransform.localPosition = Random.insideUnitCircle.normalized * _shake_amplitude;
            _shake_amplitude += 0.05f * _shake_amplitude;
            _shake_timer = Time.time + _shake_period;
        }
    }

    private void set_parent(Transform parent)
    {
        cachedTransform.parent = parent;
        // Every widget under this object is told its parent changed, right after the reparenting.
        var widgets = cachedTransform.GetComponentsInChildren<UIWidget>();
        foreach (var widget in widgets)
            widget.ParentHasChanged();
    }

    public void fly_to_inventory()
    {
        set_parent(Config.gui_manager.attack_units_panel.box_anchor);
        var parms = new TweenParms();
        parms.Prop("localPosition", Vector3.zero);
        parms.Prop("localScale", Vector3.one);
        parms.Ease(EaseType.EaseInOutQuint);
        HOTween.To(cachedTransform, 1f, parms);
    }

    public void fly_to_box_dialog(OpenBoxDialog dlg)
    {
        if (obj)
            Destroy(obj.gameObject);

        set_parent(dlg.box_anchor);
        // Finishes any running tween on this transform first, such as a fly to inventory, so the
        // new tween starts from that tween's end state.
        HOTween.Complete(cachedTransform);

        var parms = new TweenParms();
        parms.Prop("localPosition", Vector3.zero);
        parms.Prop("localScale", Vector3.one * 1.5f);
        parms.Ease(EaseType.EaseInOutQuint);
        HOTween.To(cachedTransform, 1f, parms);
    }

    public void play_open_animation()
    {
        HOTween.Complete(cachedTransform);
        var parms = new TweenParms();
        parms.Prop("localScale", Vector3.one * 1.7f);
        parms.OnComplete(play_open_animation_finish);
        HOTween.To(cachedTransform, 2f, parms);
        // Shaking runs alongside the 2 s scale-up. It stops in the finish callback, which also
        // recentres the object.
        _shaking = true;
    }

    private void play_open_animation_finish(TweenEvent e)
    {
        _shaking = false;
        cachedTransform.localPosition = Vector3.zero;
    }

    public void destroy()
    {
        // Removes the world drop object before closing this GUI element.
        if (obj)
            Destroy(obj.gameObject);

        close();
    }
}
