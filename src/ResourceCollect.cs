/*
 * Collect button over an extractor or stash that calls its pick(); it is disabled if a tutorial is
 * active at Start and sits 10 units above the object.
 */
using UnityEngine;

public class ResourceCollect : ObjectGuiElement
{
	public UIButtonMessage collect;
	public bool can_collect = true;

	public override void Start()
	{
		setup_button(collect, "on_collect");
		if (TutorialManager.tutorial_active)
			can_collect = false;
	}
	
	void on_collect()
	{
		if (!can_collect)
			return;

		if (_object is ExtractorBase)
			(_object as ExtractorBase).pick();
		else if (_object is StashBase)
			(_object as StashBase).pick();
	}

	override protected Vector3 obj_position
	{
		get
		{
			return _object.object_transform.position + (Vector3.up * 10.0f);
		}
	}
}
