// The program's start: prints the screen as text, the active UI objects by path with their labels, and the field's objects.
using System.Linq;
using System.Text;
using UnityEngine;

public static class TextScreen
{
	public static string path(GameObject obj)
	{
		var t = obj.transform;
		var p = name(t);
		for (t = t.parent; t != null; t = t.parent) p = name(t) + "/" + p;
		return p;
	}

	// a name its siblings share gets its number among them after the first: PveDialogItem(Clone)#2
	static string name(Transform t)
	{
		if (t.parent == null) return t.name;
		int number = 0, count = 0;
		for (var i = 0; i < t.parent.childCount; i++)
			if (t.parent.GetChild(i).name == t.name)
			{
				count++;
				if (t.parent.GetChild(i) == t) number = count;
			}
		return number > 1 ? t.name + "#" + number : t.name;
	}

	// a battle, or its replay
	static bool battle_shown { get { return Config.is_battle_mode() || Config.mode == StageMode.MODE_REPLAY; } }

	// on another's base (a battle, its preview, a replay): the object's hit points, and the side of a unit (the attackers are player 0)
	static string hit_points(ObjectBase obj)
	{
		if (Config.is_player_user() || obj.attributes == null) return "";
		var hp = " hp " + Mathf.CeilToInt(Mathf.Max(0, obj.attributes.hitpoints)) + "/" + Mathf.CeilToInt(obj.attributes.max_hitpoints.value);
		if (obj.is_dead) hp += " destroyed";
		return obj is UnitBase ? hp + (obj.player == 1 ? " defender" : " attacker") : hp;
	}

	// what a job changes on an object: its level, its stock, a job under way (input or a timer with time left)
	static string state(ObjectBase obj)
	{
		var text = new StringBuilder(" level ").Append(obj.base_class == null ? 0 : obj.base_class.level);
		if ((int)obj.output > 0) text.Append(" stock ").Append((int)obj.output);
		if (obj is ExtractorBase && ((ExtractorBase)obj).boosted) text.Append(" boosted");
		if ((obj.input != 0 || !string.IsNullOrEmpty(obj.extra_input)) && obj.calced_end_time > 0) text.Append(" busy ").Append(obj.calced_end_time).Append('s');
		return text.ToString();
	}

	public static string render()
	{
		var screen = new StringBuilder("== screen ==\n");
		foreach (var obj in EngineHost.AllObjects.Where(o => o.activeInHierarchy))
		{
			// GetComponents, not GetComponent: a lookup must not add a component to a placeholder
			var label = obj.GetComponents<UILabel>().FirstOrDefault();
			var clickable = obj.GetComponents<UIButtonMessage>().Length > 0;
			if ((label == null || string.IsNullOrEmpty(label.text)) && !clickable) continue;
			screen.Append(clickable ? "[click] " : "        ").Append(path(obj));
			if (label != null && !string.IsNullOrEmpty(label.text)) screen.Append(": ").Append(label.text.Replace("\n", " "));
			screen.Append('\n');
		}
		if (Config.field != null && Config.field._id_to_object != null)
			foreach (var pair in Config.field._id_to_object)
				screen.Append("field: ").Append(pair.Value.GetType().Name).Append(" #").Append(pair.Key)
					.Append(" at ").Append(pair.Value.x).Append(',').Append(pair.Value.y).Append(state(pair.Value)).Append(hit_points(pair.Value)).Append('\n');
		// in a battle the units too (they are kept apart from the field's objects; the level editor keeps them among them)
		if (battle_shown && Config.object_manager != null)
			foreach (UnitBase unit in Config.object_manager.all_units())
				screen.Append("field: ").Append(unit.GetType().Name).Append(" unit at ").Append((int)(unit.transform.position.x / Config.CELL_SIZE)).Append(',')
					.Append((int)(unit.transform.position.z / Config.CELL_SIZE)).Append(hit_points(unit)).Append('\n');
		// the base's defenders (defence garrison)
		foreach (var pair in DefenceUnitsManager.defence_units())
			screen.Append("defence: ").Append(pair.Key.item_name).Append(" x").Append(pair.Value).Append('\n');
		return screen.ToString();
	}
}
