/*
 * Wandering drone unit that flies between random target points on the field. on_init places it at
 * a random spot and picks a first target. Each movement step turns it smoothly toward _end_point
 * and moves it forward at its speed, and within 5 units of the target a new action is chosen. A
 * headquarters lookup and an object-targeting action both pick from the field's id-to-object map.
 * The drone refuses both the regular and the view tool.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class DronBase : UnitBase
{
    private enum DRON_ACTION
    {
        OBJECT,
        POINT
    }

    /// <summary>
    /// Headquarters cached lazily by the Headquarter property.
    /// </summary>
    private ObjectBase headquarter;
    /// <summary>
    /// Current movement target; process_move picks a new one when the drone comes close.
    /// </summary>
    protected Vector3 _end_point;
    public override void on_init()
    {
        base.on_init();
        // Random.Range with int arguments excludes the upper bound, so the first value is in
        // -30..39 and the second in -25..24.
        set_position(Random.Range(-30, 40), Random.Range(-25, 25));
        DoAction();
    }

    protected override void process_move()
    {
        Vector3 dir;

        Vector3 delta_2 = _end_point - object_transform.position;
        // The squared distance avoids a square root: 5 * 5 = 25 means a new action is chosen
        // within 5 units of the target.
        if (delta_2.sqrMagnitude < 5 * 5)
        {
            DoAction();
            return;
        }

        dir = (_end_point - transform.position).normalized;

        // Slerp by fixedDeltaTime * rotation_speed turns the drone only part of the way each step;
        // for example, 0.02 * 5 covers 0.1 of the remaining angle.
        transform.rotation = Quaternion.Slerp(
            object_transform.rotation,
            Quaternion.LookRotation(dir),
            Time.fixedDeltaTime * attributes.rotation_speed);

        // Movement always follows the drone's own forward axis, so the path curves while the
        // rotation catches up.
        transform.Translate(Vector3.forward * attributes.speed.value * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Scans the field map for the first object whose type strictly derives from HeadquarterBase
    /// and caches it. The scan repeats on every call while none is found.
    /// </summary>
    private ObjectBase Headquarter
    {
        get
        {
            if (headquarter == null)
            {
                foreach (var key_value_pair in Config.field._id_to_object)
                {
                    if (key_value_pair.Value.GetType().IsSubclassOf(typeof(HeadquarterBase)))
                    {
                        headquarter = key_value_pair.Value;
                        break;
                    }
                }
                    
            }
            return headquarter;
        }
    }

    
    protected void ActionObject()
    {
        // Picks a random index below the map's count, then walks the enumeration to that position;
        // that object's position becomes the target.
        int obj_radid = Random.Range(0, Config.field._id_to_object.Count);
        int i = 0;
        ObjectBase obj = null;
        foreach (var key_value_pair in Config.field._id_to_object)
        {
            if (i++ == obj_radid)
            {
                obj = key_value_pair.Value;
                break; }
        }
        _end_point = obj.transform.position;
    }

    public void ActionPoint()
    {
        // The target is a random point inside the grid bounds on x and z, kept at the drone's
        // current height.
        Vector3 bl = Config.field.grid_bounds.min;
        Vector3 tr = Config.field.grid_bounds.max;
        _end_point = new Vector3(Random.Range(bl.x, tr.x), transform.position.y, Random.Range(bl.z, tr.z));
    }
    
    public void DoAction()
    {
        // Chooses uniformly among the DRON_ACTION values; the switch sends both values to
        // ActionPoint.
        System.Array actions = System.Enum.GetValues(typeof(DRON_ACTION));
        DRON_ACTION action = (DRON_ACTION) actions.GetValue(Random.Range(0, actions.Length));
        switch (action)
        {
            case DRON_ACTION.OBJECT:
                ActionPoint();
                break;
            case DRON_ACTION.POINT:
                ActionPoint();
                break;
        }
    }

    public override void on_prefab_loaded()
    {
    }

        public override bool execute_tool()
    {
        return false;
    }

    public override bool execute_view_tool()
    {
        return false;
    }
}
