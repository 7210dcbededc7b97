// Stand-in for TNet's List<T>: a growable array whose item count is read as size.
using System.Collections;
using System.Collections.Generic;

namespace TNet
{
	/// <summary>
	/// TNet's List exposes buffer and size as public fields; here buffer is hidden and size cannot
	/// be set from outside.
	/// </summary>
	public class List<T> : IEnumerable<T>
	{
		T[] buffer = new T[8];

		public int size { get; private set; }
		public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

		public void Add(T item)
		{
			if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
			buffer[size++] = item;
		}
		public bool Contains(T item) { return System.Array.IndexOf(buffer, item, 0, size) >= 0; }
		public bool Remove(T item)
		{
			int i = System.Array.IndexOf(buffer, item, 0, size);
			if (i < 0) return false;
			RemoveAt(i);
			return true;
		}
		public void RemoveAt(int i)
		{
			System.Array.Copy(buffer, i + 1, buffer, i, --size - i);
			buffer[size] = default(T);
		}
		public void Clear() { System.Array.Clear(buffer, 0, size); size = 0; }
		public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; i++) yield return buffer[i]; }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
