/*
 * Validates XML text against XML schemas and records the failure's message, line and position for
 * callers. One constructor loads a single schema from an embedded resource and the other loads two
 * schema files from a folder; both fill one shared schema collection. If loading cannot start, the
 * collection stays null and every validation returns false. ValidateXHTML reads the text through a
 * schema-validating reader, checks the root element's name and namespace, and stops at the first
 * problem. Schema-load problems and validation problems use separate flags, which Error combines.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.IO;


namespace VALIDATION
{
	public class CXHTMLValidation
	{   private MathEdit.enumApplication m_Application = MathEdit.enumApplication.SciWriter;
	
		private int m_Line = 0;
		private int m_Pos = 0;
		private string m_Error = "";
		private bool m_bValid = true;
		private bool m_bValidSchema = true;

		private string m_SchemaPath = "";
		private string m_XHTMLSchema = "";
		private string m_MathMLSchema = "";

		/// <summary>
		/// Null until a constructor finds its schema source; ValidateXHTML tests it before doing
		/// anything else.
		/// </summary>
		private XmlSchemaCollection m_SchemaCollection = null;

		public CXHTMLValidation(string MathMLSchema, MathEdit.enumApplication application)
		{	this.m_Application = application;

			// Resource names are prefixed with "Garlanix.MCoreLib.", so the schema must be embedded
			// under that name in the executing assembly.
			System.IO.Stream stream = loadSchemaFromResource ("Garlanix.MCoreLib." + MathMLSchema);

			// A missing resource leaves no collection and sets no error text.
			if(stream != null)
			{	this.m_SchemaCollection = new System.Xml.Schema.XmlSchemaCollection();

				m_bValid = true;
				m_bValidSchema = true;

				LoadValidationFile (MathMLSchema, stream);
			}
		}


		public CXHTMLValidation( string schemaPath, string XHTMLSchema, string MathMLSchema, MathEdit.enumApplication application )
		{	string xhtmlPath = "";
			string mathmlPath = "";

			this.m_SchemaPath = schemaPath;
			this.m_XHTMLSchema = XHTMLSchema;
			this.m_MathMLSchema = MathMLSchema;

			xhtmlPath = this.m_SchemaPath + "\\" + this.m_XHTMLSchema;
			mathmlPath = this.m_SchemaPath + "\\" + this.m_MathMLSchema;

			FileInfo fileXHTML = new FileInfo( xhtmlPath );
			FileInfo fileMathML = new FileInfo( mathmlPath );

			// Both files must exist; if either one is missing, neither is loaded. The two schemas
			// go into the same collection in this order.
			if(fileXHTML.Exists && fileMathML.Exists)
			{	this.m_SchemaCollection = new System.Xml.Schema.XmlSchemaCollection();

				m_bValid = true;
				m_bValidSchema = true;

				LoadValidationFile( xhtmlPath );
				LoadValidationFile( mathmlPath );
			}
		}


		/// <summary>
		/// Reads the whole file with the given encoding and returns ValidateXHTML's result for its
		/// text. An unreadable or empty file returns false, and so does a missing schema
		/// collection.
		/// </summary>
		public bool ValidateXHTML_FromFile(string file, Encoding encoding, int lineNumber)				
		{   m_bValid = true;

			if(m_SchemaCollection != null)
			{	string sFileContent = "";
	
				try
				{	StreamReader sr = new StreamReader(file, encoding);
					sFileContent = sr.ReadToEnd();
					sr.Close();
				}
				catch{ m_bValid = false;}
				
				if(sFileContent.Length == 0)
				{	m_bValid = false; }
				else
				{	return ValidateXHTML(sFileContent); }
			}					

			return m_SchemaCollection != null && m_bValid;
		}

		/// <summary>
		/// The message and location are cleared below, so schema-load messages must be read before
		/// the first call.
		/// </summary>
		public bool ValidateXHTML(string sXML)
		{	bool bResult = false;

			m_bValid = true;

			if(m_SchemaCollection != null)
			{	sXML = sXML.Replace("&", "@");

				m_Error = "";
				m_Line = 0; 
				m_Pos = 0;

				XmlTextReader xmlTextReader = null;

				// The text is read as an element fragment with its own namespace context, not as a
				// full document.
				NameTable nameTable = new NameTable();
				XmlNamespaceManager nsManager = new XmlNamespaceManager(nameTable);
				XmlParserContext xmlParserContext=new XmlParserContext(null, nsManager, null, XmlSpace.None);

				//*****************************
				// String
				//*****************************
				xmlTextReader = new XmlTextReader(sXML, XmlNodeType.Element, xmlParserContext);

				XmlValidatingReader xmlValidatingReader = new XmlValidatingReader( xmlTextReader );

				xmlValidatingReader.Schemas.Add(m_SchemaCollection);

				xmlValidatingReader.ValidationType = ValidationType.Schema;

				// ValidationError clears m_bValid on any event.
				xmlValidatingReader.ValidationEventHandler += new ValidationEventHandler(ValidationError);

				bool bDocumentRoot = false;
				string sDocumentRootElement = "";
				string sDocumentRootNamespace = "";

                // The flag is tested after each Read, so a validation event raised while a node is
                // read ends the loop before that node is checked.
                try
				{	while(xmlValidatingReader.Read() && m_bValid)
					{	if(bDocumentRoot == false)
						{	try
							{	if(xmlValidatingReader.NodeType == XmlNodeType.Element)
								{	sDocumentRootElement = xmlValidatingReader.Name.ToString();
									sDocumentRootNamespace = xmlValidatingReader.NamespaceURI.ToString();
	
									// Name is the qualified name, so a prefixed root such as
									// m:math fails the name test. Name and namespace are tested
									// separately, so one wrong root can add two messages. Line and
									// position are set to 0 because these problems have no single
									// location. The other application value accepts only a math
									// root in the MathML namespace, and any other value skips
									// these checks.
									if(this.m_Application == MathEdit.enumApplication.SciWriter)
									{	if(sDocumentRootElement != "html" && sDocumentRootElement != "math")
										{	m_Error += "The document root element [" + sDocumentRootElement + "] is not valid.";

											m_Line = 0;
											m_Pos = 0;

											m_bValid = false;
										}

										if(sDocumentRootNamespace != "http://www.w3.org/1999/xhtml" && sDocumentRootNamespace != "http://www.w3.org/1998/Math/MathML")
										{	m_Error += "The document root namespace [" + sDocumentRootNamespace + "] is not valid.";

											m_Line = 0;
											m_Pos = 0;

											m_bValid = false;
										}
									}
									else if(this.m_Application == MathEdit.enumApplication.MathML_NET_Control)
									{	if(sDocumentRootElement != "math")
										{	m_Error += "The document root element [" + sDocumentRootElement + "] is not valid.";

											m_Line = 0;
											m_Pos = 0;

											m_bValid = false;

									}

										if(sDocumentRootNamespace != "http://www.w3.org/1998/Math/MathML")
										{	m_Error += "The document root namespace [" + sDocumentRootNamespace + "] is not valid.";

											m_Line = 0;
											m_Pos = 0;

											m_bValid = false;
										}
									}

									// This is set even when the root failed, so later elements are
									// never root-checked.
									bDocumentRoot = true;
								}
							}
							catch{}
						}
					}
				}
				catch(XmlException xml_exc)
				{	m_Error += System.Environment.NewLine + xml_exc.Message + System.Environment.NewLine;
					// Errors in the XML's form arrive here as exceptions, not events; their
					// message is appended and their location kept.
					m_Line = xml_exc.LineNumber;
					m_Pos  = xml_exc.LinePosition;
					m_bValid = false;
				}

				xmlValidatingReader.Close();

				bResult  = m_bValid;
			}



			return bResult;
		}

		/// <summary>
		/// True when the last schema load or the last validation failed.
		/// </summary>
		public bool Error
		{   get
			{	if(m_bValidSchema == true && m_bValid == true)
				{	return false; }

				return true;
			}
		}


		public string ErrorText
		{   get { return m_Error; }
		}


		public int Line
		{   get { return this.m_Line; }
		}


		public int Pos
		{   get { return this.m_Pos; }
		}


		/// <summary>
		/// Looks the name up in the executing assembly's manifest; an unknown name gives null, and
		/// any exception is swallowed and also gives null.
		/// </summary>
		public static System.IO.Stream loadSchemaFromResource(string resourceName)
		{	System.IO.Stream input = null;

			try
			{
				Assembly asm = Assembly.GetExecutingAssembly();
				string test = asm.GetName().FullName;

				input = asm.GetManifestResourceStream(resourceName);
			}
			catch{}

			return input;
		}

		/// <summary>
		/// Failures while reading the schema or adding it to the collection append the message and
		/// the file path and clear m_bValidSchema. The return value is that flag, so it stays false
		/// once any earlier load has failed.
		/// </summary>
		private bool LoadValidationFile(string file)
		{   XmlTextReader xmlReader = new XmlTextReader(file);
		
			try
			{	XmlSchema schema = null;

				try
				{	schema = XmlSchema.Read(xmlReader, new ValidationEventHandler(this.SchemaReadError));
				
					if(schema != null)
					{	this.m_SchemaCollection.Add(schema); }
				}
				catch(XmlException xml_exc)
				{	this.m_bValidSchema = false;
					this.m_Error += xml_exc.Message + System.Environment.NewLine + "in file: " + file + " ";
				}
				catch(XmlSchemaException xhtml_st_exc)
				{	this.m_bValidSchema = false;
					this.m_Error += xhtml_st_exc.Message + System.Environment.NewLine + "in file: " + file + " ";
					this.m_Line = xhtml_st_exc.LineNumber;
					this.m_Pos  = xhtml_st_exc.LinePosition;
				}
			}
			finally
			{	if(xmlReader != null)
				{	xmlReader.Close();
				}
			}

			return this.m_bValidSchema;
		}


		
		/// <summary>
		/// Works like the file overload but reads from an open stream, names the resource in
		/// messages, and also keeps the location of an XmlException.
		/// </summary>
		private bool LoadValidationFile(string resourceName, System.IO.Stream stream)
		{   XmlTextReader xmlReader = new XmlTextReader(stream);

			try
			{	XmlSchema schema = null;

				try
				{	schema = XmlSchema.Read(xmlReader, new ValidationEventHandler(this.SchemaReadError));
				
					if(schema != null)
					{	this.m_SchemaCollection.Add(schema); }
				}
				catch(XmlException xml_exc)
				{	this.m_bValidSchema = false;
					this.m_Error += xml_exc.Message + System.Environment.NewLine + "in: " + resourceName + " ";

					this.m_Line = xml_exc.LineNumber;
					this.m_Pos = xml_exc.LinePosition;
				}
				catch(XmlSchemaException xhtml_st_exc)
				{	this.m_bValidSchema = false;
					this.m_Error += xhtml_st_exc.Message + System.Environment.NewLine + "in: " + resourceName + " ";

					this.m_Line = xhtml_st_exc.LineNumber;
					this.m_Pos  = xhtml_st_exc.LinePosition;
				}
			}
			finally
			{	if(xmlReader != null)
				{	xmlReader.Close(); }
			}

			return this.m_bValidSchema;
		}

		
		/// <summary>
		/// Any event, whatever its severity, counts as a schema-load failure, and its message
		/// replaces earlier text instead of being added to it.
		/// </summary>
		private void SchemaReadError(object sender, ValidationEventArgs arguments)
		{	try
			{	this.m_Error = arguments.Message;
				this.m_Line = arguments.Exception.LineNumber;
				this.m_Pos = arguments.Exception.LinePosition;
				this.m_bValidSchema = false;
			}
			catch{}
		}
	
		/// <summary>
		/// Any event marks the text invalid whatever its severity. Its message replaces what
		/// m_Error already holds, including root-check messages from the same run. Each location
		/// read has its own try, so m_bValid is still cleared if one of them fails.
		/// </summary>
		private void ValidationError(object sender, ValidationEventArgs arguments)
		{	this.m_Error = arguments.Message;
			
			try
			{	this.m_Line  = arguments.Exception.LineNumber; }
			catch{}

			try
			{	this.m_Pos   = arguments.Exception.LinePosition; }
			catch{}

			m_bValid = false;

		}



	}

}
