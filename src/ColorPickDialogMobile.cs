/*
 * Full-screen color picker with a spinning 3D preview of the "HumanHg" unit that is recolored as
 * colors are chosen. `Start` builds the preview, places it through `gui_3d_manager` and destroys
 * it when the dialog closes. It then lays out a grid of regular color items and a column of priced
 * premium items. The preview is recolored through the static `ColorItem.OnColorChange` hook, which
 * `ColorPicker.color_change` calls.
 */
using System;

using UnityEngine;

public class ColorPickDialogMobile : GenericBaseDialog<ColorPickDialogMobile>
{
    public UIButtonMessage m_close;
    public UILabel m_title;
    public UIButtonMessage m_ok;
    public UILabel m_colorsLabel;
	public UILabel m_premiumColorsLabel;

    public static String get_prefab_path()
    {
        return "Dialogs/ColorPicker";
    }

    public override bool IsFullScreen
    {
        get { return true; }
    }

    public override void Start()
    {
        base.Start();

		setup_button(m_ok, "close", LanguageManager.get_key("settings_menu_color_choose"), "text");
		m_colorsLabel.text = LanguageManager.get_key ("color_pick_colors");
		m_premiumColorsLabel.text = LanguageManager.get_key ("color_pick_prem_colors");
        // Prefab path and preview scale come from the "HumanHg" base class parameters.
        var human = ObjectBase.class_baseclass_from_name("HumanHg");
        String prefab_path = human.get_param<String>("_prefab_path");
		Transform _unit_object = ResourcesManager.GetInstatinatedPrefab(prefab_path).transform;
		var r = _unit_object.gameObject.AddComponent<Rotator>() as Rotator;
		r.angle = new Vector3(0, 10, 0);

        float _preview_scale = human.get_param<float>("_preview_scale");
        _unit_object.gameObject.SetActive(true);
        _unit_object.localScale = new Vector3(_preview_scale, _preview_scale, _preview_scale);
        _unit_object.rotation = Quaternion.Euler(0, 125, 0);
        // Assigning the static hook replaces any handler set earlier. The chosen color is written
        // to the preview material's `_Color` property.
        ColorItem.OnColorChange = (Color c) =>
        {
            Material m = _unit_object.renderer.material;
            Debug.Log(c + "|" + c + "|" + m.name);
            m.SetColor("_Color", c);
            Debug.Log(m.color, m);
        };
        Config.gui_3d_manager.set_cam_center_at(284, -75);
        Config.gui_3d_manager.add_object_at(_unit_object, transform, 
                                      new Vector2(-284, 75), 
                                      UIAnchor.Side.Center);
        // The preview is not a child of the dialog, so it is destroyed explicitly when the dialog
        // closes.
        on_close += (BaseDialog u) =>
        {
            Destroy(_unit_object.gameObject);
        };

        m_title.text = LanguageManager.get_key("settings_menu_color_pick");

        GameObject container_item = ResourcesManager.GetPrefab("UIItems/ColorItem") as GameObject;
        GameObject greedy_item = ResourcesManager.GetPrefab("UIItems/GreedyColorItem") as GameObject;
        Vector3 pos = Vector3.zero;
        setup_button(m_close, "close");
        // Regular colors go three per row: `pos.x` runs 0, 1, 2 and then wraps to the next row.
        // Each offset is `pos * 0.25` plus (0.5, 0.2), so the fourth color at pos (0, 1) is
        // shifted by (0.5, 0.45).
        foreach (int c in SharedConfig.colors)
        {
            GameObject new_item = NGUITools.AddChild(gameObject, container_item);
            var item_script = new_item.GetComponent<ColorItem>();
            item_script.init(c);
            new_item.transform.position += pos * 0.25f - new Vector3(-5, -2, 0) * 0.1f;
            new_item.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                pos.x = pos.x + 1;
                if (pos.x > 2)
                {
                    pos.y = pos.y + 1;
                    pos.x = 0;
                }
        }
        pos = Vector3.zero;
            // The premium entries reuse the first three shared colors, so `SharedConfig.colors`
            // needs at least three entries. Because the wrap test is `pos.x > 0`, each entry
            // starts a new row, which stacks them in one column at offsets of `pos * 0.25` plus
            // (0.5, -0.7).
            foreach (int c in new int[]{SharedConfig.colors[0], SharedConfig.colors[1], SharedConfig.colors[2]})
            {
                GameObject new_item = NGUITools.AddChild(gameObject, greedy_item);
                var item_script = new_item.GetComponent<GreedyColorItem>();
                item_script.init(c);
                // The price shown is `Random.value` times 100, truncated to an int.
                item_script.price_label.text = ((int)(UnityEngine.Random.value * 100)).ToString();
                new_item.transform.position += pos * 0.25f - new Vector3(-5, 7, 0) * 0.1f;
                new_item.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                pos.x = pos.x + 1;
                if (pos.x > 0)
                {
                    pos.y = pos.y + 1;
                    pos.x = 0;
                }
            }
    }
}
