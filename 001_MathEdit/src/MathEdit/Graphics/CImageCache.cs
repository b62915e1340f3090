/*
 * Keeps decoded images in a Hashtable keyed by file path, holding at most 8 items. Callers check
 * Contains or use the indexer before adding; clear closes every item and then empties the table.
 */
using System.Collections;
using System.Drawing;

namespace MathEdit.Graphics
{
	///<summary>
	/// Cacht Images in einer Hashtable. Somit wird das wiederholte Lesen von Files 
	/// aus der Festplatte vermieden.
	///</summary>
	public class CImageCache	
	{
		private System.Collections.Hashtable m_Cache;

		public CImageCache()
		{
			m_Cache = new System.Collections.Hashtable();
		}

		public bool Contains(string file)
		{
			CImageCache_Item item = null;
			try
			{
				object obj = null;
				obj = m_Cache[file];
				if (obj!=null)
				{
					item = (CImageCache_Item) obj;
					if (item!=null)
					{
						return true;
					}
				}
			}
			catch{}
			return false;
		}

		/// <summary>
		/// Adding a path that is already present throws inside Hashtable.Add and is swallowed, so
		/// the first item stays. When a ninth item arrives, one entry is removed: whichever key the
		/// Hashtable enumerator yields first. Hashtable order does not follow insertion, so that
		/// can be any entry, including the new one.
		/// </summary>
		public void Add(CImageCache_Item ImageCache_Item)
		{	
			try
			{
				m_Cache.Add(ImageCache_Item.File, ImageCache_Item);
				if (m_Cache.Count > 8)
				{
					IEnumerator keys = m_Cache.Keys.GetEnumerator();
					if (keys.MoveNext())
					{
						m_Cache.Remove(keys.Current);
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// Returns null when the path is not cached.
		/// </summary>
		public CImageCache_Item this[string file]
		{
			get
			{
				CImageCache_Item item = null;
				try
				{
					object obj = null;
					obj = m_Cache[file];
					if (obj!=null)
					{
						item = (CImageCache_Item) obj;
					}
				}
				catch{}
				return item;
			}
		}

		/// <summary>
		/// Closes each item before clearing, so their streams and thumbnails are released along
		/// with the table.
		/// </summary>
		public void clear()
		{
			CImageCache_Item item = null;
			try
			{
				System.Collections.IDictionaryEnumerator myEnumerator = m_Cache.GetEnumerator();
				while (myEnumerator.MoveNext())
				{
					item = ((CImageCache_Item)myEnumerator.Value);
					if (item!=null)
					{
						item.Close();
					}
				}
			}
			catch{}
			m_Cache.Clear();						
		}
	}
}
