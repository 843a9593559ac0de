// The program's start: prints the screen as text, the active UI objects by path with their labels, and the field's objects.
using System.Linq;
using System.Text;
using UnityEngine;

public static class TextScreen
{
	public static string path(GameObject obj)
	{
		var t = obj.transform;
		var p = t.name;
		for (t = t.parent; t != null; t = t.parent) p = t.name + "/" + p;
		return p;
	}

	public static string render()
	{
		var screen = new StringBuilder("== screen ==\n");
		// objects of one path after the first are told apart by "#2", "#3"… (cells of a list)
		var seen = new System.Collections.Generic.Dictionary<string, int>();
		foreach (var obj in EngineHost.AllObjects.Where(o => o.activeInHierarchy))
		{
			var at = path(obj);
			seen[at] = seen.TryGetValue(at, out var n) ? n + 1 : 1;
			if (seen[at] > 1) at += "#" + seen[at];
			// GetComponents, not GetComponent: a lookup must not add a component to a placeholder
			var label = obj.GetComponents<UILabel>().FirstOrDefault();
			var clickable = obj.GetComponents<UIButtonMessage>().Length > 0;
			if ((label == null || string.IsNullOrEmpty(label.text)) && !clickable) continue;
			screen.Append(clickable ? "[click] " : "        ").Append(at);
			if (label != null && !string.IsNullOrEmpty(label.text)) screen.Append(": ").Append(label.text.Replace("\n", " "));
			screen.Append('\n');
		}
		if (Config.field != null && Config.field._id_to_object != null)
			foreach (var pair in Config.field._id_to_object)
				screen.Append("field: ").Append(pair.Value.GetType().Name).Append(" #").Append(pair.Key)
					.Append(" at ").Append(pair.Value.x).Append(',').Append(pair.Value.y).Append('\n');
		// the base's defenders (defence garrison)
		foreach (var pair in DefenceUnitsManager.defence_units())
			screen.Append("defence: ").Append(pair.Key.item_name).Append(" x").Append(pair.Value).Append('\n');
		return screen.ToString();
	}
}
