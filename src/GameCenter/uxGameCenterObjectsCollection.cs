using System.Collections;
using System.Collections.Generic;

namespace uxLib.GameCenter
{
	/// <summary>
	/// The objects that the game registers before start, in the order they were added.
	/// </summary>
	public class uxGameCenterObjectsCollection<T> : IEnumerable<T> where T : uxGameCenterObject
	{
		private List<T> _items = new List<T> ();

		public int Count
		{
			get { return _items.Count; }
		}

		public T[] Values
		{
			get { return _items.ToArray (); }
		}

		public void Add(T item)
		{
			_items.Add (item);
		}

		/// <summary>
		/// Returns null for an unknown id.
		/// </summary>
		public T Find(string id)
		{
			return _items.Find (delegate (T item) { return item.Id == id; });
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator ();
		}
	}
}
