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
					.Append(" at ").Append(pair.Value.x).Append(',').Append(pair.Value.y).Append(state(pair.Value)).Append('\n');
		return screen.ToString();
	}
}
