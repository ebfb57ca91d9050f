// Stand-in for the UnityScript/Boo runtime (Boo.Lang.Runtime.RuntimeServices and
// UnityScript.Lang.UnityRuntimeServices) that Cyclops.cs was compiled against: only the calls that
// the file makes.
using System;
using System.Collections;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, object rhs) => lhs + rhs;

		public static object Coerce(object value, Type toType) =>
			value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);
	}
}

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj) => new ListEnumerator { list = (IList)obj };

		// Writes the value back at the enumerator's place in its list.
		public static void Update(IEnumerator e, object value)
		{
			if (e is ListEnumerator listEnumerator)
			{
				listEnumerator.list[listEnumerator.index] = value;
			}
		}

		class ListEnumerator : IEnumerator
		{
			internal IList list;
			internal int index = -1;
			public object Current => list[index];
			public bool MoveNext() => ++index < list.Count;
			public void Reset() => index = -1;
		}
	}
}
