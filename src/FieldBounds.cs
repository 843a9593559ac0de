using UnityEngine;

// axuliary strucure to describe rect around some object
// usefull for checking visible objects on some surface or tiled objects: cells
public class FieldBounds
{
    public int x;
    public int y;
    public int width;
    public int height;

    public int x_max;
    public int y_max;

    // initialize with parameters
    public FieldBounds(int x, int y, int width, int height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;

        // x_max and y_max are computed once here, so later changes to x, y, width or height leave
        // them stale.
        x_max = x + width;
        y_max = y + height;
    }

    // is this bound contains some point in bounds including corners
    public bool contains(int x, int y, int w = 1, int h = 1)
    {
        return (x >= this.x && x + w <= x_max &&
                y >= this.y && y + h <= y_max);
    }

    public override string ToString()
    {
        return string.Format("x: {0}, y {1}, w: {2}, h: {3}", x, y, width, height);
    }
}
