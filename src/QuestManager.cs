/*
 * A static facade that routes quest lookups, goal events and locally emulated server requests to
 * one sub-manager per quest type. The static constructor builds the three sub-managers and the
 * event dispatcher, then calls reset. Reset empties each sub-manager, instantiates every
 * non-hidden quest from QuestsList, files it under its own Type, and then lets each sub-manager
 * sort its groups before the quest panel is reset. Lookups by id or group ask the sub-managers in
 * turn and stop at the first one that holds the key. The start_help family takes the first unmet
 * goal of a quest and opens the building, shop, lab or attack UI for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class QuestManager
{

	/// <summary>
	/// Implicit numbering makes Achievement 0, Quest 1 and DailyQuest 2; the values serve as keys
	/// of _sub_managers.
	/// </summary>
	public enum QuestType: int
	{
		Achievement = 0,
		Quest,
		DailyQuest
	}

	/// <summary>
	/// Holds exactly one entry per QuestType, so indexing by any enum value succeeds; reset relies
	/// on this when it files each quest under quest.Type.
	/// </summary>
	private static Dictionary<QuestType, QuestSubManagerBase> _sub_managers;

	/// <summary>
	/// add_event, add_object_event and analize_field publish QuestGoalEvent objects through this
	/// dispatcher.
	/// </summary>
	public static EventDispatcher events;

	static QuestManager()
	{
		QuestManager._sub_managers = new Dictionary<QuestManager.QuestType, QuestSubManagerBase>();
		QuestManager._sub_managers.Add(QuestManager.QuestType.Achievement, new AchievementsSubManager());
		QuestManager._sub_managers.Add(QuestManager.QuestType.Quest, new BranchQuestsSubManager());
		QuestManager._sub_managers.Add(QuestManager.QuestType.DailyQuest, new DailyQuestsSubManager());
		events = new EventDispatcher();
		// Runs at type initialization so the lists are filled before any static member is used;
		// Config.gui_manager.quest_panel must therefore already exist when QuestManager is first
		// touched.
		QuestManager.reset();
	}

	public static void reset()
	{
		// Clearing first means a second reset rebuilds the lists instead of appending duplicates.
		foreach (QuestSubManagerBase manager in QuestManager._sub_managers.Values)
		{
			manager.reset();
		}

		foreach (QuestBaseclass quest_data in QuestsList.quests_list)
		{
			QuestBase quest = quest_data.get_new_class_instance() as QuestBase;

			// Hidden quests are never registered, so id lookups return null for them and the
			// is_quest_* checks report false.
			if (!quest.base_class.hidden)
			{
				QuestManager._sub_managers[quest.Type].add_quest(quest);
			}
		}

		// Sorting runs once after every quest is added, so each group is ordered over its full
		// contents.
		foreach (QuestSubManagerBase manager in QuestManager._sub_managers.Values)
		{
			manager.sort_groups();
		}

		Config.gui_manager.quest_panel.reset();
	}

	/// <summary>
	/// Returns null when no sub-manager knows the id.
	/// </summary>
	public static QuestBase get_quest_by_id(int id)
	{
		foreach (QuestSubManagerBase manager in QuestManager._sub_managers.Values)
		{
			if (manager.contains_quest(id))
			{
				return manager.get_quest_by_id(id);
			}
		}

		return null;
	}

	public static bool is_quest_complited(int id)
	{
		QuestBase quest = QuestManager.get_quest_by_id(id);

		// An unknown id yields false instead of throwing; is_quest_finished and is_quest_started
		// behave the same way.
		return quest != null && quest.complited;
	}

	public static bool is_quest_finished(int id)
	{
		QuestBase quest = QuestManager.get_quest_by_id(id);

		return quest != null && quest.finished;
	}

	public static bool is_quest_started(int id)
	{
		QuestBase quest = QuestManager.get_quest_by_id(id);

		return quest != null && quest.started;
	}

	public static IEnumerable all_get_reward_achievements(bool completed)
	{
		// Only the Achievement sub-manager offers this query, hence the cast.
		AchievementsSubManager manager = QuestManager._sub_managers[QuestManager.QuestType.Achievement] as AchievementsSubManager;

		return manager.all_get_reward_achievements(completed);
	}

	/// <summary>
	/// Yields null, not an empty array, when no sub-manager has the group.
	/// </summary>
	public static QuestBase[] get_quests_by_group(string group)
	{
		foreach (QuestSubManagerBase manager in QuestManager._sub_managers.Values)
		{
			if (manager.contains_group(group))
			{
				return manager.get_quests_by_group(group);
			}
		}

		return null;
	}

	public static bool check_group_type(string group, QuestManager.QuestType type)
	{
		// Checks only the sub-manager of the given type, unlike get_quests_by_group, which
		// searches all of them.
		return QuestManager._sub_managers[type].contains_group(group);
	}

	public static int get_completed_quests_count(QuestManager.QuestType type)
	{
		return QuestManager._sub_managers[type].compelted_quests_count;
	}

	public static void add_object_event(string type, Baseclass bc, int count = 1, string inc_type = "add")
	{
		// Tag and level come from the Baseclass, so callers pass only the event type and the
		// amount.
		events.dispatchEvent(new QuestGoalEvent(type, bc.tag, count, bc.level, inc_type));
	}

	public static void add_event(string type, string target = "", int count = 1, int level = 0, string inc_type = "add")
	{
		events.dispatchEvent(new QuestGoalEvent(type, target, count, level, inc_type));
	}

	public static string[] get_quests_groups_names(QuestManager.QuestType type)
	{
		return QuestManager._sub_managers[type].get_quests_group_names();
	}

	/// <summary>
	/// Each entry is a Hashtable whose "id" is parsed from its string form, so both numeric and
	/// string ids work; entries with unregistered ids are logged and skipped.
	/// </summary>
	public static void load_quest_quests(ArrayList quests)
	{
		for (int i = 0; i < quests.Count; i++)
		{
			Hashtable quest_data = quests[i] as Hashtable;
			int id = int.Parse(quest_data["id"].ToString());
			QuestBase local_quest = QuestManager.get_quest_by_id(id);

			if (local_quest != null)
			{
				QuestManager._sub_managers[local_quest.Type].load_quest_data(quest_data);
			} else {
				Debug.LogWarning("Quest with id " + id + " not found!");
			}
		}

		// Quests start after a non-empty load or on the scene's first request, and never while the
		// tutorial runs; an empty list on a later request starts nothing.
		if (quests.Count > 0 || Config.scene.is_first_request)
		{
			if (!TutorialManager.tutorial_active)
			{
				QuestManager.try_start_quests();
			}
		}
	}

	/// <summary>
	/// Returns the first sub-manager that holds the group, or null.
	/// </summary>
	private static QuestSubManagerBase get_quest_manager_by_group(string quest_group)
	{
		foreach (QuestSubManagerBase manager in QuestManager._sub_managers.Values)
		{
			if (manager.contains_group(quest_group))
			{
				return manager;
			}
		}

		return null;
	}

	public static int max_daily_quests_number
	{
		get
		{
			DailyQuestsSubManager manager = QuestManager._sub_managers[QuestManager.QuestType.DailyQuest] as DailyQuestsSubManager;

			return manager.max_quests_number;
		}
	}

	public static void try_start_quests()
	{
		foreach (QuestSubManagerBase manager in QuestManager._sub_managers.Values)
		{
			manager.try_start_quests();
		}
	}

	/// <summary>
	/// Emits one "upgrade" event with count 1 for every object on the field, using that object's
	/// tag and level.
	/// </summary>
	private static void analize_field()
	{
		foreach (KeyValuePair<int, ObjectBase> pair in Config.field._id_to_object)
		{
			QuestManager.events.dispatchEvent(new QuestGoalEvent("upgrade", pair.Value.base_class.tag,
																	1, pair.Value.base_class.level, "add"));
		}
	}

	/// <summary>
	/// A non-player user always gets 0. Reading the property also reports achievement progress for
	/// finished quests, as implemented in QuestSubManagerBase.
	/// </summary>
	public static int get_can_reward_quests_count(QuestManager.QuestType type)
	{
		if (!Config.is_player_user())
		{
			return 0;
		}

		return QuestManager._sub_managers[type].can_get_reward_quests_count;
	}

	public static void refresh()
	{
		// Non-player users are skipped here, but refresh_quests_by_type has no such check.
		if (!Config.is_player_user())
		{
			return;
		}

		foreach (QuestSubManagerBase quest_manager in QuestManager._sub_managers.Values)
		{
				quest_manager.refresh();
		}
	}

	public static void refresh_quests_by_type(QuestManager.QuestType type)
	{
		QuestManager._sub_managers[type].refresh();
	}

	public static int get_quests_count(QuestManager.QuestType type)
	{
		return QuestManager._sub_managers[type].QuestsCount;
	}

	public static int get_last_daily_quest_end_time()
	{
		return (QuestManager._sub_managers[QuestManager.QuestType.DailyQuest] as DailyQuestsSubManager).last_quest_end_time;
	}

	public static QuestBase active_daily_quest
	{
		get
		{
			return (QuestManager._sub_managers[QuestManager.QuestType.DailyQuest] as DailyQuestsSubManager).active_quest;
		}
	}

	public static bool is_daily_quests_active
	{
		get
		{
			return (QuestManager._sub_managers[QuestManager.QuestType.DailyQuest] as DailyQuestsSubManager).is_daily_quests_active;
		}
	}

	/// <summary>
	/// goal_index is incremented before use, so counters are 1-based. For counters 5/5 and then
	/// 2/3, goal 2 gets help.
	/// </summary>
	public static void start_help(QuestBase quest)
	{
		int goal_index = 0;

		foreach (QuestGoal goal in quest.goals)
		{
			goal_index++;

			// Only the first goal whose counter is still below its completion value is handled.
			if (quest.get_goal_counter_value(goal_index) < quest.get_goal_counter_completion_value(goal_index))
			{
				switch (goal.type)
				{
					case "upgrade":
					case "build":
						upgrade_building_help(goal);
						break;
					case "hero":
					case "inventory":
					case "produce":
						produce_help(goal);
						break;
					case "research":
						research_help(goal);
						break;
					case "pve":
					case "win":
						pve_help(goal);
						break;
					// Opens the gold shop with focus 0.
					case "buy_gold":
						{
							Hashtable data = new Hashtable();
							data.Add("focus", 0);

							GoldsShopDialog.show_dialog(data);
							break;
						}
					// Opens the relic shop on the scrolls department, focused on the goal target's
					// class.
					case "buy_relic":
						{
							Hashtable data = new Hashtable();
							data.Add("content", ObjectsList.get_department("common", "scrolls"));
							data.Add("focus", ObjectBase.class_baseclass_from_name(goal.target));

							RelicsShopDialog.show_dialog(data);
							break;
						}
				}

				// Leaves the loop after the first unmet goal, even when its type matches no case.
				break;
			}
		}
	}

	public static DailyQuestChain get_daily_quest_chain(string quest_group)
	{
		return (QuestManager._sub_managers[QuestManager.QuestType.DailyQuest] as DailyQuestsSubManager).get_quests_chain(quest_group);
	}

	/// <summary>
	/// With fewer buildings of the target tag than goal.count, the player is sent to the shop.
	/// Otherwise a building exactly one level below goal.level wins. Among lower ones the highest
	/// is preferred, with an upgrading one winning a tie. For goal.level 5 and levels 5, 2, 3, the
	/// candidate moves 5 → 2 → 3.
	/// </summary>
	private static void upgrade_building_help(QuestGoal goal)
	{
		List<ObjectBase> buildings = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, goal.target);

		if (buildings == null || buildings.Count < goal.count)
		{
			QuestManager.build_help(goal);
			return;
		}

		BuildingBase building = buildings[0] as BuildingBase;

		foreach (ObjectBase local_object in buildings)
		{
			BuildingBase local_object2 = local_object as BuildingBase;

			if (local_object2.base_class.level < goal.level - 1)
			{
				if (building.base_class.level >= goal.level ||
					local_object2.base_class.level > building.base_class.level)
				{
					building = local_object2;
				} else if (local_object2.base_class.level == building.base_class.level &&
							local_object2.is_upgrading)
				{
					building = local_object2;
				}
			} else if (local_object2.base_class.level == goal.level - 1) {
				building = local_object2;
			}
		}


		// A building with a positive id that is not busy gets its info window. Any other building
		// is centered by the camera and clicked instead.
		if (building.id > 0 && !building.is_busy)
		{
			building.show_info_window(true);
		} else {
			Config.gui_manager.close_all_dialogs();

			Vector3 position = building.object_transform.position;

			// The camera target height is pinned to 0.5 whatever the building's own y.
			position.y = 0.5f;

			Config.field_camera.animate_move_as_sequence(position, 1);

			Config.field.tool.process_click(building.x, building.y);

			// Reached only for a non-positive id or a busy building, so a lab or factory that is
			// not upgrading gets a hint instead.
			if ((building is UpgradesLaboratoryBase && !building.is_upgrading) ||
				(building is UnitsFactoryBase && !building.is_upgrading))
			{
				Config.gui_manager.spawn_notice_text(LanguageManager.get_key("quest_factory_busy_hint_text"), Color.white);
			}
		}
	}

	/// <summary>
	/// Opens the building shop on the department named by the class's "_shop_department" param; the
	/// same value forms the "shop_dialog_" title key.
	/// </summary>
	private static void build_help(QuestGoal goal)
	{
		Baseclass baseclass = ObjectsList.get_shoppable_baseclass_by_tag(goal.target, Config.app_user.race);

		Hashtable data = new Hashtable();
		data.Add("content", ObjectsList.get_department(Config.app_user.race, baseclass.get_param<string>("_shop_department")));
		data.Add("focus", baseclass);
		data.Add("title", LanguageManager.get_key("shop_dialog_" + baseclass.get_param<string>("_shop_department")));

		BuildingShopDialog.show_dialog(data);
	}

	/// <summary>
	/// Producers are tried in this order: an altar for hero goals, a lab when the unit's current
	/// level is below the goal level, then barracks, then factory. If none is found, a hero goal
	/// falls back to the altar shop.
	/// </summary>
	private static void produce_help(QuestGoal goal)
	{
		BuildingBase producer = null;

		string shop_idx = string.Empty;

		if (goal.type == "hero")
		{
			shop_idx = "altar";

			List<ObjectBase> altars = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "altar");

			if (altars != null && altars.Count > 0)
			{
				producer = altars[0] as BuildingBase;
			}
		}

		if (producer == null)
		{
			string unit_tag = goal.target;
			int unit_level = (int) goal.level;
			Baseclass unit_class = ObjectsList.get_baseclass_by_tag(unit_tag, Config.app_user.race);
			int from_level = UpgradesManager.get_unit_level(unit_class, 0);

			if (from_level < unit_level)
			{
				List<ObjectBase> labs = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "lab");

				// Only a missing lab cache shows the error and stops; an empty list falls through
				// to the barracks and factory search.
				if (labs == null)
				{
					Config.gui_manager.spawn_float_text(string.Format(LanguageManager.get_key("produce_mission_error"),
																		unit_class.name, unit_level),
														Vector3.zero, Color.red);

					return;
				}

				if (labs != null && labs.Count > 0)
				{
					producer = labs[0] as BuildingBase;
				}
			}
		}

		if (producer == null)
		{
			producer = QuestManager.get_quest_unit_producer_by_tag("barraks", goal.target);
		}

		if (producer == null)
		{
			producer = QuestManager.get_quest_unit_producer_by_tag("factory", goal.target);
		}

		// A found producer that is not upgrading opens its window on the goal target; an upgrading
		// one is only centered and clicked.
		if (producer)
		{
			if (!producer.is_upgrading)
			{
				producer.show_window(goal.target);
			} else {
				Config.gui_manager.close_all_dialogs();

				Vector3 position = producer.object_transform.position;

				position.y = 0.5f;

				Config.field_camera.animate_move(position, 1);

				Config.field.tool.process_click(producer.x, producer.y);
			}
		} else if (!string.IsNullOrEmpty(shop_idx)) {
			Baseclass baseclass = ObjectsList.get_shoppable_baseclass_by_tag(shop_idx, Config.app_user.race);

			Hashtable data = new Hashtable();
			data.Add("content", ObjectsList.get_department(Config.app_user.race, baseclass.get_param<string>("_shop_department")));
			data.Add("focus", baseclass);
			data.Add("title", LanguageManager.get_key("shop_dialog_" + baseclass.get_param<string>("_shop_department")));

			BuildingShopDialog.show_dialog(data);
		}
	}

	/// <summary>
	/// Returns the first factory under the tag whose produce classes include the unit, while
	/// tracking the highest-level factory seen. If none matches directly, that highest factory's
	/// produce chain is followed to its end, and the factory is returned when the last class can
	/// produce the unit.
	/// </summary>
	private static UnitsFactoryBase get_quest_unit_producer_by_tag(string producer_tag, string unit_quest_tag)
	{
		List<ObjectBase> barracks = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, producer_tag);

		if (barracks != null)
		{
			ObjectBase choosen_barraks = null;

			foreach (ObjectBase local_object in barracks)
			{
				UnitsFactoryBase unit_factory = local_object as UnitsFactoryBase;

				if (unit_factory == null)
				{
					continue;
				}

				if (!choosen_barraks || choosen_barraks.level < unit_factory.level)
				{
					choosen_barraks = unit_factory;
				}

				foreach (Baseclass baseclass in unit_factory.get_produce_classes())
				{
					if (unit_quest_tag == baseclass.tag)
					{
						return unit_factory;
					}
				}
			}

			if (choosen_barraks != null)
			{
				Baseclass baseclass = choosen_barraks.base_class;

				// Follows produce names until one is empty; a chain A → B → C with an empty
				// produce on C stops at C.
				while (!string.IsNullOrEmpty(baseclass.produce))
				{
					baseclass = ObjectBase.class_baseclass_from_name(baseclass.produce);
				}

				if (baseclass != null)
				{
					foreach (Baseclass unit_baseclass in UnitsFactoryBase.get_produce_classes_by_baseclass(baseclass))
					{
						if (unit_quest_tag == unit_baseclass.tag)
						{
							return choosen_barraks as UnitsFactoryBase;
						}
					}
				}
			}
		}

		return null;
	}

	private static void pve_help(QuestGoal goal)
	{
		// A "pve" target is parsed as the mission id; "win" goals pass 0.
		int mission_id = (goal.type == "pve") ? int.Parse(goal.target) : 0;

		Config.gui_manager.bottom_right_panel.on_attack(mission_id);
	}

	private static void research_help(QuestGoal goal)
	{
		// Does nothing when there is no lab; otherwise only the first cached lab is used.
		List<ObjectBase> labs = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "lab");

		if (labs != null && labs.Count > 0)
		{
			BuildingBase lab = labs[0] as BuildingBase;

			if (!lab.is_upgrading)
			{
				lab.show_window(null);
			} else {
				Config.gui_manager.close_all_dialogs();

				var position = lab.object_transform.position;

				position.y = 0.5f;

				Config.field_camera.animate_move(position, 1);

				Config.field.tool.process_click(lab.x, lab.y);
			}
		}
	}

	// Server communication emulation
	protected static Hashtable with_quest(Hashtable json, RequestData RequestData, TurboQuestDelegate func)
	{
		// The unboxing cast requires a boxed int under "quest_id"; a long or string there throws
		// InvalidCastException. An id no sub-manager holds skips the request and returns null.
		int quest_id = (int) RequestData.data["quest_id"];

		foreach (QuestSubManagerBase manager in QuestManager._sub_managers.Values)
		{
			if (manager.contains_quest(quest_id))
			{
				return manager.with_quest(json, RequestData, func);
			}
		}

		RequestData.skip();

		return null;
	}

	public static Hashtable process_local_quest_accept(Hashtable json, RequestData RequestData)
	{
		// Each of these wrappers differs only in which QuestBase handler the delegate calls.
		return with_quest(json, RequestData, delegate(QuestBase quest)
		{
			return quest.process_local_quest_accept(json, RequestData);
		});
	}

	public static Hashtable process_local_inc_quest(Hashtable json, RequestData RequestData)
	{
		return with_quest(json, RequestData, delegate(QuestBase quest)
		{
			return quest.process_local_inc_quest(json, RequestData);
		});
	}

	public static Hashtable process_local_reset_quest(Hashtable json, RequestData RequestData)
	{
		return with_quest(json, RequestData, delegate(QuestBase quest) {
			return quest.process_local_reset_quest(json, RequestData);
		});
	}

	public static Hashtable process_local_quest_complete(Hashtable json, RequestData RequestData)
	{
		// Complete and skip call virtual sub-manager methods instead of with_quest, so a
		// sub-manager can override them.
		int quest_id = (int)RequestData.data["quest_id"];

		foreach (QuestSubManagerBase manager in QuestManager._sub_managers.Values)
		{
			if (manager.contains_quest(quest_id))
			{
				return manager.process_local_quest_complete(json, RequestData);
			}
		}

		RequestData.skip();

		return null;
	}

	public static Hashtable process_local_quest_skip(Hashtable json, RequestData RequestData)
	{
		int quest_id = (int)RequestData.data["quest_id"];

		foreach (QuestSubManagerBase manager in QuestManager._sub_managers.Values)
		{
			if (manager.contains_quest(quest_id))
			{
				return manager.process_local_quest_skip(json, RequestData);
			}
		}

		RequestData.skip();

		return null;
	}

	public static Hashtable process_local_quest_reward(Hashtable json, RequestData RequestData)
	{
		return with_quest(json, RequestData, delegate(QuestBase quest) {
			return quest.process_local_quest_reward(json, RequestData);
		});
	}

	public static Hashtable process_local_claim_quest_chain_reward(Hashtable json, RequestData request_data)
	{
		string quest_group = request_data.data["quest_group"] as string;

		// Routing is by group, not id; the base sub-manager skips the request and returns null.
		QuestSubManagerBase quest_manager = QuestManager.get_quest_manager_by_group(quest_group);

		if (quest_manager == null)
		{
			request_data.skip();

			return null;
		}

		return quest_manager.process_local_claim_quest_chain_reward(json, request_data);
	}

	public static Hashtable process_local_replace_quest(Hashtable json, RequestData request_data)
	{
		// Quest replacement exists only for daily quests, so the request always goes to that
		// sub-manager.
		return (QuestManager._sub_managers[QuestManager.QuestType.DailyQuest] as DailyQuestsSubManager)
				.process_local_replace_quest(json, request_data);
	}
}
