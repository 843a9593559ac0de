/*
 * Tooltip for scrolls. init_content fills the name, description and up to param_keys.Length
 * parameter rows from the scroll's get_description, then sizes the background itself, which is why
 * scale_background is left empty. On mobile, an overlay button sends "_hide" to this object.
 * update_click only closes the tooltip on a quick click once the starting_time delay set by
 * Tooltip.show has run out.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ScrollTooltip : Tooltip
{
    public UILabel description;
    public UILabel[] param_keys;
    public UILabel[] param_values;

    [SerializeField]
    UIButtonMessage overlay;

    Color init_color = ColorExtensions.FromHexColor("00FFF4");
    Color name_def_color = ColorExtensions.FromHexColor("66D927");

    protected override void init_content()
    {
        Baseclass baseclass = _target.content as Baseclass;
        // Rarity above 2 keeps the prefab's own label colours; lower rarities get the fixed value
        // colour and the green name colour.
        bool is_rare = baseclass.get_param<int>("_rarity_level") > 2;

        foreach (var val in param_values)
        {
            if (is_rare)
                continue;
            
            val.color = init_color;
        }

        text.text = baseclass.name;

        if (!is_rare)
        {
            text.color = name_def_color;

        }
        description.text = baseclass.description;

        if (Config.is_mobile)
        {
            overlay.gameObject.SetActive(true);
            overlay.target = gameObject;
            overlay.functionName = "_hide";

            // On mobile the tooltip is also shifted left and forward.
            transform.Translate(-0.5f, 0, -0.2f);
        }

        const int DEFAULT_WIDTH = 361;

        int width = DEFAULT_WIDTH;
        // Height is description plus name plus 53 padding, then 20 more per parameter; two
        // parameters add 40.
        int height = description.height + text.height + 53;

        List<SkillDescriptionParameter> desc = (baseclass.get_new_class_instance() as ScrollBase).get_description();

        // Rows past desc.Count are deactivated so only real parameters show.
        for (int i = 0; i < param_keys.Length; i++)
        {
            if (i < desc.Count)
            {
                SkillDescriptionParameter prm = desc[i];
                param_keys[i].gameObject.SetActive(true);
                param_values[i].gameObject.SetActive(true);
                param_keys[i].text = prm.name;
                param_values[i].text = prm.color_prefix + prm.value;
            }
            else
            {
                param_keys[i].gameObject.SetActive(false);
                param_values[i].gameObject.SetActive(false);
            }
        }

        if (desc.Count > 0)
            height += 20 * desc.Count;

        background.width = width;
        background.height = height;
    }

    protected override void update_click()
    {
        // starting_time counts down from the 0.25 set in Tooltip.show. While it is positive,
        // releases do not hide the tooltip, which the base update_click does not check.
        starting_time -= Time.deltaTime;
        if (Input.GetMouseButton(0))
        {
            if (_click_timer == 0)
                _click_timer = Time.time;
        }
        else
        {
            if (starting_time <= 0 && Mathf.Abs(Time.time - _click_timer) < 0.25f)
                Tooltip.hide();

            _click_timer = 0;
        }
    }

    protected override TooltipType TooltipType
    {
        get { return global::TooltipType.ScrollDescription; }
    }

    protected override void scale_background()
	{
       //Не будем скалить фон
	}
}
