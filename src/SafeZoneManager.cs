using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cells around the base's buildings where no unit may be deployed: each building's cells
/// plus a margin. Registers itself as Config.safe_zone_manager; its child "zone" is the drawn
/// zone, shown while placing or briefly (start_fade) after a refused deploy.
/// </summary>
public class SafeZoneManager : MonoBehaviour
{
	private const int MARGIN = 1;
	private const float FADE_TIME = 1.5f;

	public GameObject zone;

	private Dictionary<BuildingBase, int[]> _objects = new Dictionary<BuildingBase, int[]>();
	private Dictionary<int, int> _cells = new Dictionary<int, int>();
	private bool _shown;
	private float _fade_end;

	void Awake()
	{
		Config.safe_zone_manager = this;
		if (zone == null)
		{
			zone = new GameObject("zone");
			zone.transform.parent = transform;
		}
		zone.SetActive(false);
	}

	private static int key(int x, int y)
	{
		return x * 10000 + y;
	}

	// r = x, y, width, height
	private void mark(int[] r, int delta)
	{
		for (int x = r[0]; x < r[0] + r[2]; x++)
		{
			for (int y = r[1]; y < r[1] + r[3]; y++)
			{
				int k = key(x, y);
				int n = (_cells.ContainsKey(k) ? _cells[k] : 0) + delta;
				if (n > 0) _cells[k] = n; else _cells.Remove(k);
			}
		}
	}

	public void add_object(BuildingBase obj)
	{
		if (obj == null || obj.is_natural || _objects.ContainsKey(obj)) return;
		int[] r = { obj.x - MARGIN, obj.y - MARGIN, obj.width + MARGIN * 2, obj.height + MARGIN * 2 };
		_objects[obj] = r;
		mark(r, 1);
	}

	public void remove_object(BuildingBase obj)
	{
		if (obj == null || !_objects.ContainsKey(obj)) return;
		mark(_objects[obj], -1);
		_objects.Remove(obj);
	}

	public void clear()
	{
		_objects.Clear();
		_cells.Clear();
		hide();
	}

	public int contains(int x, int y)
	{
		return _cells.ContainsKey(key(x, y)) ? 1 : 0;
	}

	public void show()
	{
		_shown = true;
		zone.SetActive(true);
	}

	public void hide()
	{
		_shown = false;
		_fade_end = 0;
		zone.SetActive(false);
	}

	/// <summary>
	/// Shows the zone for a moment.
	/// </summary>
	public void start_fade()
	{
		_fade_end = Time.time + FADE_TIME;
		zone.SetActive(true);
	}

	void Update()
	{
		if (!_shown && _fade_end > 0 && Time.time > _fade_end)
		{
			_fade_end = 0;
			zone.SetActive(false);
		}
	}
}
