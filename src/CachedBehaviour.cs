/*
 * A MonoBehaviour base that reads transform and gameObject on first access and hands back the
 * stored reference on later reads.
 */
using UnityEngine;

public class CachedBehaviour : MonoBehaviour {
	[HideInInspector] private GameObject _cachedGameObject;
	[HideInInspector] private Transform _cachedTransform;

	public Transform cachedTransform { 
		get {
			if(_cachedTransform == null) {
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}  
	}

	public GameObject cachedGameObject { 
		get {
			if(_cachedGameObject == null) {
				_cachedGameObject = gameObject;
			}
			return _cachedGameObject;
		}
	}
}
