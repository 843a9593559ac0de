using UnityEngine;

/// <summary>
/// Recycled materials flying from a building to the unit that used the skill; the effect is handed
/// back once it arrives (or when its time runs out).
/// </summary>
public class RecyclableMaterialEffect : AutoDestroyEffect
{
	public float speed = 15f;

	private ObjectBase _target;

	public void fly_to(ObjectBase target)
	{
		_target = target;
	}

	public override void Update()
	{
		base.Update();
		// The target may die or be removed on the way.
		if (_target == null || !cachedGameObject.activeSelf)
			return;

		Vector3 to = _target.object_transform.position + Vector3.up - cachedTransform.position;
		float step = speed * Time.deltaTime;
		if (to.magnitude <= step)
		{
			_target = null;
			destroy();
			return;
		}
		cachedTransform.position += to.normalized * step;
	}
}
