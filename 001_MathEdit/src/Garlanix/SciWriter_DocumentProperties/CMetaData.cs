using System;
using System.Xml;
namespace Garlanix.SciWriter_DocumentProperties
{
	/// <summary>
	/// This class handles meta data. Meta data are parsed from and to Xml snippets (which are stored as Xml attributes in the parser_instruction <meta data=""/>).
	/// This enables us to read and write meta data from instructions.
	/// </summary>
	public class CMetaData
	{
		private CSciWriter_DocumentProperties m_DocumentProperties;

		public CMetaData( CSciWriter_DocumentProperties DocumentProperties)
		{
			m_DocumentProperties = DocumentProperties;
			// Both dates start at the same instant. Later, only their setters and the Xml setter
			// change them.
			m_Date_Created = System.DateTime.Now;
			m_Date_LastUpdated = m_Date_Created;
			// Each instance gets a new GUID, which a guid attribute loaded through Xml replaces
			// with the stored value.
			this.m_Guid = System.Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Get XML
		/// or
		/// Set XML (Initialize from XML)
		/// </summary>
		public string Xml
		{
			get
			{
				// Remains empty if serialization throws, because the catch swallows the error.
				string xml="";
				try
				{
					XmlDocument doc=new XmlDocument();
					XmlNode root=doc.CreateNode(XmlNodeType.Element,"MetaData","");
					//
					XmlAttribute attr;
					attr=doc.CreateAttribute("","author","");
					// All fourteen attributes are written, empty values included, so a loaded
					// snippet from this getter overrides every field.
					attr.Value=m_Author;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","comment","");
					attr.Value=m_Comment;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","copyright","");
					attr.Value=m_Copyright;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","coverage","");
					attr.Value=m_Coverage;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","description","");
					attr.Value=m_Description;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","guid","");
					attr.Value=m_Guid;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","keywords","");
					attr.Value=m_Keywords;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","publisher","");
					attr.Value=m_Publisher;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","subject","");
					attr.Value=m_Subject;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","title","");
					attr.Value=m_Title;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","type","");
					attr.Value=m_Type;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","version","");
					attr.Value=m_Version;
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","dateCreated","");
					// This format keeps whole seconds and no time-zone offset, so a round trip
					// through Xml drops fractions of a second. For example, 10:15:30.750 is stored
					// as 10:15:30.
					attr.Value=XmlConvert.ToString(m_Date_Created,"yyyy-MM-ddTHH:mm:ss");
					root.Attributes.Append(attr);
					//
					attr=doc.CreateAttribute("","dateLastUpdated","");
					attr.Value=XmlConvert.ToString(m_Date_LastUpdated,"yyyy-MM-ddTHH:mm:ss");
					root.Attributes.Append(attr);
					//
					root.Attributes.Append(attr);
					doc.AppendChild(root);
					xml=doc.OuterXml;
				}
				catch
				{}
				return xml;
			}
			set
			{
				string xml="";
				xml=value;
				try
				{
					XmlDocument doc=new XmlDocument();
					// Clearing the resolver stops LoadXml from fetching external DTDs or entities.
					doc.XmlResolver=null;
					doc.LoadXml(xml);
					XmlNode root = doc.DocumentElement;
					XmlNode attr;
					attr=root.Attributes.GetNamedItem("author","");
					if(attr!=null)
					{
						// Fields are set directly, so loading raises no MetaData change event. A
						// missing attribute keeps the current value.
						m_Author=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("comment","");
					if(attr!=null)
					{
						m_Comment=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("copyright","");
					if(attr!=null)
					{
						m_Copyright=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("coverage","");
					if(attr!=null)
					{
						m_Coverage=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("description","");
					if(attr!=null)
					{
						m_Description=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("guid","");
					if(attr!=null)
					{
						m_Guid=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("keywords","");
					if(attr!=null)
					{
						m_Keywords=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("publisher","");
					if(attr!=null)
					{
						m_Publisher=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("subject","");
					if(attr!=null)
					{
						m_Subject=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("title","");
					if(attr!=null)
					{
						m_Title=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("type","");
					if(attr!=null)
					{
						m_Type=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("version","");
					if(attr!=null)
					{
						m_Version=attr.Value;
					}
					//
					attr=root.Attributes.GetNamedItem("dateCreated","");
					if(attr!=null)
					{
						// XmlConvert.ToDateTime throws on text it cannot parse. The outer catch
						// then stops the load, so dateLastUpdated is never read, while the fields
						// assigned above keep their new values.
						m_Date_Created=XmlConvert.ToDateTime(attr.Value);
					}
					//
					attr=root.Attributes.GetNamedItem("dateLastUpdated","");
					if(attr!=null)
					{
						m_Date_LastUpdated=XmlConvert.ToDateTime(attr.Value);
					}
					//
				}
				catch
				{}
			}
		}

		/// <summary>
		/// GUID
		/// </summary>
		private string m_Guid="";
		/// <summary>
		/// Changing the GUID raises no change event, unlike the descriptive text properties.
		/// </summary>
		public string GUID
		{
			get
			{
				return this.m_Guid;
			}
			set
			{
				this.m_Guid=value;
			}
		}

		/// <summary>
		/// Subject
		/// </summary>
		private string m_Subject="";
		public string Subject
		{
			get
			{
				return this.m_Subject;
			}
			set
			{
				this.m_Subject=value;
				// Each descriptive text setter notifies the owner on every assignment, including
				// when the value is unchanged.
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.MetaData);
			}
		}

		/// <summary>
		/// Coverage
		/// </summary>
		private string m_Coverage="";
		public string Coverage
		{
			get
			{
				return this.m_Coverage;
			}
			set
			{
				this.m_Coverage=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.MetaData);
			}
		}

		/// <summary>
		/// Type
		/// </summary>
		private string m_Type="";
		public string Type
		{
			get
			{
				return this.m_Type;
			}
			set
			{
				this.m_Type=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.MetaData);
			}
		}

		/// <summary>
		/// Comment
		/// </summary>
		private string m_Comment="";
		public string Comment
		{
			get
			{
				return this.m_Comment;
			}
			set
			{
				this.m_Comment=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.MetaData);
			}
		}

		/// <summary>
		/// Author
		/// </summary>
		private string m_Author="";
		public string Author
		{
			get
			{
				return this.m_Author;
			}
			set
			{
				this.m_Author=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.MetaData);
			}
		}

		/// <summary>
		/// Title
		/// </summary>
		private string m_Title="unknown";
		/// <summary>
		/// Starts as unknown rather than empty, so an untitled document still has a title until one
		/// is set or loaded.
		/// </summary>
		public string Title
		{
			get
			{
				return this.m_Title;
			}
			set
			{
				this.m_Title=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.MetaData);
			}
		}

		/// <summary>
		/// Publisher
		/// </summary>
		private string m_Publisher="";
		public string Publisher
		{
			get
			{
				return this.m_Publisher;
			}
			set
			{
				this.m_Publisher=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.MetaData);
			}
		}

		/// <summary>
		/// Keywords
		/// </summary>
		private string m_Keywords="";
		public string Keywords
		{
			get
			{
				return this.m_Keywords;
			}
			set
			{
				this.m_Keywords=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.MetaData);
			}
		}

		/// <summary>
		/// Description
		/// </summary>
		private string m_Description="";
		public string Description
		{
			get
			{
				return this.m_Description;
			}
			set
			{
				this.m_Description=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.MetaData);
			}
		}

		/// <summary>
		/// Copyright
		/// </summary>
		private string m_Copyright="";
		public string Copyright
		{
			get
			{
				return this.m_Copyright;
			}
			set
			{
				this.m_Copyright=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.MetaData);
			}
		}

		/// <summary>
		/// Version
		/// </summary>
		private string m_Version="1.0";
		/// <summary>
		/// Starts as 1.0. The value is free text and is never parsed or checked.
		/// </summary>
		public string Version
		{
			get
			{
				return this.m_Version;
			}
			set
			{
				this.m_Version=value;
				m_DocumentProperties.FireEvent(enum_DocumentProperties_Changed.MetaData);
			}
		}

		/// <summary>
		/// Date_Created
		/// </summary>
		private DateTime m_Date_Created;
		/// <summary>
		/// Date changes, like GUID changes, raise no MetaData event.
		/// </summary>
		public DateTime Date_Created
		{
			get
			{
				return this.m_Date_Created;
			}
			set
			{
				this.m_Date_Created=value;
			}
		}

		/// <summary>
		/// Date_LastUpdated
		/// </summary>
		private DateTime m_Date_LastUpdated;
		/// <summary>
		/// Nothing here advances this date when other properties change; only this setter and the
		/// Xml setter assign it.
		/// </summary>
		public DateTime Date_LastUpdated
		{
			get
			{
				return this.m_Date_LastUpdated;
			}
			set
			{
				this.m_Date_LastUpdated=value;
			}
		}

	}
}
