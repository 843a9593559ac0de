/*
 * Shows the attack's destruction percentage and awards up to three stars with an animation.
 * refresh_destruction writes the percent label. When damage has changed since the last call,
 * update_stars checks each star threshold against old_stars, which only grows until reset, so each
 * star is awarded once. An awarded star spawns a large sprite that HOTween first grows, then flies
 * and shrinks onto its slot sprite. The second callback destroys the flying copy and lights the
 * slot.
 */
#region

using Holoville.HOTween;
using UnityEngine;

#endregion

public class DestructionPanel : MonoBehaviour
{
    public UISprite star1;
    public UISprite star2;
    public UISprite star3;
    public UILabel destroy_value;
    /// <summary>
    /// Holds the last percent passed to update_stars, so refresh_destruction can skip star checks
    /// when the value is unchanged.
    /// </summary>
    private int old_damage;
    /// <summary>
    /// Counts the stars already awarded (0 to 3). Each block in update_stars fires only while this
    /// is below its star's position, so a star is not awarded twice.
    /// </summary>
    private int old_stars;

    public void reset()
    {
        old_stars = 0;
        old_damage = 0;

        // The chained assignment sets all three slots to the inactive sprite before each is
        // resized to its native size.
        star3.spriteName = star2.spriteName = star1.spriteName = "star_pasive";
        star1.MakePixelPerfect();
        star2.MakePixelPerfect();
        star3.MakePixelPerfect();
        destroy_value.text = "0%";
    }

    public virtual void refresh_destruction()
    {
        destroy_value.text = DestructionManager.percents + "%";

        if (old_damage != DestructionManager.percents)
            update_stars(DestructionManager.percents);
    }

    private void update_stars(int damage)
    {
        float delay = 0f;

        // The first star needs half destruction or a destroyed HQ. For example, damage 30 with the
        // HQ down gives one star, and so does damage 60 with the HQ intact.
        if (old_stars < 1 && (damage >= 50 || DestructionManager.hq_destoyed))
        {
            old_stars++;
            update_star(star1, true);
            delay += 0.8f;
        }

        // The second star needs both conditions at once. Because the checks run in sequence, one
        // call at damage 60 with the HQ down awards stars 1 and 2, with the second delayed 0.8 s.
        if (old_stars < 2 && damage >= 50 && DestructionManager.hq_destoyed)
        {
            old_stars++;
            update_star(star2, true, delay);
            delay += 0.8f;
        }

        // The third star comes at full destruction and is delayed after any star already awarded
        // in this same call.
        if (old_stars < 3 && damage >= 100)
        {
            old_stars++;
            update_star(star3, true, delay);
        }

        old_damage = damage;
    }

    private void update_star(UISprite add_to, bool isActivate, float overal_delay = 0f)
    {
        if (isActivate)
        {
            // During the first war tutorial task no animation plays, and the slot sprite is not
            // switched either, because that switch happens only in the tween callbacks.
            if (TutorialManager.is_first_war_task)
                return;

            // The star is added under this panel's parent, not under the panel itself, and is
            // placed at half the scaled screen size.
            var new_star = NGUITools.AddSprite(gameObject.transform.parent.gameObject,
                Config.gui_manager.gui_atlas,
                "star_large_active");

            new_star.pivot = UIWidget.Pivot.Center;
            new_star.MakePixelPerfect();
            new_star.transform.localPosition = new Vector3(Screen.width * Config.gui_manager.current_scale / 2f,
                Screen.height * Config.gui_manager.current_scale / 2f, -1f);
            new_star.MakePixelPerfect();
            
            // It starts at 80% size and tweens to 1.5 times that over 0.4 s, after the accumulated
            // delay.
            new_star.dimension *= 0.8f;

            var parms = new TweenParms();
            parms.NewProp("dimension", new_star.dimension * 1.5f);
            // The flying sprite and its target slot are passed as callback parameters, and the
            // callbacks read them back by position from ev.parms.
            parms.OnComplete(star_step1_complite, new_star, add_to);
            parms.Delay(overal_delay);
            HOTween.To(new_star, 0.4f, parms);
        }
    }

    private void star_step1_complite(TweenEvent ev)
    {
        var star = (ev.parms as object[])[0] as UISprite;
        var show_on = (ev.parms as object[])[1] as UISprite;

        // Converts the slot's world position to screen pixels and multiplies by the GUI scale,
        // matching the scaled-screen coordinates used when the star was placed.
        var new_pos = UICamera.mainCamera.WorldToScreenPoint(show_on.cachedTransform.position);
        new_pos *= Config.gui_manager.current_scale;
        new_pos.z = -1f;
        var parms = new TweenParms();
        parms.NewProp("localPosition", new_pos);
        parms.Ease(EaseType.EaseInOutQuint);
        parms.Delay(0.5f);
        // The move and the shrink both start after 0.5 s and last 1 s. The sound is invoked at 1.3
        // s, shortly before both end.
        HOTween.To(star.cachedTransform, 1f, parms);

        parms = new TweenParms();
        parms.NewProp("dimension", star.dimension * 0.5f);
        parms.Ease(EaseType.EaseInOutQuint);
        parms.OnComplete(star_step2_complite, star, show_on);
        parms.Delay(0.5f);
        HOTween.To(star, 1f, parms);
        Invoke("star_sound", 1.3f);
    }

    void star_sound()
    {
        SoundManager.Instance.play("get_star");
    }

    private void star_step2_complite(TweenEvent ev)
    {
        var star = (ev.parms as object[])[0] as UISprite;
        var show_on = (ev.parms as object[])[1] as UISprite;
        // Removes the flying copy and lights the permanent slot sprite in its place.
        Destroy(star.gameObject);

        show_on.spriteName = "star_active";
        show_on.MakePixelPerfect();
    }
}
