/*
 * Holds the anchor side, position, margin and scale that Gui3DManager stores for each placed
 * object.
 */
using UnityEngine;

public class Gui3DObjectProperties
{
    public Gui3DObjectProperties()
    {
    }

    public UIAnchor.Side side;

    public Vector3 pos;
    public Vector3 margin;
    public Vector3 scale;
}
