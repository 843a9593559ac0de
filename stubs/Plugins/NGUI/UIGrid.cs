// Stand-in for the NGUI UI plug-in: UIGrid (lays its children out in a row of cells).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Sorting { None, Alphabetic, Numeric }

	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	bool mReposition;

	// Lays the children out on the next update.
	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	void Start()
	{
		Reposition();
		enabled = false;
	}

	void Update()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	// Children (the active ones when hideInactive) in sorted order, one cell each from the left.
	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Numeric) list.Sort(CompareNumeric);
		for (int i = 0; i < list.Count; i++) {
			Transform t = list[i];
			t.localPosition = new Vector3(cellWidth * i, 0f, t.localPosition.z);
		}
	}

	static int CompareNumeric(Transform a, Transform b)
	{
		long x, y;
		if (long.TryParse(a.name, out x) && long.TryParse(b.name, out y)) return x.CompareTo(y);
		return string.CompareOrdinal(a.name, b.name);
	}
}
