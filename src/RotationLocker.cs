using UnityEngine;

/// <summary>
/// Keeps an object's world rotation fixed while its parent turns.
/// </summary>
public class RotationLocker : MonoBehaviour
{
	Quaternion _rotation;

	public static void LockRotation(GameObject obj, Quaternion rotation)
	{
		RotationLocker locker = obj.AddOrGetComponent<RotationLocker>();
		locker._rotation = rotation;
		obj.transform.rotation = rotation;
	}

	void LateUpdate()
	{
		transform.rotation = _rotation;
	}
}
