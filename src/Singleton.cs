/*
 * Lazily builds one T through Activator on the first read of Instance.
 */
using UnityEngine;

public class Singleton<T> where T : class 
{
	protected Singleton()
	{
	}
	
	private static T _instance = null;
	
	public static T Instance 
	{
		get {
			if (_instance == null)
				_instance = System.Activator.CreateInstance(typeof(T)) as T;
			return _instance;		
		}
	}
}
