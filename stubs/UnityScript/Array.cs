// Stand-in for UnityScript.Lang.Array, UnityScript's growable JavaScript-style array (a list of objects).
using System;
using System.Collections;

namespace UnityScript.Lang
{
	[Serializable]
	public class Array : CollectionBase
	{
		public Array() { }

		// new Array(a, b, c) holds a, b, c; a single collection argument (a System.Array, another
		// Array, any ICollection) contributes its elements instead, as UnityScript's Array does.
		public Array(params object[] items)
		{
			if (items == null) { InnerList.Add(null); return; }
			if (items.Length == 1 && items[0] is ICollection && !(items[0] is string))
				InnerList.AddRange((ICollection)items[0]);
			else
				InnerList.AddRange(items);
		}

		public static implicit operator Array(System.Array items) { return items == null ? null : new Array((object)items); }

		public object this[int index]
		{
			get { return InnerList[index]; }
			set { InnerList[index] = value; }
		}

		// Setting length truncates, or pads with nulls.
		public int length
		{
			get { return InnerList.Count; }
			set
			{
				if (value < InnerList.Count) InnerList.RemoveRange(value, InnerList.Count - value);
				while (InnerList.Count < value) InnerList.Add(null);
			}
		}

		public int Add(object value) { return InnerList.Add(value); }

		// push/Push append and give the new length.
		public int push(object value) { InnerList.Add(value); return InnerList.Count; }

		public int Push(object value) { return push(value); }

		// Removes and gives the first element; an empty array gives null (JavaScript's undefined).
		public object shift()
		{
			if (InnerList.Count == 0) return null;
			object first = InnerList[0];
			InnerList.RemoveAt(0);
			return first;
		}

		// A new Array holding this one's elements followed by the collection's.
		public Array Concat(ICollection items)
		{
			Array result = new Array();
			result.InnerList.AddRange(InnerList);
			if (items != null) result.InnerList.AddRange(items);
			return result;
		}
	}
}
