/*
 * Provides lazily created singletons that survive scene loads. Instance first reuses any live
 * component of type T in the scene; otherwise it adds one to a shared "Singletons" GameObject.
 * OnDestroy clears the cache so the next access searches again.
 */
using UnityEngine;

public class MonoSingleton<T> : CachedBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (T)FindObjectOfType(typeof(T));

				if (_instance == null)
				{
					// Adding a new component during shutdown is refused with an exception.
					if (Config.quiting)
					{
						throw new System.Exception("Try to spawn singleton while quiting");
					}

					_instance = (T)SingletonContainer.container.AddComponent<T>();
				}
			}

			return _instance;
		}
	}

	public virtual void OnDestroy()
	{
		_instance = null;
	}
}

public class SingletonContainer
{
	private static GameObject _container;

	public static GameObject container
	{
		get
		{
			if (_container == null)
			{
				_container = GameObject.Find("Singletons");

				if (_container == null)
				{
					_container = new GameObject();
					_container.name = "Singletons";
				}

				GameObject.DontDestroyOnLoad(_container);
			}

			return _container;
		}
	}
}
