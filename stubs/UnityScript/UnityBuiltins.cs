// Stand-in for UnityScript.Lang's runtime helpers: the global parseInt/parseFloat functions and the for-in loop support.
using System;
using System.Collections;
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static float parseFloat(string value) { return float.Parse(value, CultureInfo.InvariantCulture); }
		public static float parseFloat(int value) { return value; }
		public static int parseInt(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }
		public static int parseInt(int value) { return value; }
	}

	public static class UnityRuntimeServices
	{
		public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

		// What `for (x in obj)` walks: a list gives an enumerator whose current element Update can
		// replace; any other enumerable gives its own enumerator; null gives nothing; a single
		// value gives itself once.
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return EmptyEnumerator;
			if (obj is IList) return new ListUpdateableEnumerator((IList)obj);
			if (obj is IEnumerable) return ((IEnumerable)obj).GetEnumerator();
			if (obj is IEnumerator) return (IEnumerator)obj;
			return new object[] { obj }.GetEnumerator();
		}

		// Writes the loop variable back into the list being walked (UnityScript does this after the
		// loop body assigns it); other enumerators ignore it.
		public static void Update(IEnumerator enumerator, object newValue)
		{
			ListUpdateableEnumerator list = enumerator as ListUpdateableEnumerator;
			if (list != null) list.Update(newValue);
		}

		sealed class ListUpdateableEnumerator : IEnumerator
		{
			readonly IList list;
			int index = -1;

			public ListUpdateableEnumerator(IList list) { this.list = list; }
			public object Current { get { return list[index]; } }
			public bool MoveNext() { return ++index < list.Count; }
			public void Reset() { index = -1; }

			public void Update(object newValue)
			{
				if (!list.IsReadOnly && index >= 0 && index < list.Count && !ReferenceEquals(list[index], newValue))
					list[index] = newValue;
			}
		}
	}
}
