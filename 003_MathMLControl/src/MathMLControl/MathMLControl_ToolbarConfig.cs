/*
 * Saves the toolbar layout as a compact XML string and restores it. The Xml getter walks Toolbars
 * and their Buttons and writes a ToolbarConfig root with one TB element per toolbar and B
 * children. The setter parses such a string, clears Toolbars and rebuilds it. CTBC_Toolbar_List
 * keeps insertion order in an ArrayList and adds lookup by Guid and by name through two
 * Hashtables. CTBC_Button_List is a typed wrapper over CollectionBase.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;

namespace MathMLControl
{
	#region CTBC
	internal class CTBC
	{
		public string Xml
		{
			get
			{

				string retVal = "";

				XmlDocument xmlDoc_Xml = new XmlDocument();
				XmlNode node_TBConfiguration = xmlDoc_Xml.CreateNode( XmlNodeType.Element, "ToolbarConfig", "" );
				xmlDoc_Xml.AppendChild( node_TBConfiguration );

				for( int i=0; i<this.Toolbars.Count; i++ )
				{
					XmlNode node_TB = xmlDoc_Xml.CreateNode( XmlNodeType.Element, "TB", "" );

					XmlAttribute attr_Visible = xmlDoc_Xml.CreateAttribute( "", "vis", "");
					// bool.ToString writes "True" or "False", which Convert.ToBoolean in the
					// setter reads back.
					attr_Visible.Value = this.Toolbars[i].Visible.ToString();
					node_TB.Attributes.Append( attr_Visible );

					XmlAttribute attr_Guid = xmlDoc_Xml.CreateAttribute( "", "guid","" );
					// Guid.ToString uses the hyphenated format that new Guid(string) in the setter
					// accepts.
					attr_Guid.Value = this.Toolbars[i].Guid.ToString();
					node_TB.Attributes.Append( attr_Guid );

					XmlAttribute attr_DockOffset = xmlDoc_Xml.CreateAttribute( "", "offset", "");
					attr_DockOffset.Value = this.Toolbars[i].DockOffset.ToString();
					node_TB.Attributes.Append( attr_DockOffset );

					XmlAttribute attr_Text = xmlDoc_Xml.CreateAttribute( "", "text", "");
					attr_Text.Value = this.Toolbars[i].Text;
					node_TB.Attributes.Append( attr_Text );

					XmlAttribute attr_DockLine = xmlDoc_Xml.CreateAttribute( "", "line", "" );
					attr_DockLine.Value = this.Toolbars[i].DockLine.ToString();
					node_TB.Attributes.Append( attr_DockLine );

					XmlAttribute attr_Name = xmlDoc_Xml.CreateAttribute( "", "name", "" );
					attr_Name.Value = this.Toolbars[i].Name;
					node_TB.Attributes.Append( attr_Name );

					int j=0;
					for( j=0; j<this.Toolbars[i].Buttons.Count; j++ )
					{
						// Only buttons that differ from the defaults are written, meaning hidden
						// buttons or buttons with a tooltip. For example, with five buttons where
						// one is hidden and one has tooltip "x", two B elements are written, each
						// with the button's Index as idx. The other buttons get CTBC_Button
						// defaults when read back.
						if( this.Toolbars[i].Buttons[j].Visible == false || this.Toolbars[i].Buttons[j].ToolTipText.Length > 0 )
						{
							XmlNode node_Button = xmlDoc_Xml.CreateNode( XmlNodeType.Element, "B", "" );

							XmlAttribute attr_Index = xmlDoc_Xml.CreateAttribute( "", "idx", "" );
							attr_Index.Value = this.Toolbars[i].Buttons[j].Index.ToString();
							node_Button.Attributes.Append( attr_Index );

							// vis is written only when false, so a missing vis means visible.
							if( this.Toolbars[i].Buttons[j].Visible == false )
							{
								XmlAttribute attr_BVisible = xmlDoc_Xml.CreateAttribute( "", "vis", "" );
								attr_BVisible.Value = this.Toolbars[i].Buttons[j].Visible.ToString();
								node_Button.Attributes.Append( attr_BVisible );
							}

							if( this.Toolbars[i].Buttons[j].ToolTipText.Length > 0 )
							{
								XmlAttribute attr_ToolTipText = xmlDoc_Xml.CreateAttribute( "", "tt", "" );
								attr_ToolTipText.Value = this.Toolbars[i].Buttons[j].ToolTipText;
								node_Button.Attributes.Append( attr_ToolTipText );
							}

							node_TB.AppendChild( node_Button );

						}
					}

					node_TBConfiguration.AppendChild( node_TB );

				}

				retVal = xmlDoc_Xml.OuterXml;
				// Apostrophes in values are escaped first, and then the double-quote attribute
				// delimiters become apostrophes; text="It's" ends up as text='It&apos;s'.
				// Reversing the two steps would turn the new delimiters into &apos; as well.
				retVal = retVal.Replace( "'", "&apos;" );
				retVal = retVal.Replace( @"""", "'" );
				return retVal;
			}

			set
			{
				string xml = "";
				xml = value;
				
				XmlDocument xmlDoc = new XmlDocument();
				// LoadXml throws on malformed XML before Toolbars is cleared, so the old layout
				// stays. A later failure, such as a bad guid or a non-numeric offset, leaves
				// Toolbars partly rebuilt.
				xmlDoc.LoadXml( xml );

				this.Toolbars.Clear();

				XmlNode node_TBConfiguration = xmlDoc.DocumentElement;

				XmlNode node_Toolbar = null;
				XmlNode node_Button = null;

				for( int i=0; i<node_TBConfiguration.ChildNodes.Count; i++ )
				{
					node_Toolbar = node_TBConfiguration.ChildNodes[i];

					// Text, comments and elements with other names are skipped.
					if( node_Toolbar.NodeType == XmlNodeType.Element && node_Toolbar.Name == "TB" )
					{
						CTBC_Toolbar Tb = new CTBC_Toolbar();

						XmlNode attr_TB = null;

						// A missing attribute keeps the CTBC_Toolbar default: visible, empty name
						// and text, zero offset and line, and an empty Guid.
						attr_TB = node_Toolbar.Attributes.GetNamedItem( "vis", "" );
						if( attr_TB != null )
						{
							Tb.Visible = Convert.ToBoolean( attr_TB.Value );
						}

						attr_TB = null;
						attr_TB = node_Toolbar.Attributes.GetNamedItem( "guid", "" );
						if( attr_TB != null )
						{
							Tb.Guid = new Guid(attr_TB.Value);
						}

						attr_TB = null;
						attr_TB = node_Toolbar.Attributes.GetNamedItem( "text", "" );
						if( attr_TB != null )
						{
							Tb.Text = attr_TB.Value;
						}

						attr_TB = null;
						attr_TB = node_Toolbar.Attributes.GetNamedItem( "offset", "" );
						if( attr_TB != null )
						{
							Tb.DockOffset = Convert.ToInt32( attr_TB.Value );
						}

						attr_TB = null;
						attr_TB = node_Toolbar.Attributes.GetNamedItem( "line", "" );
						if( attr_TB != null )
						{
							Tb.DockLine = Convert.ToInt32( attr_TB.Value );
						}

						attr_TB = null;
						attr_TB = node_Toolbar.Attributes.GetNamedItem( "name", "" );
						if( attr_TB != null )
						{
							Tb.Name = attr_TB.Value;
						}

						for( int j=0; j<node_Toolbar.ChildNodes.Count; j++ )
						{
							node_Button = node_Toolbar.ChildNodes[j];
 
							// Only B elements become buttons; missing attributes keep the button
							// defaults of visible with an empty tooltip.
							if( node_Button.NodeType == XmlNodeType.Element && node_Button.Name == "B" )
							{
								CTBC_Button Button = new CTBC_Button();

								attr_TB = null;
								attr_TB = node_Button.Attributes.GetNamedItem( "vis", "" );
								if( attr_TB != null )
								{
									Button.Visible = Convert.ToBoolean( attr_TB.Value );
								}

								attr_TB = null;
								attr_TB = node_Button.Attributes.GetNamedItem( "idx", "" );
								if( attr_TB != null )
								{
									Button.Index = Convert.ToInt32( attr_TB.Value );
								}

								attr_TB = null;
								attr_TB = node_Button.Attributes.GetNamedItem( "tt", "" );
								if( attr_TB != null )
								{
									Button.ToolTipText = attr_TB.Value;
								}

								// Buttons are added in document order; their Index comes from idx,
								// not from their position.
								Tb.Buttons.Add( Button );
							}
						}

						// Add also registers the toolbar in the Guid and name lookups.
						this.Toolbars.Add( Tb );
					}
				}

			}
		}

		public CTBC_Toolbar_List Toolbars
		{
			get{ return m_Toolbars; }
			set{ m_Toolbars = value; }
		}
		private CTBC_Toolbar_List m_Toolbars = new CTBC_Toolbar_List();
	} // CTBC
	#endregion

	#region CTBC_Toolbar_List
	internal class CTBC_Toolbar_List
	{
		/// <summary>
		/// m_Hash maps Guid to toolbar and m_Hash2 maps name to toolbar; m_List keeps the order.
		/// </summary>
		private Hashtable m_Hash;
		private Hashtable m_Hash2;
		private ArrayList m_List;

		public CTBC_Toolbar_List()
		{
			m_List = new ArrayList();
			m_Hash = new Hashtable();
			m_Hash2 = new Hashtable();
		}

		public CTBC_Toolbar this[int Index]
		{
			get{ return (CTBC_Toolbar)m_List[Index]; }
		}

		public int Count
		{
			get{ return m_List.Count; }
		}

		public CTBC_Toolbar this[System.Guid guid]
		{
			get
			{
				CTBC_Toolbar retVal = null;
				try
				{
					// Hashtable returns null for a missing key, so an unknown Guid gives null.
					retVal = (CTBC_Toolbar)m_Hash[guid];
				}
				catch{ retVal = null; }
				return retVal;
			}
		}

		public CTBC_Toolbar this[string name]
		{
			get
			{
				CTBC_Toolbar retVal = null;
				try
				{
					// An unknown name gives null; a null name throws in Hashtable and is caught,
					// so it also gives null.
					retVal = (CTBC_Toolbar)m_Hash2[name];
				}
				catch{ retVal = null; }
				return retVal;
			}
		}

		public void Add( CTBC_Toolbar Toolbar )
		{
			try
			{
				// A toolbar with an empty Guid is not added to the Guid lookup. A duplicate Guid
				// makes Hashtable.Add throw, which is caught, so the first toolbar keeps that key.
				if( Toolbar.Guid != System.Guid.Empty )
				{
					m_Hash.Add( Toolbar.Guid, Toolbar );
				}
			}
			catch{}

			try
			{
				// Empty names are not indexed, and duplicate names keep the first toolbar. A null
				// Name throws, and the exception is caught.
				if( Toolbar.Name.Length > 0 )
				{
					m_Hash2.Add( Toolbar.Name, Toolbar );
				}
			}
			catch{}

			// Every toolbar is appended here, so Count and the int indexer include toolbars that
			// cannot be found by Guid or name.
			m_List.Add( Toolbar );
		}

		/// <summary>
		/// All three collections are emptied together so the lookups never point to toolbars that
		/// are no longer in the list.
		/// </summary>
		public void Clear()
		{
			m_Hash.Clear();
			m_Hash2.Clear();
			m_List.Clear();
		}
	}
	#endregion

	#region CTBC_Toolbar
	internal class CTBC_Toolbar
	{
		private CTBC_Button_List m_Buttons = new CTBC_Button_List();
		private ImageList m_ImageList = null;
		private bool m_Visible = true;
		private string m_Name = "";
		private int m_DockOffset = 0;
		private int m_DockLine = 0;
		/// <summary>
		/// Stays Guid.Empty unless it is set, and such a toolbar is not indexed by Guid in
		/// CTBC_Toolbar_List.
		/// </summary>
		private System.Guid m_Guid;

		#region Properties
		public CTBC_Button_List Buttons
		{
			get{ return m_Buttons; }
			set{ m_Buttons = value; }
		}

		public ImageList ImageList
		{
			get{ return m_ImageList; }
			set{ m_ImageList = value; }
		}

		public string Text
		{
			get
			{ return m_Text; }
			set
			{ m_Text = value; }
		}
		private string m_Text = "";

		public bool Visible
		{
			get{ return m_Visible; }
			set{ m_Visible = value; }
		}

		public int DockOffset
		{
			get{ return m_DockOffset; }
			set{ m_DockOffset = value; }
		}

		public int DockLine
		{
			get{ return m_DockLine; }
			set{ m_DockLine = value; }
		}

		private System.Windows.Forms.DockStyle m_Dock = System.Windows.Forms.DockStyle.Top;

		public Guid Guid
		{
			get{ return m_Guid; }
			set{ m_Guid = value; }
		}

		public string Name
		{
			get{ return m_Name; }
			set{ m_Name = value; }
		}
		#endregion
	}
	#endregion

	#region CTBC_Button_List
	internal class CTBC_Button_List : System.Collections.CollectionBase
	{
		public CTBC_Button this[int Index]
		{
			// CollectionBase.List throws ArgumentOutOfRangeException for an index outside 0 to
			// Count-1.
			get{ return (CTBC_Button)List[Index]; }
		}

		public void Add( CTBC_Button Button )
		{
			List.Add( Button );
		}
	}
	#endregion

	#region CTBC_Button
	/// <summary>
	/// The defaults here, visible with an empty tooltip, are the values the Xml getter leaves out
	/// when it writes the layout.
	/// </summary>
	internal class CTBC_Button
	{
		public bool Visible
		{
			get{ return m_Visible; }
			set{ m_Visible = value; }
		}

		public int ImageIndex
		{
			get{ return m_ImageIndex; }
			set{ m_ImageIndex = value; }
		}

		/// <summary>
		/// Written as idx and read back from it; it identifies the button apart from its position
		/// in CTBC_Button_List.
		/// </summary>
		public int Index
		{
			get{ return m_Index; }
			set{ m_Index = value; }
		}

		public string ToolTipText
		{
			get{ return m_TooltipText; }
			set{ m_TooltipText = value; }
		}
		
		private int m_ImageIndex = 0;
		private bool m_Visible = true;
		private int m_Index = 0;
		private string m_TooltipText = "";
	}
	#endregion
}
