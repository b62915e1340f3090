/*
 * Holds a document's general output settings (template path, DOCTYPE line, XSLT and CSS
 * references, preferred MathML renderer) and converts them to and from one GeneralProperties XML
 * element. The Xml getter writes the template, DOCTYPE, stylesheet and renderer values as
 * attributes, and the Xml setter reads the same attribute names back into the fields. Every public
 * setter except TemplateFile, FileLocation and MathAsImages calls FireEvent on the owning
 * CSciWriter_DocumentProperties with GeneralProperties. Loading through Xml writes the fields
 * directly and fires nothing. The owner passed to the constructor must be non-null before any of
 * the notifying setters is used.
 */
using System;
using System.Xml;
namespace Garlanix.SciWriter_DocumentProperties
{
	/// <summary>
	/// This class handles general settings, like the preferred MathML renderer, the XSLT or CSS used for translation, general comments, and a possible template
	/// file.
	/// </summary>
	public class CGeneral_Properties
	{
		private string m_TemplateFile="";	// Template file if needed
		private string m_FileLocation="";	// File location
		private string[] m_Comment;			// Comment array
		private bool m_bMathAsImages=false;	// flag that indicates whether math should use image replacements.
		private CSciWriter_DocumentProperties m_DocumentProperties;
		
		/// <summary>
		/// The DOCTYPE and stylesheet defaults are kept as complete markup lines. Xml writes and
		/// reads them as plain attribute values, so a loaded value replaces the whole line, not
		/// just a URI.
		/// </summary>
		private string m_DocTypeDeclaration="<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.1 plus MathML 2.0//EN\"  \"http://www.w3.org/Math/DTD/mathml2/xhtml-math11-f.dtd\">";
		private string m_XSLT_Reference="<?xml-stylesheet type=\"text/xsl\" href=\"http://www.w3.org/Math/XSL/pmathml.xsl\"?>";
		private string m_CSS_Reference="";
		/// <summary>
		/// Used until a preferedMathMLRenderer attribute is loaded or the property is set.
		/// </summary>
		private enum_PreferedMathMLRenderer m_PreferedMathMLRenderer=enum_PreferedMathMLRenderer.mathplayer_dl;
		//
		//----------------------------------------------------------------------------------
		public CGeneral_Properties(CSciWriter_DocumentProperties DocumentProperties)
		{
			m_DocumentProperties = DocumentProperties;
		}
		

