// Stand-in for the NGUI UI plug-in: UITweener and the tweens TweenAlpha, TweenColor, TweenHeight, TweenRotation.
using System.Collections.Generic;
using UnityEngine;

// Runs once from 0 to 1 (or back) over duration seconds of unscaled time, then calls onFinished.
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mAmountPerDelta = 1000f;
	float mDuration;
	float mFactor;

	float amountPerDelta
	{
		get {
			if (mDuration != duration) {
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	protected virtual void Start() { Update(); }

	protected virtual void Update()
	{
		float delta = Time.unscaledDeltaTime;
		mFactor += amountPerDelta * delta;
		// Every tween here plays once on unscaled time, along a straight line and with no start
		// delay, while NGUI's UITweener also offers Loop and PingPong styles, scaled time, a delay
		// and an animation curve.
		if (duration == 0f || mFactor > 1f || mFactor < 0f) {
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			List<EventDelegate> fired = onFinished;
			onFinished = new List<EventDelegate>();
			EventDelegate.Execute(fired);
			foreach (EventDelegate d in fired) EventDelegate.Add(onFinished, d);
		} else {
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

	public void ClearCallbacks() { onFinished.Clear(); }

	/// <summary>
	/// These do nothing for every tween here, while NGUI's tweens override them to copy the current
	/// value into from or to.
	/// </summary>
	public virtual void SetStartToCurrentValue() { }
	public virtual void SetEndToCurrentValue() { }

	// The go's tween of that type (added when missing), set to run forward from the start.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T[] found = go.GetComponents<T>();
		T comp = found.Length > 0 ? found[0] : go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.enabled = true;
		return comp;
	}

	// The first widget or panel on the object or below it.
	protected T Find<T>() where T : Component
	{
		T[] all = GetComponentsInChildren<T>(true);
		return all.Length > 0 ? all[0] : null;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIRect mRect;
	float mAlpha = 1f;

	// The alpha of the widget or panel (kept here when there is none).
	public float value
	{
		get { if (mRect == null) mRect = Find<UIRect>(); return mRect != null ? mRect.alpha : mAlpha; }
		set { if (mRect == null) mRect = Find<UIRect>(); if (mRect != null) mRect.alpha = value; else mAlpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	UIWidget mWidget;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (mWidget == null) mWidget = Find<UIWidget>();
		if (mWidget != null) mWidget.color = Color.Lerp(from, to, factor);
	}
}

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;
	UIWidget mWidget;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (mWidget == null) mWidget = Find<UIWidget>();
		if (mWidget != null) mWidget.height = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}
}

// is_manual: the frames are driven by the game's animation manager (init, animate) instead of Update.
public class TweenRotation : UITweener, IManagedAnimation
{
	public Vector3 from;
	public Vector3 to;
	public bool is_manual;

	protected override void Update() { if (!is_manual) base.Update(); }

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
	}

	public bool should_be_managed { get { return enabled; } }
	public void init() { Play(true); }
	public void animate() { base.Update(); }
}
