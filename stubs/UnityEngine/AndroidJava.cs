// Stand-in for the engine (UnityEngine): AndroidJavaObject/AndroidJavaClass. There is no Java VM here, so they throw as off Android.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected AndroidJavaObject() { throw new Exception("AndroidJavaObject: no Java VM on this platform"); }
		public T Call<T>(string methodName, params object[] args) { throw new Exception("no Java VM"); }
		public T CallStatic<T>(string methodName, params object[] args) { throw new Exception("no Java VM"); }
		public T GetStatic<T>(string fieldName) { throw new Exception("no Java VM"); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
