/*
 * Handles operations on groups of walls: checking adjacency, selecting a straight run of walls
 * around a clicked wall, and upgrading that run. select_row gathers the run, installs the
 * "walls_move" tool, and shows the mass-action buttons with the total cost. upgrade_selected_walls
 * later reads the walls back from that tool and queues a request. process_local_mass_upgrade_walls
 * then checks workers, object ids and money before upgrading each object. Both the cost sum and
 * the queued id list skip walls that cannot upgrade or that need a higher HQ level, so they cover
 * the same walls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WallFieldManager : Singleton<WallFieldManager> {
    public bool has_neighbouring_walls(WallBase wall)
    {
        // Only the four orthogonal neighbours count; diagonals are ignored.
        List<IntVector2> listNeighbourCoordinates = new List<IntVector2>()
        {
            new IntVector2(wall.x - 1, wall.y),
            new IntVector2(wall.x + 1, wall.y),
            new IntVector2(wall.x, wall.y - 1),
            new IntVector2(wall.x, wall.y + 1),
        };
        foreach(IntVector2 coords in listNeighbourCoordinates)
        {
            ObjectBase neighbourTower = Config.field.get_object_at(coords.x, coords.y, false);
            if (neighbourTower != null && neighbourTower.is_wall)
            {
                return true;
            }
        }
        return false;
    }
    
    public void select_row(WallBase wall)
    {
        List<WallBase> walls = new List<WallBase> ();

        // Searches along x first. Inserting at the front keeps the list in coordinate order while
        // the run grows in both directions.
        walls.Insert(0, wall);
        for (int i = wall.x + 1; i < Config.field.width; i++)
        {
            ObjectBase obj = Config.field.get_object_at(i, wall.y, false);
            if (obj && obj.is_wall)
                walls.Add(obj as WallBase);
            else
                break;

        }

        for (int i = wall.x - 1; i >= 0; i--)
        {
            ObjectBase obj = Config.field.get_object_at(i, wall.y, false);
            if (obj && obj.is_wall)
                walls.Insert(0, obj as WallBase);
            else
                break;
        }

        // The column along y is only searched when the row has no walls next to the clicked one.
        // For a wall at (5, 2) with walls at (4, 2) and (6, 2), the result is the row, and the
        // column is never checked.
        if (walls.Count == 1)
        {
            for (int i = wall.y + 1; i < Config.field.height; i++)
            {
                ObjectBase obj = Config.field.get_object_at(wall.x, i, false);
                if (obj && obj.is_wall)
                    walls.Add(obj as WallBase);

                else
                    break;

            }

            for (int i = wall.y - 1; i >= 0; i--)
            {
                ObjectBase obj = Config.field.get_object_at(wall.x, i, false);
                if (obj && obj.is_wall)
                    walls.Insert(0, obj as WallBase);
                else
                    break;
            }
        }

        if (walls.Count > 1)
        {
            walls.Sort(sort_by_cords);

            Config.field.set_tool("walls_move", null, new Hashtable() { { "walls", walls }, { "object", wall } });

            // The mass-move buttons are only added when the tool actually starts for this wall.
            if (wall.execute_tool())
            {
                ObjectMenu menu = wall.get_menu();
                menu.add_mass_move_buttons(calc_total_cost(walls));
            }
        }
        else
        {
            Debug.LogWarning("No row found!");
        }
    }

    private int calc_total_cost(List<WallBase> walls)
    {
        int total_cost = 0;
        for (int i = 0; i < walls.Count; i++)
        {
            if (walls[i].can_upgrade())
            {
                // Skipped walls add nothing, so the total covers only the walls that will really
                // upgrade.
                if (walls[i].get_produce_class().require_hg_level > Config.app_user.hq_level)
                    continue;
                Hashtable drop = Config.reward_manager.get_drop("create", walls[i].get_produce_class().costs);
                // The money entry of the drop is negated before adding, so a drop of -300 adds 300
                // to the total.
                total_cost += -(int)(drop["money"]);
            }
        }

        return total_cost;
    }
    
    /// <summary>
    /// Orders by x, then by y, both ascending.
    /// </summary>
    private int sort_by_cords(WallBase a, WallBase b)
    {
        int c;
        c = a.x.CompareTo(b.x);
        if (c == 0)
            return a.y.CompareTo(b.y);
        return c;
    }

    public void upgrade_selected_walls()
    {
        // Does nothing unless a wall run is currently selected through the move tool.
        if (Config.field.tool is WallsMoveTool)
        {
            List<WallBase> walls = (Config.field.tool as WallsMoveTool).walls;

            List<int> walls_ids = new List<int>();

            walls.ForEach((wall) =>
            {
                if (wall.can_upgrade() && wall.get_produce_class().require_hg_level <= Config.app_user.hq_level)
                {
                    walls_ids.Add(wall.id);
                }
            });

            Config.request_queue.add_queued_command("mass_upgrade_walls", new Hashtable { { "objects_ids", walls_ids.ToArray() } }, null);
        }
    }

    public Hashtable process_local_mass_upgrade_walls(Hashtable data, RequestData request)
    {
        // Premium accounts bypass the worker check. The dialog is given upgrade_selected_walls so
        // the same upgrade can be requeued from it.
        if (!Singleton<PremiumAccountManager>.Instance.premium_is_active && !Config.app_user.is_worker_awailable)
        {
            WorkerManager.NoWorkerDialog(upgrade_selected_walls);
            request.skip();
            return null;
        }

        int[] walls_ids = request.data["objects_ids"] as int[];
        List<WallBase> walls = new List<WallBase>();

        for (int i = 0; i < walls_ids.Length; i++)
        {
            // An unknown id aborts the whole batch, and unlike the other early exits, the request
            // is not skipped here.
            if (!Config.field._id_to_object.ContainsKey(walls_ids[i]) || Config.field._id_to_object[walls_ids[i]] == null)
            {
                RtsConsole.add_line("Warning ! Object with id " + walls_ids[i] + " not found");
                return null;
            }
            walls.Add(Config.field._id_to_object[walls_ids[i]] as WallBase);
        }

        int needed_resources = calc_total_cost(walls);
        // The shortfall is passed to the dialog. A cost of 500 against 320 money shows 180.
        if (needed_resources > RtsHash.get_user_money(data))
        {
            Hashtable dialog_hash = new Hashtable();
            dialog_hash.Add("money", needed_resources - RtsHash.get_user_money(data));
            dialog_hash.Add("request", request);

            NoMoneyDialog.show_dialog(dialog_hash);

            request.skip();
            return null;
        }

        // The selection tool is dropped before upgrading, because the walls are about to change.
        Config.field.reset_tool();
        // The callback runs process_local_upgrade on each object the processor hands it, sharing
        // the same data and request.
        TurboProcessor.with_objects(data, request, (obj) =>
        {
            return obj.process_local_upgrade(data, request);
        });

        if (!request.invalid)
        {
            return data;
        }
        return null;
    }
}
