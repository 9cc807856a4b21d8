// Stand-in for UnityScript.Lang.Array, the engine's script runtime's growable array, which no package
// registry serves: a list of objects that the scripts fill, read and copy into typed arrays.
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly List<object> items = new List<object>();

		public int length { get { return items.Count; } }

		public object this[int index] { get { return items[index]; } set { items[index] = value; } }

		public void Add(object value) { items.Add(value); }

		// Removes the first element that Equals the value.
		public void Remove(object value)
		{
			int i = items.FindIndex(item => item != null ? item.Equals(value) : value == null);
			if (i >= 0)
				items.RemoveAt(i);
		}

		public System.Array ToBuiltin(System.Type type)
		{
			System.Array copy = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
				copy.SetValue(items[i], i);
			return copy;
		}
	}
}
