/*
 * On upgrade, stores the new class's capacity in the data table under the key "output".
 */
using System.Collections;

public class HumanGaussTurretBuildsite : BuildingBase
{
    protected override void update_on_upgrade(Hashtable data, Baseclass new_class)
    {
        data[(object) "output"] = (object) new_class.capacity;
    }
}
