/*
 * Holds editor-wide display options (math and theorem-tag colors, text width in pixels, a ruler
 * flag) and converts them to and from a SciWriterOptions XML element. get_Xml writes every
 * attribute when given no reference instance. Given a reference, it writes only the attributes
 * that differ and returns an empty string when none differ. Setters notify the owning
 * CSciWriter_DocumentProperties: both colors under Headings, TextWidth under TextWidth_Changed and
 * ShowRuler under ShowRuler_Changed. The Xml setter goes through the color and width setters but
 * assigns the ruler flag directly.
 */
using System;
using System.Xml;
namespace Garlanix.SciWriter_DocumentProperties
{
	/// <summary>
	/// This class encapsulates the global SciWriter settings like the default color for math.
	/// </summary>
	public class CSciWriter_Options
	{
		private CSciWriter_DocumentProperties m_DocumentProperties;
		private System.Drawing.Color m_MathColor=System.Drawing.Color.Firebrick;
		private System.Drawing.Color m_TheoremTagColor=System.Drawing.Color.Blue;
		/// <summary>
		/// The setter clamps the width, so the field stays within 50..10000. The default 800 lies
		/// inside that range.
		/// </summary>
		private Int32 m_TextWidth=800;
		private bool m_ShowRuler=false;
		//----------------------------------------------------------------------------------
		public CSciWriter_Options(CSciWriter_DocumentProperties DocumentProperties)
		{
			m_DocumentProperties = DocumentProperties;
		}


