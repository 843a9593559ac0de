// Stand-in for the NGUI UI plug-in: UIInput (an edited text with its validation and callbacks) and UIPopupList.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	static UIInput selection;

	public UILabel label;
	public int characterLimit;
	public string regExp;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	string mValue = "";
	string mDefaultText = "";

	// Text shown by the label while the value is empty.
	public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? ""; UpdateLabel(); } }

	public bool isSelected { get { return selection == this; } set { if (value) selection = this; else if (selection == this) selection = null; } }

	// Characters matching regExp are dropped, then the text is cut to characterLimit; a change calls onChange.
	public string value
	{
		get { return mValue; }
		set {
			string v = value ?? "";
			if (!string.IsNullOrEmpty(regExp)) v = Regex.Replace(v, regExp, "");
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (mValue == v) return;
			mValue = v;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	// The keyboard closes: nothing stays selected.
	public static void close_keyboard() { selection = null; }

	void Awake()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label == null) label = NGUITools.AddWidget<UILabel>(gameObject);
		if (mValue == "" && mDefaultText == "") mDefaultText = label.text;
	}

	void OnClick()
	{
		if (enabled) isSelected = true;
	}

	void UpdateLabel()
	{
		if (label != null) label.text = mValue == "" ? mDefaultText : mValue;
	}
}

public class UIPopupList : UIWidgetContainer
{
	public List<string> items = new List<string>();
	public string value;
}
