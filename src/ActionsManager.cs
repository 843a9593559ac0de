/*
 * Builds one action manager per configured action from saved data, then acts as the hub that
 * forwards lifecycle events, a repeating tick and request handling to them. load_data must run
 * first, since it fills the id-keyed map that every other method reads. Action names are resolved
 * to ids through SharedConfig.actions. Time queries count only managers that are both active and
 * visible, and request routing either honours a forced action id or picks the highest-priority
 * manager that accepts.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

public class ActionsManager : Singleton<ActionsManager> 
{
	/// <summary>
	/// Keyed by action id and filled only by load_data, where a repeated id replaces the earlier
	/// manager.
	/// </summary>
	private Dictionary<int,ActionManagerBase> managers = new Dictionary<int, ActionManagerBase>();

	public void load_data(Hashtable data)
	{
		if (data == null)
			return;

		foreach (DictionaryEntry pair in data)
		{
			Hashtable info = pair.Value as Hashtable;

			// The id is parsed from its string form, then matched against the integer id in the
			// shared config.
			int action_id = int.Parse(info["id"].ToString());
			Hashtable config = action_config_by_id(action_id);
		
			if (config != null && config.ContainsKey("class_manager"))
			{
				// The config names the concrete manager class, which is created by type name and
				// must derive from ActionManagerBase.
				Type manager_type = Type.GetType(config["class_manager"].ToString());
				ActionManagerBase manager = Activator.CreateInstance(manager_type) as ActionManagerBase;

				managers[action_id] = manager;
				manager.init(info, config);
			}
			else
			{
				// Entries without a config or a class_manager key are skipped with a warning
				// instead of stopping the load.
				UnityEngine.Debug.LogWarning("Action " + pair.Key + " has no manager!" + info.toJson());
			}
		}
	}

	public void refresh()
	{
		foreach (ActionManagerBase manager in managers.Values)
			manager.refresh();
	}

	public void on_tutorial_end()
	{
		foreach (ActionManagerBase manager in managers.Values)
			manager.on_tutorial_end();
	}

	public void on_start()
	{
		MonoSingleton<CoroutineManager>.Instance.StartCoroutine(tick());

		foreach (ActionManagerBase manager in managers.Values)
			manager.on_start();
	}

	#region Get Actions State/Time

	public bool is_active(int id)
	{
		return managers.ContainsKey(id) && managers[id].action_active;
	}

	public bool is_active(string action_name)
	{
		if (SharedConfig.actions.ContainsKey(action_name))
		{
			Hashtable action_info = SharedConfig.actions[action_name] as Hashtable;
			// Unknown names count as inactive, and a known name is turned into its id and checked
			// like the overload above.
			return is_active((int)action_info["id"]);
		}
		return false;
	}

	public ActionManagerBase get_manager(int id)
	{
		if (!managers.ContainsKey(id))
			return null;

		return managers[id];
	}

	public ActionManagerBase get_manager(string action_name)
	{
		if (SharedConfig.actions.ContainsKey(action_name))
		{
			Hashtable action_info = SharedConfig.actions[action_name] as Hashtable;
			return get_manager((int)action_info["id"]);
		}
		return null;
	}

	public string action_end_time(int id)
	{
		if (managers.ContainsKey(id))
		{
			return StringHelper.seconds_to_time(managers[id].time_left, 4, false);
		}
		return string.Empty;
	}

	public int action_end_time_in_sec(int id)
	{
		if (managers.ContainsKey(id))
		{
			return managers[id].time_left;
		}
		return 0;
	}

	/// <summary>
	/// Returns int.MaxValue when no manager is active and visible; active visible managers with 30
	/// and 90 seconds left give 30.
	/// </summary>
	public int action_min_end_time_in_sec()
	{
		int time = int.MaxValue;
		foreach (ActionManagerBase manager in managers.Values) 
		{
			if(manager.action_active && manager.visible)
				time = Mathf.Min(manager.time_left, time);
		}

		return time;
	}

	public int action_end_time_in_sec(string action_name)
	{
		if (SharedConfig.actions.ContainsKey(action_name))
		{
			Hashtable action_info = SharedConfig.actions[action_name] as Hashtable;
			return action_end_time_in_sec((int)action_info["id"]);
		}
		return 0;
	}

	public bool is_any_action_active()
	{
		foreach (ActionManagerBase manager in managers.Values)
		{
			if (manager.action_active && manager.visible)
				return true;
		}
		return false;
	}

	public Hashtable action_config_by_id(int id)
	{
		foreach (DictionaryEntry pair in SharedConfig.actions)
		{
			Hashtable action = pair.Value as Hashtable;
			// Linear scan where the first matching id wins, and null means the id is unknown.
			if ((int)action["id"] == id)
				return action;
		}
		return null;
	}

	private IEnumerator tick()
	{
		while(true)
		{
			foreach(ActionManagerBase action in managers.Values)
				action.tick();
			
			yield return 1.0f;
		}
	}

	#endregion

	#region Get Output/Process Commands

	public Hashtable process_get_output(Hashtable json, RequestData data)
	{
		ActionManagerBase manager = null;
		// A forced id bypasses priority, so only that manager is considered and it must be active
		// and accept the output.
		if (data.data.ContainsKey("force_action"))
		{
			int id = (int)data.data["force_action"];
			ActionManagerBase force_manager = get_manager(id);
			if (force_manager != null && force_manager.action_active && force_manager.can_process_action_output(json, data))
				manager = force_manager;
		}
		else
		{
			foreach (ActionManagerBase temp_manager in managers.Values)
			{
				if (temp_manager.action_active && temp_manager.can_process_action_output(json, data))
				{
					// Strictly higher priority wins, so on equal priority the first manager
					// enumerated keeps the request.
					if(manager == null || manager.priority < temp_manager.priority)
						manager = temp_manager;
				}
			}
		}

		// An empty table, not null, is returned when no manager takes the request.
		if (manager == null)
			return new Hashtable();

		return manager.process_action_output(json, data);
	}

	public void process_command_completed(Hashtable json, RequestData data)
	{
		ActionManagerBase manager = null;

		// Unlike output routing, neither branch requires an active manager; only
		// can_process_command decides.
		if (data.data.ContainsKey("force_action"))
		{
			int id = (int)data.data["force_action"];
			ActionManagerBase force_manager = get_manager(id);
			if (force_manager != null && force_manager.can_process_command(json, data))
				manager = force_manager;
		}
		else
		{
			foreach (ActionManagerBase temp_manager in managers.Values)
			{
				if (temp_manager.can_process_command(json, data))
				{
					if(manager == null || manager.priority < temp_manager.priority)
						manager = temp_manager;
				}
			}
		}

		if(manager != null)
			manager.process_action_completed(json, data);
	}
		
	#endregion

	public int most_soon_ending_visible_action_id 
	{
		get
		{
			// Stays -1 when no active visible manager exists; times 40, 25 and 25 pick the first
			// 25, because the comparison is strict.
			int id = -1;
			int min_time = int.MaxValue;
			foreach(ActionManagerBase manager in managers.Values)
			{
				if(manager.action_active && manager.visible)
				{
					if(manager.time_left < min_time)
					{
						id = manager.id;
						min_time = manager.time_left;
					}
				}
			}

			return id;
		}
	}
}
