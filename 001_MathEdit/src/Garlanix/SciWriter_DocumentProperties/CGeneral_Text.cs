/*
 * Holds the default text formatting (font family, CSS fallback families, font size, text indent,
 * first-line indent flag) and serializes it to a GeneralText XML element. get_Xml writes every
 * attribute when given no reference instance. Given a reference, it writes only the attributes
 * that differ and returns an empty string when none differ, so callers can skip storing it. The
 * Xml setter routes the font family and first-indent values through their property setters, which
 * notify the owning CSciWriter_DocumentProperties with GeneralText, and assigns the other values
 * straight to fields. Font_Families_CSS combines the primary and fallback families into a
 * comma-separated CSS list.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
namespace Garlanix.SciWriter_DocumentProperties
{
	/// <summary>
	/// CGeneral_Text contains the font-specific formatting definitions for the default text.
	/// </summary>
	public class CGeneral_Text
	{
		private CSciWriter_DocumentProperties m_DocumentProperties;
		private string m_Font="Times New Roman";
		private string m_Font_Alternative="times";	// Fallback Font-Family acoording to CSS
		/// <summary>
		/// Font_Size and Xml store this number exactly as given. This class does no unit conversion
		/// on it.
		/// </summary>
		private float m_FontSize=14.25f;
		/// <summary>
		/// Only the Xml setter can change this, because Text_Indent has no setter.
		/// </summary>
		private float m_TextIndent=1.5f;
		private bool m_FirstIndent=false;
		//---------------------------------------------
		
		//----------------------------------//
		//-----------Constructor------------//
		//----------------------------------//
		public CGeneral_Text(CSciWriter_DocumentProperties DocumentProperties)
		{
			m_DocumentProperties = DocumentProperties;
		}
		//---------------------------------//
		//--------Member Functions---------//
		//---------------------------------//
		/// <summary>
		/// Get XML for storage. "" on failure, so empty strings will not be stored.  Font sizes are pt
		/// </summary>
		public string get_Xml_for_Storage(CGeneral_Text General_Text_REF)
		{
			// Passing a reference instance limits the output to values that differ from it;
			// passing null writes every attribute.
			return get_Xml(General_Text_REF);
		}
		public string get_Xml(CGeneral_Text General_Text_REF)
		{
			// Remains empty if building the XML throws, because the catch swallows the error.
			string xml="";
			try
			{
				XmlDocument doc=new XmlDocument();
				XmlNode root=doc.CreateNode(XmlNodeType.Element,"GeneralText","");
				//
				XmlAttribute attr;
				// Each attribute is written when there is no reference or its value differs. For
				// example, if both instances have Font_Size 14.25 and only Font_Family differs,
				// the element holds just fontFamily.
				if(General_Text_REF==null || General_Text_REF.Font_Family!=this.Font_Family)
				{
					attr=doc.CreateAttribute("","fontFamily","");
					attr.Value=this.Font_Family;
					root.Attributes.Append(attr);
				}
				//
				
				if(General_Text_REF==null || General_Text_REF.Font_Family_Alternatives!=this.Font_Family_Alternatives)
				{
					attr=doc.CreateAttribute("","fontFamily_alt","");
					// Reads the same field that Font_Family_Alternatives returns, so the compared
					// value and the written value agree.
					attr.Value=this.m_Font_Alternative;
					root.Attributes.Append(attr);
				}
				//
				if(General_Text_REF==null || General_Text_REF.First_Indent!=this.First_Indent)
				{
					attr=doc.CreateAttribute("","firstIndent","");
					// bool.ToString gives True or False, which Convert.ToBoolean in the setter
					// accepts.
					attr.Value=this.m_FirstIndent.ToString();
					root.Attributes.Append(attr);
				}
				//
				
				if(General_Text_REF==null || General_Text_REF.Font_Size!=this.Font_Size)
				{
					string s="";
					// CConvert.float2string here and string2float in the setter form the round
					// trip for the two numeric attributes.
					s=CConvert.float2string(this.Font_Size);
					attr=doc.CreateAttribute("","fontSize","");
					attr.Value=s;
					root.Attributes.Append(attr);
				}
				//
				if(General_Text_REF==null || General_Text_REF.Text_Indent!=this.Text_Indent)
				{
					string txt="";
					txt=CConvert.float2string(this.Text_Indent);
					attr=doc.CreateAttribute("","textIndent","");
					attr.Value=txt;
					root.Attributes.Append(attr);
				}
				//
				doc.AppendChild(root);
				xml=doc.OuterXml;
				// With a reference, an element without attributes means nothing differs, so the
				// empty string is returned instead. With a null reference the full element is
				// kept.
				if(General_Text_REF!=null && doc.DocumentElement!=null && doc.DocumentElement.Attributes.Count==0)
				{
					xml="";
				}
			}
			catch
			{}
			return xml;
		}
		//
		/// <summary>
		/// Xml of CGeneral_Text_DocumentProperties - Font sizes are pt
		/// </summary>
		public string Xml
		{
			//----------------------------------------------------------------------------------
			get
			{
				return this.get_Xml(null);
			}
			//----------------------------------------------------------------------------------
			set
			{
				string xml="";
				xml=value;
				try
				{
					XmlDocument doc=new XmlDocument();
					// Clearing the resolver stops LoadXml from fetching external DTDs or entities
					// that the input refers to.
					doc.XmlResolver=null;
					doc.LoadXml(xml);
					XmlNode root = doc.DocumentElement;
					XmlNode attr=null;
					attr=root.Attributes.GetNamedItem("fontFamily","");
					if(attr!=null)
					{
						// Goes through the property, so this raises a GeneralText change event.
						// fontFamily_alt, fontSize and textIndent below are written to fields
						// without one.
						Font_Family=attr.Value;
					}
					attr=null;
					attr=root.Attributes.GetNamedItem("firstIndent","");
					if(attr!=null)
					{
						bool b=false;
						try
						{
							// An unparsable value becomes false instead of aborting the rest of
							// the load.
							b=Convert.ToBoolean(attr.Value);
						}
						catch
						{}
						First_Indent=b;
					}
					//
					attr=null;
					attr=root.Attributes.GetNamedItem("fontFamily_alt","");
					if(attr!=null)
					{
						m_Font_Alternative=attr.Value;
					}
					//
					attr=null;
					attr=root.Attributes.GetNamedItem("fontSize","");
					if(attr!=null)
					{
						// If string2float throws, the outer catch ends the load here and
						// textIndent is never read.
						m_FontSize=CConvert.string2float(attr.Value);
					}
					//
					attr=null;
					attr=root.Attributes.GetNamedItem("textIndent","");
					if(attr!=null)
					{
						m_TextIndent=CConvert.string2float(attr.Value);
					}
				}
				catch
				{}
			}
		}
		//---------------------------------//
		//--------Public Properties--------//
		//---------------------------------//
		/// <summary>
		/// Font_Family
		/// </summary>
		public string Font_Family
		{
			get
			{
				return this.m_Font;
			}
			set
			{
				this.m_Font=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.GeneralText);
			}
		}
		//---------------------------------//
		/// <summary>
		/// Font alternative family
		/// </summary>
		public string Font_Family_Alternatives
		{
			get
			{
				return this.m_Font_Alternative;
			}
			set
			{
				this.m_Font_Alternative=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.GeneralText);
			}
		}
		//---------------------------------//
		/// <summary>
		/// Font_Families_CSS - font family and alternatives as a CSS font-family list
		/// </summary>
		public string Font_Families_CSS
		{
			get
			{
				// Stays empty if Font_Family or the alternatives are null, since Trim then throws
				// and the catch swallows it.
				string f="";
				try
				{
					string fs=Font_Family;
					string fa=Font_Family_Alternatives;
					fs=fs.Trim();
					// A name containing a space is wrapped in double quotes for CSS. For example,
					// Times New Roman becomes "Times New Roman".
					if(fs.IndexOf(" ",0,fs.Length)!=-1)
					{
						fs="\""+fs+"\"";
					}
					f=fs;
					fs="";
					fa=fa.Trim();
					if(fa.Length>0)
					{
						// The split yields at most 10 pieces, so anything after the ninth comma
						// stays in the tenth piece, commas included. Empty pieces, as in
						// times,,serif, are dropped. Example: primary Times New Roman with
						// alternatives times, serif gives "Times New Roman",times,serif.
						foreach(string s in fa.Split(new char[]{','},10))
						{
							fs=s;
							fs=fs.Trim();
							if(fs.IndexOf(" ",0,fs.Length)!=-1)
							{
								fs="\""+fs+"\"";
							}
							if(fs.Length>0)
							{
								f+=",";
								f+=fs;
							}
						}
					}
				}
				catch
				{}
				return f;
			}
		}
		//---------------------------------//
		/// <summary>
		/// Font_Size - Font sizes are pt - Stored as internal value in px
		/// </summary>
		public float Font_Size
		{
			get
			{
				return this.m_FontSize;
			}
			set
			{
				this.m_FontSize=value;
				// The owner is notified on every assignment, even when the size is unchanged.
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.GeneralText);
			}
		}
		//---------------------------------//

		//---------------------------------//
		/// <summary>
		/// Text_Indent
		/// </summary>
		public float Text_Indent
		{
			// Read-only here; the indent changes only by loading Xml.
			get
			{
				return this.m_TextIndent;
			}
		}
		//---------------------------------//
		/// <summary>
		/// First_Indent
		/// </summary>
		public bool First_Indent
		{
			get
			{
				return this.m_FirstIndent;
			}
			set
			{
				this.m_FirstIndent=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.GeneralText);
			}
		}
		//---------------------------------//
	}
}
