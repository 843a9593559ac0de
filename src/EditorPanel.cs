/*
 * Editor toolbar whose buttons open the shop dialog, unit selection, load, save, a test-map alert
 * and a race toggle. Choosing a unit in the selection dialog calls back on_select, which closes
 * all dialogs and puts that unit on the field's deploy tool.
 */
using System.Collections;
using UnityEngine;

public class EditorPanel : BaseGuiElement
{
    public UIButtonMessage buildings;
    public UIButtonMessage units;
    public UIButtonMessage attack;
    public UIButtonMessage save;
    public UIButtonMessage load;
    public UIButtonMessage swtich_race;

    public override void Start()
    {
        setup_button(buildings, "on_shop");
        setup_button(units, "on_units");
        setup_button(attack, "on_test");
        setup_button(load, "on_load");
        setup_button(save, "on_save");
        // The race button also carries the current race as its text, so it is set up again after
        // each toggle.
        setup_button(swtich_race, "on_swtich_race", Config.app_user.race, "text");
    }

    private void on_swtich_race()
    {
        // Switches between "human" and "gallar"; any value other than "human" becomes "human".
        Config.app_user.race = (Config.app_user.race == "human") ? "gallar" : "human";
        setup_button(swtich_race, "on_swtich_race", Config.app_user.race, "text");
    }

    private void on_shop()
    {
        GenericBaseDialog<ShopDialog>.show_dialog();
    }

    private void on_load()
    {
        EditorManager.Instance.start_load();
    }

    private void on_save()
    {
        EditorManager.Instance.start_save();
    }
    
    private void on_units()
    {
        var parms = new Hashtable();
        parms.Add("title", "Units");
        parms.Add("description", "Select unit to deploy");
        // The dialog receives this panel and on_select as its callback. The cell prefab is loaded
        // by path.
        parms.Add("on_select", new BaseclassCallbackDelegate(on_select));
        parms.Add("prefab", ResourcesManager.GetPrefab("UIItems/UpgradeUnitCell"));
        parms.Add("object", this);
        GenericBaseDialog<UnitSelectDialog>.show_dialog(parms);
    }

    private void on_select(Baseclass bc)
    {
        Config.gui_manager.close_all_dialogs();
        Config.field.set_tool("deploy_tool", bc);
    }
    
    private void on_test()
    {
        var parms = new Hashtable();
        parms.Add("title", "Test map");
        parms.Add("text", "Comming soon");
        GenericBaseDialog<AlertDialog>.show_dialog(parms);
    }
}
