/*
 * Splits a w by h grid into connected zones so that two world points can be tested for
 * reachability. A cell holds 0 when unassigned, -1 when locked, and a zone number from 1 upward
 * otherwise. Callers clear the grid, lock blocked cells, then run analize_zones, which flood-fills
 * each open area through all eight neighbours. Each destroyed wall merges the zones around it.
 */
using System;
using UnityEngine;

public class GridZoneManager
{
    // Fields
    private int[] _zones;
    private int _w;
    private int _h;

    public GridZoneManager(int w, int h)
    {
        _zones = new int[w * h];
        _w = w;
        _h = h;
        this.clear();
        GlobalEventManager.on_wall_destoyed += new OnWallDestory(this.on_wall_destoyed);
    }

    // Methods
    public void clear()
    {
        for (int i = 0; i < _zones.Length; i++)
            _zones[i] = 0;
    }

    /// <summary>
    /// World x and z are divided by CELL_SIZE and truncated to cell indices. For example, with a
    /// CELL_SIZE of 5, x = 12.7 falls in cell 2.
    /// </summary>
    public bool is_same_zone(Vector3 start, Vector3 end)
    {
        float start_x = start.x / Config.CELL_SIZE;
        float start_z = start.z / Config.CELL_SIZE;
        float end_x = end.x / Config.CELL_SIZE;
        float end_z = end.z / Config.CELL_SIZE;
        int start_zone = this.get_cell_value((int)start_x, (int)start_z);
        int end_zone = this.get_cell_value((int)end_x, (int)end_z);
        return start_zone == end_zone;
    }

    public void lock_cell(Vector3 cell)
    {
        float x = cell.x / Config.CELL_SIZE;
        float z = cell.z / Config.CELL_SIZE;
        this.set_cell_value((int)x, (int)z, -1);
    }

    public void analize_zones()
    {
        int zone_index = 1;
        for (int i = 0; i < _w; i++)
        {
            for (int j = 0; j < _h; j++)
            {
                if (this.get_cell_value(i, j) == 0)
                {
                    // The fill marks the whole connected area, so its other cells are no longer 0
                    // and get no new number.
                    this.recursive_fill(i, j, zone_index);
                    zone_index++;
                }
            }
        }
    }

    public void visualise_field()
    {
        for (int i = 0; i < _w; i++)
        {
            for (int j = 0; j < _h; j++)
            {
                int val = this.get_cell_value(i, j);

				Vector3 pos = new Vector3((float)i * Config.CELL_SIZE + 2.5f, 0.0f, (float)j * Config.CELL_SIZE + 2.5f);
				Vector3 end = pos + Vector3.up * 10.0f;
				// Locked cells draw red, zones get a colour from their number, and unassigned
				// cells are not drawn.
				if (val == -1)
                {
					UnityEngine.Debug.DrawLine(pos, end, Color.red, 10.0f);
                }
				else if (val > 0)
                {
					UnityEngine.Debug.DrawLine(pos, end, ColorExtensions.FromIntColor(val * 100000), 10.0f);
                }
            }
        }
    }

    protected void on_wall_destoyed(ObjectBase wall)
    {
        // Unity's object check treats a destroyed wall as null, so such walls are skipped.
        if (!((UnityEngine.Object)wall))
            return;
        Vector3 position = wall.object_transform.position;
        int x = (int)(position.x / Config.CELL_SIZE);
        position = wall.object_transform.position;
        int z = (int)(position.z / Config.CELL_SIZE);
        // Takes the lowest zone among the surrounding open cells and refills from the wall's cell
        // with it, which merges all zones touching the wall. For example, zones 2 and 5 both
        // become 2. If every neighbour is locked, the cell stays -1.
        int min_zone = int.MaxValue;
        for (int i = Mathf.Clamp(x - 1, 0, _w - 1); i <= Mathf.Clamp(x + 1, 0, _w - 1); i++)
        {
            for (int j = Mathf.Clamp(z - 1, 0, _h - 1); j <= Mathf.Clamp(z + 1, 0, _h - 1); j++)
            {
                int val = this.get_cell_value(i, j);
                if (x != i || z != j)
                {
                    if (val != -1)
                        min_zone = Mathf.Min(min_zone, val);
                }
            }
        }
        if (min_zone != int.MaxValue)
            this.recursive_fill(x, z, min_zone);
    }

    private int get_cell_value(int x, int y)
    {
        // Cells are stored by column at index x * _h + y. In a 4 by 3 grid, cell (2,1) is index 7.
        return _zones[(x * _h + y)];
    }

    private void set_cell_value(int x, int y, int value)
    {
        _zones[x * _h + y] = value;
    }

    /// <summary>
    /// Recurses into each neighbour, diagonals included, that is neither locked nor already in this
    /// zone, so the recursion ends once the area is filled.
    /// </summary>
    private void recursive_fill(int x, int y, int zone_index)
    {
        this.set_cell_value(x, y, zone_index);
        for (int a = Mathf.Clamp(x - 1, 0, _w - 1); a <= Mathf.Clamp(x + 1, 0, _w - 1); a++)
        {
            for (int b = Mathf.Clamp(y - 1, 0, _h - 1); b <= Mathf.Clamp(y + 1, 0, _h - 1); b++)
            {
                int val = this.get_cell_value(a, b);
                if (x != a || y != b)
                {
                    if (val != -1)
                    {
                        if (val != zone_index)
                            this.recursive_fill(a, b, zone_index);
                    }
                }
            }
        }
    }
}
