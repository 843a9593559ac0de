/*
 * Wall building with no padding, smoke, shadow or drops, a box collider sized to its footprint and
 * a destruction counter. After an upgrade finishes, select_next_wall clicks a neighbouring wall so
 * upgrading can continue along the row. show_info_window skips the upgrade dialog for levels
 * already confirmed once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallBase : BuildingBase {
	public override float bounds_padding {
		get {
			return 0;
		}
	}
	
	protected override void spawn_smoke() {
		// do no spawn smoke
	}
	
	public override void add_collider() {
		BoxCollider collider = gameObject.AddComponent<BoxCollider>();
		// A 1 by 2 wall gets a collider one cell tall, one cell wide and two cells deep, lifted
		// half a cell so its bottom sits at the object's origin.
		collider.size = new Vector3(Config.CELL_SIZE * base_class.width, Config.CELL_SIZE, Config.CELL_SIZE * base_class.height);
		collider.center = new Vector3(0, Config.CELL_SIZE * 0.5f, 0);
	}

    public override bool is_wall
    {
        get
        {
            return true;
        }
    }

    public override int grid_store_flag
    {
        get
        {
            return GRID_STORE_WALL | GRID_STORE_BUILD_WALL;
        }
    }
	
	public override void die(ObjectBase killer) {
		base.die(killer);
		GlobalEventManager.wall_destroyed(this);
		DestructionManager.walls++;
	}
	
	/// <summary>
	/// Every wall gets a minimap entry, but only the ghost placeholder loads its own prefab here.
	/// </summary>
	public override void load_prefab() {
		add_minimap();

		if (id == WallBase.GHOST_ID) {
			base.load_prefab();
		}
	}

	public override void on_prefab_loaded() {
        Transform mesh = _prefab.Find("small_center");

        mesh.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Indices into m_wallCrossMask, where index k holds offset (k / 3 - 1, k % 3 - 1) as (x, y).
	/// Indices 1, 5, 3 and 7 are the side neighbours, 4 is the wall's own cell, and 0, 2, 8 and 6
	/// are corners.
	/// </summary>
	static int[] m_wallCrossOrder = { 1, 5, 3, 7, 4, 0, 2, 8, 6 };
	/// <summary>
	/// Static, so a level confirmed once applies to every wall while the class stays loaded.
	/// </summary>
	static List<int> _upgraded_levels = new List<int>();
	/* This is the order by which other walls will be selected if you upgrade that wall. */
	
	public override void attack_destroy() {
		destroy ();
		SendMessage("on_destroy", SendMessageOptions.DontRequireReceiver);
	}

	public override void play_destroy_effect() {
		Config.field_camera.shake(0.8f, 0.01f, 5f);
		AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/DerbisSmall", 4f);
		effect.cachedTransform.position = object_transform.position;
	}
	
	public override void add_shadow() {
		// do not show wall shadows
	}
	
	public override int object_mask(int caster_player) {
		if (player != caster_player)
			return 16;
		else
			return 4;
	}
	
	/// <summary>
	/// Built once at class load by an immediately invoked delegate: nine offsets, with x from -1 to
	/// 1 in the outer loop.
	/// </summary>
	static int[][] m_wallCrossMask = new Func<int[][]>(delegate ()
	{
		List<int[]> m_cross = new List<int[]> ();
		for (int i = -1; i < 2; i++) {
			for (int j = -1; j < 2; j++) {
				m_cross.Add (new int[2] { i, j });
			}
		}
		return m_cross.ToArray ();
	})();

	/// <summary>
	/// lower_wall ends as the lowest-level wall found, with the first winning ties. higher_wall is
	/// a wall at this wall's level, replaced when a later one has greater x or greater y. The scan
	/// stops at the CrossDirectionHere entry once either is set. The click goes to higher_wall,
	/// else lower_wall, else this wall.
	/// </summary>
	private void select_next_wall() {
		WallBase lower_wall = null;
		WallBase higher_wall = null;
		foreach (int i in m_wallCrossOrder) {
			if (i == (int)CrossDirection.CrossDirectionHere && (lower_wall != null || higher_wall != null))
				break;
			int check_y = m_wallCrossMask [i][1];
			int check_x = m_wallCrossMask[i][0];
			WallBase check = Config.field.get_object_at(x + check_x, y + check_y, false) as WallBase;
			if (check != null) {
				if (lower_wall == null || lower_wall.base_class.level > check.base_class.level) {
					lower_wall = check;
				}
				if (check.base_class.level == base_class.level) {
					if (higher_wall == null || higher_wall.x < check.x || higher_wall.y < check.y) {
						higher_wall = check;
					}
				}
			}
		}
		Config.field.tool.process_click ((higher_wall ?? lower_wall ?? this).x, (higher_wall ?? lower_wall ?? this).y);
	}

	protected override void try_drop() {
		return;
	}

	/// <summary>
	/// The first upgrade request for a level opens the base window and records the level. Later
	/// requests start the upgrade at once, showing the no-worker dialog first when premium is off
	/// and no worker is free.
	/// </summary>
	public override void show_info_window(bool is_upgrade) {
		if (is_upgrade) {
            if (_upgraded_levels.Contains(base_class.level)) {
                if (!Singleton<PremiumAccountManager>.Instance.premium_is_active && !Config.app_user.is_worker_awailable) {
                    WorkerManager.NoWorkerDialog(start_upgrade);
                    return;
                }

				start_upgrade ();
				return;
			}
			_upgraded_levels.Add(base_class.level);
		}
		base.show_info_window(is_upgrade);
	}
	
	/// <summary>
	/// When the queued upgrade completes, on_upgare_finish selects the next wall.
	/// </summary>
	public override void start_upgrade() {
		Config.request_queue.add_queued_command("upgrade", new Hashtable {
			{ "object_id", id }
		}, on_upgare_finish);
	}

	void on_upgare_finish() {
		select_next_wall ();
	}

	public override bool execute_tool() {
		bool res = base.execute_tool();
        if (res == true)
        {
			if (Config.field.tool is WallsMoveTool) {
				_current_menu.clear();
			} else {
                if (Singleton<WallFieldManager>.Instance.has_neighbouring_walls(this))
                {
					_current_menu.add_highlight_row_walls();
				}
			}
		}
		return res;
	}

	/// <summary>
	/// The wall is removed from the wall manager before moving and added back afterwards, so its
	/// entry follows the new cell.
	/// </summary>
	public void set_temp_position(IntVector2 position) {
		Config.wall_manager.remove_wall(this);
		set_position(position.x, position.y);
		Config.wall_manager.add_wall(this, true);
	}
}
