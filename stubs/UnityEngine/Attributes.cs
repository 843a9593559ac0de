// Stand-in for the engine (UnityEngine): the attributes scripts are marked with.

namespace UnityEngine
{
	public sealed class AddComponentMenu : System.Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : System.Attribute { }
	public sealed class HideInInspector : System.Attribute { }
	public sealed class SerializeField : System.Attribute { }
	public abstract class PropertyAttribute : System.Attribute { }
	/// <summary>
	/// Unity's RangeAttribute keeps min and max as fields; this stub drops both.
	/// </summary>
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : System.Attribute
	{
		public System.Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(System.Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
