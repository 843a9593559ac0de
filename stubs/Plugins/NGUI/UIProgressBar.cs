// Stand-in for the NGUI UI plug-in: UIProgressBar, UISlider, UIScrollBar (a value from 0 to 1) and UIToggle.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public float real_value;
	float mValue = 1f;

	// Kept within 0..1; a change calls onChange.
	public float value
	{
		get { return mValue; }
		set {
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UIToggle : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	public bool value { get { return mValue; } set { if (mValue == value) return; mValue = value; EventDelegate.Execute(onChange); } }

	void OnClick()
	{
		if (enabled) value = !value;
	}
}
