using System;
using MathEdit.Node;
using System.Collections; 

namespace MathEdit{
	/// <summary>
	/// Diese Klasse verwaltet die Liste der ID's. (id = "C123;0;d65")
	/// </summary>
	public class CIDList{
		/// <summary>
		/// Maps an id string to its CNode; a key occurs at most once.
		/// </summary>
		private Hashtable m_ID_List;


		public CIDList(){
			m_ID_List = new Hashtable();


		}


		#region IDList

		
		/// <summary>
		/// fügt einen Knoten mit der ID zur ID Liste hinzu.
		/// </summary>
		/// <param name="id">id des Knoten als string</param>
		/// <param name="node">zu hinzuzufügender Knoten</param>
		public void add(string id, CNode node)
		{
			// A repeated id replaces the earlier entry, so the newest node wins and Add never sees
			// a duplicate key.
			try
			{
				// Wenn die ID schon vorhanden ist, dann lösche diese.
				if (m_ID_List.ContainsKey(id))
				{
					m_ID_List.Remove(id);
				}
			}
			catch
			{
			}
			try
			{
				m_ID_List.Add(id, node);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Prüft, ob die ID in der ID Liste schon vorhanden ist.
		/// </summary>
		public bool exists(string id)
		{
			// A node that is still listed but flagged bDeleted counts as absent here, although
			// getNode still returns it.
			try
			{
                CNode node = null;
				Object o = null;

				o = m_ID_List[id];
				if (o != null)
				{
					node = (CNode) o;
					if (node != null)
						if (node.bDeleted == false)
							return true;
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// entfernt eine ID aus der ID Liste
		/// </summary>
		public void remove(string id)
		{
			try
			{
				Object o = null;

				// The Hashtable indexer yields null for a missing key, so an unknown id is ignored
				// rather than raising.
				o = m_ID_List[id];
				if (o != null)
				{
					m_ID_List.Remove(id);
				}
			}
			catch
			{
			}
			return;
		}

		/// <summary>
		/// leert die ID Liste
		/// </summary>
		public void Clear()
		{
			try
			{
				m_ID_List.Clear();
                
			}
			catch
			{
			}
		}

		/// <summary>
		/// retourniert einen Knoten mit der ID id, wenn existent, ansonsten null.
		/// </summary>
		public CNode getNode(string id)
		{
			try
			{
				CNode node = null;
				Object o = null;

				// Returns the node even when it is flagged bDeleted; callers that care must check
				// exists or the flag.
				o = m_ID_List[id];
				if (o != null)
				{
					node = (CNode) o;
					return node;
				}
			}
			catch
			{
			}
			return null;
		}


		#endregion IDList
		
	}
}
