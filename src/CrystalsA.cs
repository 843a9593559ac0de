/*
 * Nature object whose only change is a fixed (1, 1) substrate style.
 */
using UnityEngine;

public class CrystalsA : NatureObjectBase {
    protected override Vector2 substrate_style {
        get {
            return new Vector2(1, 1);
        }
    }
}
