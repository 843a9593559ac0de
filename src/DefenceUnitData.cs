/*
 * Holds an ObjectBase with a string key and a do_remove flag that starts false.
 */
using UnityEngine;

public class DefenceUnitData
{
    public ObjectBase unit;
    public bool do_remove = false;
    public string key;

    public DefenceUnitData(ObjectBase unit, string key)
    {
        this.unit = unit;
        this.key = key;
    }
}
