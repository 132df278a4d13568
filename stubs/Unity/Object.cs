// Stand-in for the Unity engine's Object: the base of everything in a scene. A destroyed object
// compares equal to null and converts to false, as in Unity.
namespace UnityEngine
{
	public class Object
	{
		string name_ = "";
		internal bool destroyed;

		public virtual string name { get { return name_; } set { name_ = value; } }

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj) Engine.ScheduleDestroy(obj);
		}

		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && destroyed); }

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}
}
