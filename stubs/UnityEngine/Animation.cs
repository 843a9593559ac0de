// Stand-in for the engine (UnityEngine): Animation, AnimationClip and AnimationState.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object { }

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
	}

	// No clip data exists here, so every named clip is a blank one made on first use; a clip's events are
	// those data/Resources/animation_events.txt lists.
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }
		AnimationState playing;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
					states[name] = s = new AnimationState { clip = new AnimationClip { name = name } };
				return s;
			}
		}

		public AnimationClip GetClip(string name) { return this[name].clip; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			playing = this[name];
			PlayerLoop.AnimationEvents(this, name, playing.speed);
			return true;
		}

		// Clips have no length here, so the current one is over at once and the queued one plays.
		public AnimationState PlayQueued(string name)
		{
			Play(name);
			return playing;
		}

		public void Stop() { playing = null; }
	}
}