		//----------------------------------------------------------------------------------
		/// <summary>
		/// Math_Color
		/// </summary>
		public System.Drawing.Color Math_Color
		{
			get
			{
				return this.m_MathColor;
			}
			set
			{
				this.m_MathColor=value;
				// Color changes are reported under Headings; there is no separate color event.
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Headings);
			}
		}
		//----------------------------------------------------------------------------------
		/// <summary>
		/// TheoremTag_Color
		/// </summary>
		public System.Drawing.Color TheoremTag_Color
		{
			get
			{
				return this.m_TheoremTagColor;
			}
			set
			{
				this.m_TheoremTagColor=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.Headings);
			}
		}
		//----------------------------------------------------------------------------------
		/// <summary>
		/// TextWidth (in Pixels)
		/// </summary>
		public Int32 TextWidth
		{
			get
			{
				// Return textwidth in PIXELS.
				// Default value is 800.
				// The minimum width is currently defined to be 50 pixels.
				// The maximum width is currently defined to be 10000 pixels.
				Int32 ret=800;
				try
				{
					ret=this.m_TextWidth;
				}
				catch{}
				// Filterfunction for non valid values
				if(ret<50)
				{
					ret=50;
				}
				if(ret>10000)
				{
					ret=10000;
				}
				// Returns a value in 50..10000 even if the field somehow held one outside it. For
				// example, 30 reads as 50.
				return ret;
			}
			set
			{
				// Set textwidth in PIXELS.
				// Values outside the range 50..10000 are clamped to that range.
				Int32 temp=800;
				try
				{
					temp=value;
				}
				catch{}
				// Filterfunction for non valid values
				if(temp<50)
				{
					temp=50;
				}
				if(temp>10000)
				{
					temp=10000;
				}
				// Clamping happens before storage, so 20 is kept as 50 and 12000 as 10000. The
				// event fires even when the stored value does not change.
				m_TextWidth=temp;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.TextWidth_Changed);
			}
		}
		//----------------------------------------------------------------------------------
		/// <summary>
		/// ShowRuler
		/// </summary>
		public bool ShowRuler
		{
			set
			{
				// Write-only. The flag is read back only by get_Xml when serializing.
				this.m_ShowRuler=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.ShowRuler_Changed);
			}
		}
		
		//----------------------------------------------------------------------------------
		/// <summary>
		/// Get XML for storage. "" on failure, so empty strings will not be stored. 
		/// </summary>
		public string get_Xml_for_Storage(CSciWriter_Options SciWriter_Options_REF)
		{
			// Passing a reference instance limits the output to values that differ from it;
			// passing null writes every attribute.
			return get_Xml(SciWriter_Options_REF);
		}
		public string get_Xml(CSciWriter_Options SciWriter_Options_REF)
		{
			string xml="";
			try
			{
				XmlDocument doc=new XmlDocument();
				XmlNode root=doc.CreateNode(XmlNodeType.Element,"SciWriterOptions","");
				//
				XmlAttribute attr;
				// Each attribute is emitted only when there is no reference or this instance's
				// value differs from the reference's.
				if(SciWriter_Options_REF==null || SciWriter_Options_REF.Math_Color!=this.Math_Color)
				{
					attr=doc.CreateAttribute("","MathColor","");
					// ColorTranslator.ToHtml produces the HTML color text that
					// ColorTranslator.FromHtml reads back in the setter.
					attr.Value=System.Drawing.ColorTranslator.ToHtml(this.Math_Color);
					root.Attributes.Append(attr);
				}
				//
				if(SciWriter_Options_REF==null || SciWriter_Options_REF.TheoremTag_Color!=this.TheoremTag_Color)
				{
					attr=doc.CreateAttribute("","TheoremTagColor","");
					attr.Value=System.Drawing.ColorTranslator.ToHtml(this.TheoremTag_Color);
					root.Attributes.Append(attr);
				}
				//
				if(SciWriter_Options_REF==null || SciWriter_Options_REF.m_TextWidth!=this.m_TextWidth)
				{
					attr=doc.CreateAttribute("","TextWidth","");
					try
					{
						attr.Value=m_TextWidth.ToString();
					}
					catch{}
					root.Attributes.Append(attr);
				}
				//
				if(SciWriter_Options_REF==null || SciWriter_Options_REF.m_ShowRuler!=this.m_ShowRuler)
				{
					attr=doc.CreateAttribute("","ShowRuler","");
					try
					{
						attr.Value=m_ShowRuler.ToString();
					}
					catch{}
					root.Attributes.Append(attr);
				}
				//
				doc.AppendChild(root);
				xml=doc.OuterXml;
				// With a reference, no attributes means no difference, so the empty string tells
				// the caller there is nothing to store.
				if(SciWriter_Options_REF!=null && doc.DocumentElement!=null && doc.DocumentElement.Attributes.Count==0)
				{
					xml="";
				}
			}
			catch
			{}
			return xml;
		}
		/// <summary>
		/// Xml
		/// </summary>
		public string Xml
		{
			get
			{
				return get_Xml(null);
			}
			set
			{
				string xml="";
				xml=value;
				try
				{
					XmlDocument doc=new XmlDocument();
					// LoadXml throws on malformed input, and the catch then leaves every option as
					// it was.
					doc.LoadXml(xml);
					XmlNode root = doc.DocumentElement;
					XmlNode attr;
					//
					attr=root.Attributes.GetNamedItem("MathColor","");
					if(attr!=null)
					{
						// Goes through the property, so a Headings event fires. An unreadable
						// color makes FromHtml throw, and the outer catch ends the load before
						// width and ruler are applied.
						Math_Color=System.Drawing.ColorTranslator.FromHtml(attr.Value);
					}
					//
					attr=root.Attributes.GetNamedItem("TheoremTagColor","");
					if(attr!=null)
					{
						TheoremTag_Color=System.Drawing.ColorTranslator.FromHtml(attr.Value);
					}
					//
					attr=root.Attributes.GetNamedItem("TextWidth","");
					// Unlike the colors, a missing or unparsable TextWidth is not ignored. The
					// width resets to 800 and goes through the clamping setter, which fires
					// TextWidth_Changed.
					Int32 text_width=800;
					if(attr!=null)
					{
						try
						{
							text_width=Convert.ToInt32(attr.Value);
						}
						catch
						{}
					}
					TextWidth=text_width;
					//
					attr=root.Attributes.GetNamedItem("ShowRuler","");
					bool show_ruler=false;
					if(attr!=null)
					{
						try
						{
							show_ruler=Convert.ToBoolean(attr.Value);
						}
						catch
						{}
					}
					// A missing or invalid ShowRuler resets the flag to false. It is assigned to
					// the field, so no ShowRuler_Changed event fires during loading.
					m_ShowRuler=show_ruler;
				}
				catch
				{}
			}
		}
		//----------------------------------------------------------------------------------

	}
}
