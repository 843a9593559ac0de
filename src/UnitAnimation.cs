using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a unit model's clips (walk, idle, attack, die, cast) and reports each change through
/// on_change so it can be recorded in the replay.
/// </summary>
public class UnitAnimation : MonoBehaviour
{
	public Animation target;
	public AnimationChangeDelegate on_change;

	protected string _current;

	protected void Awake()
	{
		if (target == null)
			target = GetComponentInChildren<Animation>();
	}

	/// <summary>
	/// Some models name a clip with a trailing 1 ("attack1").
	/// </summary>
	protected string clip_name(string name)
	{
		if (target.GetClip(name) == null && target.GetClip(name + "1") != null)
			return name + "1";
		return name;
	}

	public void play(string name)
	{
		play(name, 1f);
	}

	protected void play(string name, float rate)
	{
		StopAllCoroutines();
		_current = name;
		if (on_change != null)
			on_change(name, rate);
		if (target == null)
			return;
		string clip = clip_name(name);
		if (target.GetClip(clip) != null)
			target[clip].speed = rate;
		target.Play(clip);
	}

	public void play_queued(string name)
	{
		_current = name;
		if (target != null)
			target.PlayQueued(clip_name(name));
	}

	public void play_delayed(string name, float delay)
	{
		StopAllCoroutines();
		StartCoroutine(play_after(name, delay));
	}

	IEnumerator play_after(string name, float delay)
	{
		yield return new WaitForSeconds(delay);
		play(name);
	}

	public void play_walk()
	{
		if (_current != "walk")
			play("walk");
	}

	public void play_idle()
	{
		if (_current != "idle")
			play("idle");
	}

	/// <summary>
	/// rate is attacks per second; the clip speed follows it.
	/// </summary>
	public void play_attack(float rate)
	{
		play("attack", rate);
	}

	public void play_die()
	{
		play("die");
	}

	public void play_cast()
	{
		play("cast");
	}

	public void stop_cast()
	{
		if (_current == "cast")
			play("idle");
	}
}
