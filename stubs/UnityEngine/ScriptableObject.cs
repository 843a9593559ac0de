// Stand-in for the engine (UnityEngine): ScriptableObject.
namespace UnityEngine
{
	public class ScriptableObject : Object { }
}
