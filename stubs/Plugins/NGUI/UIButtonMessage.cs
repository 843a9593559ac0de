// Stand-in for the NGUI UI plug-in: UIButtonMessage (sends a message on a click, hover, press or release) and UIButton's isEnabled.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	// The target (or this object) gets functionName with this object as the argument.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject to = target != null ? target : gameObject;
		to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButton : UIWidgetContainer
{
	// Off when the component or its collider is off; turning it off turns the collider off.
	public bool isEnabled
	{
		get {
			if (!enabled) return false;
			Collider[] c = GetComponents<Collider>();
			return c.Length == 0 || c[0].enabled;
		}
		set {
			Collider[] c = GetComponents<Collider>();
			if (c.Length > 0) c[0].enabled = value;
			else enabled = value;
		}
	}
}
