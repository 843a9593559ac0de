/*
 * Calls animate on each managed animation every frame, dropping ones destroyed or no longer
 * flagged for management, and never adds the same one twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationsManager:MonoSingleton<AnimationsManager>
{
	List<IManagedAnimation> animations = new List<IManagedAnimation>();

	public void Update()
	{
		// Walking backwards lets RemoveAt drop entries without skipping the next one.
		for(int i = animations.Count - 1; i >= 0; i--)
		{
			IManagedAnimation anim = animations[i];
			if( ((anim as MonoBehaviour) != null) && anim.should_be_managed)
			{
				anim.animate();
			}
			else
			{
				animations.RemoveAt(i);
			}
		}
	}

	public void push_animation(IManagedAnimation anim)
	{
		if(animations.Find (obj => obj == anim) == null)
		{
			anim.init();
			animations.Add(anim);
		}
	}
}
