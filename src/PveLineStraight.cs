/*
 * Lays a sprite between two dialog items: it is placed at the start item and rotated like the
 * scaled line variant.
 */
using UnityEngine;

public class PveLineStraight : MonoBehaviour {
    
    public UISprite sprite;
    
    public void set_from_to(PveDialogItem start, PveDialogItem end)
    {
        Vector3 from_pos = start.transform.localPosition;
        Vector3 to_pos   = end.transform.localPosition;
        
        transform.localPosition = start.transform.localPosition;
        
        float width  = (from_pos - to_pos).magnitude;
        // Only the sprite's pixel width follows the distance, rounded to the nearest integer;
        // scale and height are left as they are.
        sprite.width = Mathf.RoundToInt(width);
        
        Vector3 r = Quaternion.LookRotation(from_pos - to_pos).eulerAngles;
        transform.localRotation = Quaternion.Euler(0, 0, r.x);
    }
}
