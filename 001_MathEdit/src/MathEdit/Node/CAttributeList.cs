using System.Collections;

namespace MathEdit.Node
{
	/// <summary>
	/// The attributes of a node in document order. reset and getNextAttribute walk the list.
	/// </summary>
	public class CAttributeList
	{
		private ArrayList m_Items = new ArrayList();
		private int m_Pos = 0;

		public CAttributeList()
		{
		}

		public int Count
		{
			get { return m_Items.Count; }
		}

		public CAttribute getNamedAttribute(string name)
		{
			foreach (CAttribute att in m_Items)
			{
				if (att.name == name)
					return att;
			}
			return null;
		}

		/// <summary>
		/// Changes the value of an existing attribute, or appends a new one.
		/// </summary>
		public void setAttribute(string name, string val)
		{
			CAttribute att = getNamedAttribute(name);
			if (att != null)
				att.val = val;
			else
				m_Items.Add(new CAttribute(name, val, ""));
		}

		public void setSystemAttribute(string name, string val)
		{
			setAttribute(name, val);
			getNamedAttribute(name).bSystem = true;
		}

		/// <summary>
		/// A walk in progress keeps its place: removing an item before it moves it back by one.
		/// </summary>
		public void deleteAttribute(CAttribute attribute)
		{
			int index = m_Items.IndexOf(attribute);
			if (index < 0)
				return;
			m_Items.RemoveAt(index);
			if (index < m_Pos)
				m_Pos--;
		}

		public void appendItem(CAttribute attribute)
		{
			m_Items.Add(attribute);
		}

		public void reset()
		{
			m_Pos = 0;
		}

		public CAttribute getNextAttribute()
		{
			if (m_Pos >= m_Items.Count)
				return null;
			return (CAttribute)m_Items[m_Pos++];
		}

		/// <summary>
		/// Appends copies of all attributes to list.
		/// </summary>
		public void copyTo(CAttributeList list)
		{
			foreach (CAttribute att in m_Items)
			{
				list.setAttribute(att.name, att.val);
				CAttribute copy = list.getNamedAttribute(att.name);
				copy.ns = att.ns;
				copy.bSystem = att.bSystem;
			}
		}
	}
}