		//----------------------------------------------------------------------------------
		/// <summary>
		/// Xml
		/// </summary>
		public string Xml
		{
			//----------------------------------------------------------------------------------
			get
			{
				// Stays empty if building the element throws, because the catch below swallows the
				// error.
				string xml="";
				try
				{
					XmlDocument doc=new XmlDocument();
					// The root and its attributes use no namespace, which is why the setter looks
					// them up with an empty namespace argument.
					XmlNode root=doc.CreateNode(XmlNodeType.Element,"GeneralProperties","");
					//
					XmlAttribute attr;
					// TemplateFile is written even when empty, so the produced element carries the
					// template, dtd, xslt, css and preferedMathMLRenderer attributes together.
					attr=doc.CreateAttribute("","template","");
					attr.Value=this.TemplateFile;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","dtd","");
					attr.Value=this.Document_Type_Declaration;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","xslt","");
					attr.Value=this.XSLT_Stylesheet;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","css","");
					attr.Value=this.CSS_Stylesheet;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","preferedMathMLRenderer","");
					// Maps each enum member to the text token that the setter's switch turns back
					// into the same member. A value outside these cases leaves the attribute as
					// the empty string CreateAttribute starts with.
					switch(m_PreferedMathMLRenderer)
					{
						case enum_PreferedMathMLRenderer._null:
							attr.Value="null";
							break;
						case enum_PreferedMathMLRenderer.none:
							attr.Value="none";
							break;
						case enum_PreferedMathMLRenderer.css:
							attr.Value="css";
							break;
						case enum_PreferedMathMLRenderer.mathplayer:
							attr.Value="mathplayer";
							break;
						case enum_PreferedMathMLRenderer.mathplayer_dl:
							attr.Value="mathplayer_dl";
							break;
						case enum_PreferedMathMLRenderer.techexplorer:
							attr.Value="techexplorer";
							break;
						case enum_PreferedMathMLRenderer.techexplorer_plugin:
							attr.Value="techexplorer_plugin";
							break;
					}
					root.Attributes.Append(attr);
					root.Attributes.Append(attr);
					//
					doc.AppendChild(root);
					xml=doc.OuterXml;
				}
				catch
				{}
				return xml;
			}
			//----------------------------------------------------------------------------------
			set
			{
				string xml="";
				xml=value;
				try
				{
					XmlDocument doc=new XmlDocument();
					// Malformed input makes LoadXml throw before any field is touched, and the
					// empty catch keeps every setting as it was. An attribute missing from the
					// element leaves its field unchanged, so a partial snippet overrides only what
					// it names.
					doc.LoadXml(xml);
					XmlNode root = doc.DocumentElement;
					XmlNode attr;
					attr=root.Attributes.GetNamedItem("template","");
					if(attr!=null)
					{
						// Fields are assigned directly rather than through the properties, so
						// loading raises no GeneralProperties change event.
						m_TemplateFile=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("dtd","");
					if(attr!=null)
					{
						m_DocTypeDeclaration=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("xslt","");
					if(attr!=null)
					{
						m_XSLT_Reference=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("css","");
					if(attr!=null)
					{
						m_CSS_Reference=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("preferedMathMLRenderer","");
					if(attr!=null)
					{
						// The string switch is case-sensitive. An unrecognised token such as
						// MathPlayer falls to default and becomes none, replacing the previous
						// renderer instead of keeping it.
						switch(attr.Value)
						{
							case "null":
								m_PreferedMathMLRenderer=enum_PreferedMathMLRenderer._null;
								break;
							case "none":
								m_PreferedMathMLRenderer=enum_PreferedMathMLRenderer.none;
								break;
							case "css":
								m_PreferedMathMLRenderer=enum_PreferedMathMLRenderer.css;
								break;
							case "mathplayer":
								m_PreferedMathMLRenderer=enum_PreferedMathMLRenderer.mathplayer;
								break;
							case "mathplayer_dl":
								m_PreferedMathMLRenderer=enum_PreferedMathMLRenderer.mathplayer_dl;
								break;
							case "techexplorer":
								m_PreferedMathMLRenderer=enum_PreferedMathMLRenderer.techexplorer;
								break;
							case "techexplorer_plugin":
								m_PreferedMathMLRenderer=enum_PreferedMathMLRenderer.techexplorer_plugin;
								break;
							default:
								m_PreferedMathMLRenderer=enum_PreferedMathMLRenderer.none;
								break;
						}
					}
				}
				catch
				{}
			}
			//----------------------------------------------------------------------------------
		}

		//----------------------------------------------------------------------------------
		/// <summary>
		/// TemplateFile
		/// </summary>
		public string TemplateFile
		{
			get
			{
				return this.m_TemplateFile;
			}
			// Unlike the DOCTYPE, stylesheet, renderer and comment setters, changing the template
			// raises no change event.
			set
			{
				this.m_TemplateFile=value;
			}
		}
		//----------------------------------------------------------------------------------
		/// <summary>
		/// FileLocation
		/// </summary>
		public string FileLocation
		{
			// Write-only and silent: there is no getter, no event is fired, and Xml does not
			// include this value.
			set
			{
				this.m_FileLocation=value;
			}
		}
		//----------------------------------------------------------------------------------
		/// <summary>
		/// MathAsImages
		/// </summary>
		public bool MathAsImages
		{
			// Like FileLocation, it has no getter, fires no event and is not part of Xml.
			set
			{
				this.m_bMathAsImages=value;
			}
		}
		//----------------------------------------------------------------------------------

		/// <summary>
		/// Document Type Declaration
		/// </summary>
		public string Document_Type_Declaration
		{
			get
			{
				return this.m_DocTypeDeclaration;
			}
			set
			{
				this.m_DocTypeDeclaration=value;
				// The owner is notified on every assignment, even when the new value equals the
				// old one.
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.GeneralProperties);
			}
		}

		/// <summary>
		/// XSLT stylesheet reference
		/// </summary>
		public string XSLT_Stylesheet
		{
			get
			{
				return this.m_XSLT_Reference;
			}
			set
			{
				this.m_XSLT_Reference=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.GeneralProperties);
			}
		}

		/// <summary>
		/// CSS stylesheet reference
		/// </summary>
		public string CSS_Stylesheet
		{
			get
			{
				return this.m_CSS_Reference;
			}
			set
			{
				this.m_CSS_Reference=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.GeneralProperties);
			}
		}

		/// <summary>
		/// Preferred MathML renderer
		/// </summary>
		public enum_PreferedMathMLRenderer PreferedMathMLRenderer
		{
			get
			{
				return this.m_PreferedMathMLRenderer;
			}
			set
			{
				this.m_PreferedMathMLRenderer=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.GeneralProperties);
			}
		}

		
		/// <summary>
		/// Comment
		/// </summary>
		public string[] Comment
		{
			get
			{
				return this.m_Comment;
			}
			set
			{
				// The array reference is stored as given, so later edits to its elements change
				// this property without raising the event. The comment is not part of Xml either.
				this.m_Comment=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.GeneralProperties);
			}
		}
	}
}
