/*
 * Turns this object into a scaled connector between two dialog items: it sits at the start item's
 * local position, its X scale is their distance and its Y scale keeps a 214 by 50 aspect.
 */
using UnityEngine;

public class PveLine : MonoBehaviour
{
    static public float DEFAULT_WIDTH  = 214;
    static public float DEFAULT_HEIGHT = 50;
    
    public void set_from_to(PveDialogItem start, PveDialogItem end)
    {
        Vector3 from_pos = start.transform.localPosition;
        Vector3 to_pos   = end.transform.localPosition;
        
        transform.localPosition = start.transform.localPosition;
        
        float width  = (from_pos - to_pos).magnitude;
        // For example, items 428 units apart give a scale of 428 by 100.
        float height = width / DEFAULT_WIDTH * DEFAULT_HEIGHT;
        transform.localScale = new Vector3(width, height, 1);
        
        // Only the pitch (x) of the look rotation along the end-to-start direction is applied, as
        // the Z angle.
        Vector3 r = Quaternion.LookRotation(from_pos - to_pos).eulerAngles;
        transform.localRotation = Quaternion.Euler(0, 0, r.x);
    }
}
