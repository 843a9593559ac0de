/*
 * Shows the total size of alive units against the total unit capacity as text such as "12/40",
 * filling it in as soon as it is attached to its object.
 */
using UnityEngine;

public class CampObjectGUI : ObjectGuiElement {

    public UILabel text;
    public override void init(ObjectBase obj) {
        base.init(obj);
        refresh();
    }

    /// <summary>
    /// Refresh this instance.
    /// </summary>
    public override void refresh() {        
        text.text = UnitsCapacityManager.get_total_alive_units_size() + "/" + UnitsCapacityManager.get_total_units_capacity();
    }

    public override void close() {
        base.close();
        // Drops itself from the GUI manager's list of camp panels so that closed panels are not
        // kept in it.
        Config.gui_manager._camp_gui.Remove(this);
    }
}
