/*
 * Holds the editor's per-document state on top of the core renderer base class: selection and
 * multi-select positions, the undo and redo stacks, and the delegates behind the public events.
 * The set... methods store font, entity and type collections in core fields and pass them on to
 * the graphics object where one exists. Saving with math images builds a second core renderer,
 * walks the node tree depth-first, renders each math element to a numbered JPEG, writes the image
 * reference and size back onto that node as attributes, and then saves the whole document.
 * Creating a new document loads a fixed XHTML skeleton, fills in metadata, a MathML doctype,
 * margins and font style, and saves it at once when given a usable path.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Xml;
using System.Xml.XPath;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using MathEdit.Node;
using MathEdit.Types;


namespace MathEdit {
	public partial class CMath : MathEdit.CMath_Core {
		
		
		#region Private Member

		/// <summary>
		/// Fixed when the object is built and exposed read-only through SciWriterVersion; nothing
		/// here changes it.
		/// </summary>
		private System.Version									m_SciWriterVersion					= new System.Version(2,6,1,0);
		private System.EventHandler								m_UpdateSectionNumbering;
		private System.EventHandler								m_UndoRedoStackChanged;
		private ApplicationMode_EventHandler					m_ApplicationModeChanged;
		private ValidationError_EventHandler					m_ValidationError;
		private UpdateToolbar_EventHandler						m_UpdateToolbar;
		private UpdateTypeInfo_EventHandler						m_UpdateTypeInfo;
		private UpdateInfo_EventHandler							m_UpdateInfo;
		private AfterInsert_EventHandler						m_AfterInsert;
		private DocumentStructure_EventHandler					m_DocumentStructureChanged;
		private UnsavedChanges_EventHandler						m_UnsavedChangesChanged;
		/// <summary>
		/// free() replaces this with a new empty list.
		/// </summary>
		private System.Collections.ArrayList					m_Image_Scr_List					= new System.Collections.ArrayList();
		private bool											m_UndoStackLOCK						= false;
		private string											m_Encoding							= "";
		private bool											m_XHTML_plus_MathImages				= false;
		private string											m_SchemaPath						= "";
		private string											m_XHTML_Schema						= "";
		private string											m_MathML_Schema						= "";
		public CPageSettings m_Printer_PageSettings = new CPageSettings() ;
		public  System.Drawing.Rectangle m_VisibleRectangle			= new System.Drawing.Rectangle() ;
		public  enumActionType m_ActionType = enumActionType.standard ;

		private bool											bChangedSinceLoad					= false;
		/// <summary>
		/// The selection fields below are all reset by free(), either to null or to zero.
		/// </summary>
		private MathEdit.Node.CNode m_SelectedRowNode = null ;
		private MathEdit.Node.CNode m_LastSelectedRowNode = null ;
		private MathEdit.Node.CNode m_MultiSelectNode = null ;
		private int m_MultiSelectNode_Caret = 0 ;
		private int m_MultiSelectNode_CaretPix = 0 ;
		private int m_MultiSelect_UpDownPos = 0 ;
		private int m_Select_UpDownPos = 0 ;
		public  bool m_bMultiSelect							= false;
		public MathEdit.Configuration m_Configuration = null ;
		public MathEdit.CMultiBlockSelection_Collection m_MultiBlockSelection_Collection = null ;
		public MathEdit.CMultiLineSelection_Collection m_MultiLineSelection_Collection = null ;
		private bool											m_ShowImages;
		private bool											m_ShowTableOfContents;
		public  bool											m_StandaloneMode;
		/// <summary>
		/// Kept within 0..300 by the MaxUndoLevel setter, which also copies it to both stacks.
		/// </summary>
		private int												m_MaxUndoLevel;
		private MathEdit.CUndoRedoStack							m_UndoStack;
		private MathEdit.CUndoRedoStack							m_RedoStack;
		private bool											m_bStretchyBrackets;
		private float											m_ScreenResolution;
		private bool											m_First_Rendering;
		private System.Collections.ArrayList					m_StructureNodes;
		private System.Collections.ArrayList					m_StructureNodes_Old;

		#region Events

		/// <summary>
		/// Every event accessor in this region is marked Synchronized, so adding or removing a
		/// handler locks the instance while the delegate field is combined or reduced.
		/// </summary>
		public event EventHandler OnUpdateSectionNumbering
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_UpdateSectionNumbering += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_UpdateSectionNumbering -= value;
			}
		}
		public event EventHandler OnUndoRedoStackChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_UndoRedoStackChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_UndoRedoStackChanged -= value;
			}
		}
		public event ApplicationMode_EventHandler OnApplicationModeChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_ApplicationModeChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_ApplicationModeChanged -= value;
			}
		}
		public event ValidationError_EventHandler OnValidationError
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_ValidationError += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_ValidationError -= value;
			}
		}
		public event UpdateToolbar_EventHandler OnUpdateToolbar
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_UpdateToolbar += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_UpdateToolbar -= value;
			}
		}
		public event UpdateTypeInfo_EventHandler OnUpdateTypeInfo
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_UpdateTypeInfo += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_UpdateTypeInfo -= value;
			}
		}
		public event UpdateInfo_EventHandler OnUpdateInfo
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_UpdateInfo += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_UpdateInfo -= value;
			}
		}
		public event AfterInsert_EventHandler OnAfterInsert
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_AfterInsert += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_AfterInsert -= value;
			}
		}
		public event DocumentStructure_EventHandler OnDocumentStructureChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_DocumentStructureChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_DocumentStructureChanged -= value;
			}
		}
		public event UnsavedChanges_EventHandler OnUnsavedChangesChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_UnsavedChangesChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_UnsavedChangesChanged -= value;
			}
		}


		#endregion Events



		#endregion Private Member










		#region General functions

		public int MaxUndoLevel
		{
		get
		{
			return m_MaxUndoLevel; 
		}
		set
		{
			try
			{
				int	i=30;
				i=value;
				// The value is compared before it is clamped, so setting 500 while the limit is
				// already 300 passes this test, clamps to 300 and stores the same value again.
				if (i!=m_MaxUndoLevel)
				{
					// For example, -5 becomes 0 and 1000 becomes 300.
					if (i<0){i=0;}
					if (i>300){i=300;}
					m_MaxUndoLevel=i;

					try
					{
						// Either stack may still be null here; both get the same limit, so undo
						// and redo can hold the same depth.
						if (m_UndoStack!=null)
						{
							m_UndoStack.MaxLevel=m_MaxUndoLevel;
						}
						if (m_RedoStack!=null)
						{
							m_RedoStack.MaxLevel=m_MaxUndoLevel;
						}
					}
					catch{}
				}
			}
			catch{}
		}
		}

		public void free()
		{
			// The core state is released first; the editor's own selection and undo state is reset
			// after it.
			CORE_free();

			m_Image_Scr_List = new ArrayList();
			m_First_Rendering=true;
			XHTML_plus_MathImages=false;

			// The try lets the rest of the reset run even when a stack is missing.
			try
			{
				m_UndoStack.Clear();
				m_RedoStack.Clear();
			}
			catch{}

			m_bMultiSelect = false ;
			m_SelectedRowNode = null ;
			m_LastSelectedRowNode = null ;
			m_MultiSelect_UpDownPos = 0 ;
			m_Select_UpDownPos = 0 ;
			m_MultiBlockSelection_Collection = null ;
			m_MultiLineSelection_Collection = null ;
			m_MultiSelectNode_Caret = 0 ;
			m_MultiSelectNode_CaretPix = 0 ;
			// The MultiSelect property is also assigned after the backing flag is cleared directly
			// above.
			MultiSelect = false;
		}


		public System.Version SciWriterVersion
		{
			get { return m_SciWriterVersion; }
		}


		public void setFontCollection(Garlanix.FontCollection.CFontCollection FontCollection)
		{
			// The collection is stored first so that the graphics object, if one exists yet, gets
			// the same instance.
			CORE_FontCollection=FontCollection;
			if (CORE_Graphics!=null)
			{CORE_Graphics.setFontCollection(CORE_FontCollection);}
		}

		public void setFontStyle(Garlanix.SciWriter_DocumentProperties.CSciWriter_DocumentProperties DocumentProperties)
		{
			try
			{
				// Any exception, such as a null argument or missing graphics object, is swallowed,
				// and by then the font size may already have been stored.
				CORE_FontSize=DocumentProperties.General_Text.Font_Size;
				CORE_Graphics.setFontStyle(DocumentProperties);
			}
			catch
			{
			}
		}

		public void set_XMLSchema(string XHTMLSchema, string MathMLSchema)
		{
			m_XHTML_Schema = XHTMLSchema ;
			m_MathML_Schema = MathMLSchema ;
		}

		public void setConfiguration(MathEdit.Configuration Configuration)
		{
			m_Configuration = Configuration ;
		}

		public void setGraphicsDevice(System.Drawing.Graphics pGraphics, bool bAntiAlias, bool b256ColorMode)
		{
			 // Unlike the other setters, this one does not check CORE_Graphics for null.
			 CORE_Graphics.SetGraphicsDevice(pGraphics,bAntiAlias,b256ColorMode);
		}

		public void setEntityCollection(MathEdit.Types.CMathEntityCollection entityCollection)
		{
			CORE_Entities = entityCollection;
			if (CORE_Graphics!=null)
			{ CORE_Graphics.setEntityCollection(CORE_Entities);}

			// An entity manager set earlier through setEntityManager reaches graphics only here,
			// so setEntityManager must run before setEntityCollection for graphics to receive it.
			if (CORE_MathMLEntityManager!=null)
			{ CORE_Graphics.setMathMLEntityManager(CORE_MathMLEntityManager);}
		}

		public void setEntityManager(Garlanix.MathML.Entities.CMathMLEntityManager MathMLEntityManager)
		{
			CORE_MathMLEntityManager = MathMLEntityManager;
		}



		public void setTypeCollection(MathEdit.Types.CMathTypeCollection typeCollection)
		{
			CORE_Types = typeCollection;
		}

		// Event calling functions
		private void SEND_EVENT_Update_SectionNumbering()
		{
			try
			{
				// Handlers are raised only in editor mode, and any exception a handler throws is
				// swallowed.
				if (CORE_ApplicationMode==enumApplicationMode.AM_Editor)
				{
					if (m_UpdateSectionNumbering!=null)
					{
						m_UpdateSectionNumbering(this, new System.EventArgs());
					}
				}
			}
			catch{}
		}




		#endregion		// General functions


		#region Load / Save



		public string Save_XHTML_Math2Images(string sFile, string sImageFolder, bool bLoad_In_MathImage_Mode)
		{
			try
			{
				string sPath="";
				string sImgFolder="";

				// Image files are placed relative to the folder of the target file.
				sPath = System.IO.Path.GetDirectoryName(sFile);
				string NameOfFile = System.IO.Path.GetFileNameWithoutExtension(sFile);
				string ExtOfFile = System.IO.Path.GetExtension(sFile);
				sImgFolder = sImageFolder;




				int nCount=0;
				MathEdit.CMath_Core math = null;
				try
				{
					// A separate renderer shares the operator dictionary, fonts, entities and
					// types but gets a copy of the document properties, with math color forced to
					// black, so rendering images does not disturb this editor's state.
					math = new MathEdit.CMath_Core(false,CORE_OperatorDictionary, CORE_FontCollection, CORE_Entities, CORE_MathMLEntityManager, CORE_Types);
					math.CORE_DocumentProperties.Xml = CORE_DocumentProperties.Xml;
					math.CORE_DocumentProperties.SciWriter_Options.Math_Color = Color.Black;
					math.CORE_Graphics.setFontStyle(math.CORE_DocumentProperties);
				}
				catch{}

				// If the renderer could not be built, no images are written but the document is
				// still saved.
				if (math!=null)
				{
					// nCount starts at zero and numbers the images in tree order.
					Save_XHTML_Math2Images(math,sPath,sImgFolder,CORE_RootNode, ref nCount);
				}

				math=null;
				// The document is saved after the math nodes have their image attributes, so those
				// attributes are written into the file.
				this.save(sFile, true);








				// Returns the saved path only when the caller asked to continue in image mode;
				// otherwise the current FileName is kept. A failure is passed on to the caller.
				if (bLoad_In_MathImage_Mode==true)
				{
					return sFile;
				}
				else
				{
					return FileName;
				}
			}
			catch(Exception ex)
			{
				string Info="";
				Info += ex.Message;
				Info += "";
				// A bare throw passes the original exception and stack trace to the caller.
				throw;
			}
		}

		private void Save_XHTML_Math2Images(MathEdit.CMath_Core math,string sPath, string sMathImagesDir,MathEdit.Node.CNode node, ref int nCount)
		{
			// Image names come from the document's current file name, not from the file being
			// saved.
			string nameOfFile = System.IO.Path.GetFileNameWithoutExtension(CORE_FileName);

			// For sPath "C:\docs", folder "img", name "paper" and count 2, this gives
			// C:\docs\img\paper_MathML_2.jpg on disk and img\paper_MathML_2.jpg as the reference
			// stored on the node.
			string sImgFile = sPath+"\\"+sMathImagesDir+"\\"+nameOfFile+"_MathML_"+nCount.ToString()+".jpg";
			string sImgFileRef = sMathImagesDir+"\\"+nameOfFile+"_MathML_"+nCount.ToString()+".jpg";

			// A math node is rendered as a whole and its children are not visited; every other
			// node only recurses into its children.
			if (node.mType.MathML_Type==MathEdit.Types.enumType.m_math)
			{
				string xml = "";
				// The node is serialized under a throwaway root element, because saveToXML appends
				// to an existing parent.
				xml += "<root/>";

				XmlDocument outDoc = new XmlDocument();
				outDoc.LoadXml(xml);

				XmlNode _xmlNode = outDoc.DocumentElement;
				bool bResult = false;

				node.saveToXML(outDoc,_xmlNode,CORE_Entities, "UTF-8", "", ref bResult);

				if (node.mAttributes==null)
				{
					node.mAttributes = new CAttributeList() ;
				}
				// Only the first child of the root is rendered, and only when its element name is
				// math.
				XmlNode nMath = outDoc.DocumentElement.FirstChild;

				if (nMath.Name=="math")
				{
					// The image folder is created the first time an image is written.
					if (System.IO.Directory.Exists( sPath + "\\" + sMathImagesDir ) != true)
					{
						System.IO.Directory.CreateDirectory( sPath + "\\" + sMathImagesDir );
					}
					int nBaseline=0;
					int width=0, height=0;
					nBaseline = save_MathML_2_Image(math,node,nMath.OuterXml,sImgFile, ref width, ref height);
					node.mAttributes.setAttribute("altimg",sImgFileRef);
					node.mAttributes.setAttribute("height",height.ToString());
					string _class="";
					_class = "IMG-w-"+width.ToString()+"-h-"+height.ToString();
					node.mAttributes.setAttribute("class",_class);
					// A baseline is recorded only when the renderer reports a positive value.
					if (nBaseline>0) 
					{
						node.mAttributes.setAttribute("baseline",nBaseline.ToString());
					}
					// The counter advances for each math element that gets this far, even if
					// rendering failed inside save_MathML_2_Image, because that method swallows
					// its errors.
					++nCount;
				}
			}
			else
			{
				if (node.hasChildNodes())
				{
					MathEdit.Node.CNodeList nlChildNodes = node.getChildNodes();
					for (int nChild = 0; nChild < nlChildNodes.Length; ++nChild)
					{
						MathEdit.Node.CNode nChildNode = nlChildNodes.getNodebyIndex(nChild);
						Save_XHTML_Math2Images(math,sPath,sMathImagesDir,nChildNode, ref nCount);
					}
				}
			}
		}

		private int save_MathML_2_Image(MathEdit.CMath_Core math,MathEdit.Node.CNode node, string sXML,string fileName,ref int nImgWidth, ref int nImgHeight)
		{
			int nBaseline=0;
			try
			{
				string Err="";
				// Passed through to CORE_SaveAsJPG unchanged.
				int height=96;

				math.CORE_FileName=fileName;
				float fImgFontSize=12;
				// The document font size is the default; a heading parent below can scale it.
				fImgFontSize = CORE_FontSize;

				Color mFontColor = Color.Black;
				bool bBold=false;

				try
				{
					if (node.parentNode!=null)
					{
						// Levels 1 to 6 and 10 and 11 change the image font; any other parent
						// keeps the document size, black text and normal weight.
						if (node.parentNode.HTML_HeaderLevel==1 || node.parentNode.HTML_HeaderLevel==2 ||
							node.parentNode.HTML_HeaderLevel==3 || node.parentNode.HTML_HeaderLevel==4 ||
							node.parentNode.HTML_HeaderLevel==5 || node.parentNode.HTML_HeaderLevel==6 ||
							node.parentNode.HTML_HeaderLevel==10 ||node.parentNode.HTML_HeaderLevel==11)
						{
							double dFontHeadingForMathFactor=0;
							double dFontHeadingFactor=100;

							switch(node.parentNode.HTML_HeaderLevel)
							{
								case 1:
									dFontHeadingFactor = CORE_DocumentProperties.Headings.Font_Size_H1;
									// Heading sizes are percentages: an H2 size of 150 with a
									// document font size of 12 gives 1.5 × 12 = 18.
									dFontHeadingForMathFactor = dFontHeadingFactor / 100;
									mFontColor = CORE_DocumentProperties.Headings.Text_Color;
									bBold=true;
									break;
								case 2:
									dFontHeadingFactor = CORE_DocumentProperties.Headings.Font_Size_H2;
									dFontHeadingForMathFactor = dFontHeadingFactor / 100;
									mFontColor = CORE_DocumentProperties.Headings.Text_Color;
									bBold=true;
									break;
								case 3:
									dFontHeadingFactor = CORE_DocumentProperties.Headings.Font_Size_H3;
									dFontHeadingForMathFactor = dFontHeadingFactor / 100;
									mFontColor = CORE_DocumentProperties.Headings.Text_Color;
									bBold=true;
									break;
								case 4:
									dFontHeadingFactor = CORE_DocumentProperties.Headings.Font_Size_H4;
									dFontHeadingForMathFactor = dFontHeadingFactor / 100;
									mFontColor = CORE_DocumentProperties.Headings.Text_Color;
									bBold=true;
									break;
								case 5:
									dFontHeadingFactor = CORE_DocumentProperties.Headings.Font_Size_H5;
									dFontHeadingForMathFactor = dFontHeadingFactor / 100;
									mFontColor = CORE_DocumentProperties.Headings.Text_Color;
									bBold=true;
									break;
								case 6:
									dFontHeadingFactor = CORE_DocumentProperties.Headings.Font_Size_H6;
									dFontHeadingForMathFactor = dFontHeadingFactor / 100;
									mFontColor = CORE_DocumentProperties.Headings.Text_Color;
									bBold=true;
									break;
								case 10:
									// Unlike headings 1 to 6, this factor comes from the graphics
									// object and is used without dividing by 100.
									dFontHeadingForMathFactor = CORE_Graphics.m_dFontText_Title;
									if (node.parentNode.isTheorem==true)
									{
										if (node.parentNode.Theorem!=null)
										{
											bBold = node.parentNode.Theorem.Caption_Bold;
										}
									}
									mFontColor = CORE_DocumentProperties.Headings.Text_Color;
									bBold=true;
									break;
								case 11:
									// This level only changes the size; the color stays black and
									// the text is not bold.
									dFontHeadingForMathFactor = CORE_Graphics.m_dFontText_Title_Author;
									break;
							}
							fImgFontSize = (float) (dFontHeadingForMathFactor * CORE_FontSize);
						}
					}
				}
				catch{}


				// The image is drawn on a white background in 32-bit ARGB with the style
				// attributes of the node.
				math.CORE_SaveAsJPG(fileName,sXML, fImgFontSize, Color.White, mFontColor, bBold, false, node.styleAttributes, System.Drawing.Imaging.PixelFormat.Format32bppArgb, height,ref nBaseline,ref nImgWidth, ref nImgHeight ,ref Err);
			}
			catch{}
			// If rendering throws, this returns 0 and leaves the width and height as the caller
			// passed them.
			return nBaseline;
		}

		public void NewXHTMLDocument()
		{
			// An empty path creates the document without saving it.
			NewXHTMLDocument("");
		}
		public void NewXHTMLDocument(string sFile)
		{
			string Doc = "";
			Doc += @"<?xml version=""1.0"" ?>";
			Doc += @"<html xmlns=""http://www.w3.org/1999/xhtml"">";
			Doc += @"<head>";
			Doc += @"<meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8""/>";
			Doc += @"<meta name=""Generator"" content=""garlanix SciWriter""/>";
			Doc += @"<title>unknown</title>";
			Doc += @"</head>";
			// The body starts with three paragraphs that each hold a single space.
			Doc += @"<body><p class=""bradato-empty-paragraph""> </p><p class=""bradato-empty-paragraph""> </p><p class=""bradato-empty-paragraph""> </p></body></html>";

			Load_NewSciWriterDocument(Doc);

			// set document properties
			try
			{
				// The try means a failure in setting metadata still lets the margins, font style
				// and save below run.
				if (CORE_DocumentProperties==null)
				{
					CORE_DocumentProperties = new Garlanix.SciWriter_DocumentProperties.CSciWriter_DocumentProperties();
				}

				// Each new document gets a new GUID, and its creation and last-update times are
				// the same instant.
				CORE_DocumentProperties.MetaData.GUID = System.Guid.NewGuid().ToString();
				CORE_DocumentProperties.MetaData.Date_Created = System.DateTime.Now;
				CORE_DocumentProperties.MetaData.Date_LastUpdated = CORE_DocumentProperties.MetaData.Date_Created;

				// The doctype is replaced only when it does not already mention MathML.
				if (CORE_DocumentProperties.General_Properties.Document_Type_Declaration.IndexOf("MathML", 0,CORE_DocumentProperties.General_Properties.Document_Type_Declaration.Length) == -1)
				{
					CORE_DocumentProperties.General_Properties.Document_Type_Declaration = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.1 plus MathML 2.0//EN""  ""http://www.w3.org/Math/DTD/mathml2/xhtml-math11-f.dtd"">";
				}
			}
			catch
			{}

			// Margins and font style are applied after the properties exist, so the body node and
			// graphics use the new values.
			Save_DocumentProperties_PageMargings_To_BodyNode(CORE_DocumentProperties);
			setFontStyle(CORE_DocumentProperties);

			if (sFile.Length >= 1)
			{
				try
				{
					// The save runs only when the folder already exists and the path names a file.
					if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(sFile)) == true && System.IO.Path.GetFileName(sFile).Length>0)
					{
						bool bConvert2Images=false;
						string ext="";
						ext = System.IO.Path.GetExtension(sFile);
						// The test ignores case, so ".html" and ".HTML" both switch on image mode,
						// while ".htm" or ".xhtml" save without images.
						if (ext.ToUpper() == ".HTML")
						{
							bConvert2Images = true;
							XHTML_plus_MathImages = true;
						}
						this.save(sFile,bConvert2Images);
						// FileName is set only if the file exists after the save; otherwise it is
						// cleared, and if an exception occurs it is left unchanged.
						if (System.IO.File.Exists(sFile) == true)
						{
							FileName = sFile;
						}
						else
						{
							FileName="";
						}
					}
				}
				catch {}
			}
		}
		#endregion
	}
}
