// Stand-in for the editor's namespace (UnityEditor): nothing from it is used, only `using UnityEditor;`.
namespace UnityEditor
{
	// A namespace needs one type to exist.
	internal static class Holder { }
}
