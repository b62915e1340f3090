namespace MathEdit {
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Drawing.Text;
	using System.Reflection;
	using System.IO;
	using System.Security.Cryptography;
	using System.Xml;
	using System.Xml.Xsl;   
    using AM;
    using MathEdit;
    using MathEdit.Graphics;            
    using MathEdit.Node;
    using MathEdit.Types;
    using MathEdit.Layout;
    using Garlanix.MathML.Entities;
    using Garlanix.Operator_Dictionary;
    using Garlanix.FontCollection;
    using JPEG;
    using Garlanix.SciWriter_DocumentProperties;
    using VALIDATION;
    
	public partial class CMath_Core {
        #region private members
        /// <summary>
        /// XSLT engine built lazily by _MathML2LaTeX_XsltEngineLoad and used only by
        /// CORE_MathML_ExportLaTeX. The flag below gates that load, so once a load completes the
        /// stylesheet resource is not read again.
        /// </summary>
        private XslTransform             m_MathML2LaTeX_XsltEngine;
        /// <summary>
        /// Entity manager used in both directions. On load it rewrites numeric codes to names,
        /// converts basic operators and supplies entity declarations. On export it looks entities
        /// up by name to get their LaTeX text and their Unicode code.
        /// </summary>
        private CMathMLEntityManager     m_MathMLEntityManager      = null;
        private bool                     m_MathML2LaTeX_XsltEngineLoaded = false;
        private CMathTypeCollection      m_Types                    = null;
		private CMathEntityCollection    m_Entities                 = null;		
		private COperatorDictionary      m_OperatorDictionary       = null;
		private CFontCollection          m_FontCollection           = null;
		private string                   m_HTMLNamespace            = "http://www.w3.org/1999/xhtml";
		private string                   m_MathMLNamespace          = "http://www.w3.org/1998/Math/MathML";
		/// <summary>
		/// ID list handed to the node tree when it is built. CORE_free replaces it with a fresh
		/// instance, so ids from a previous document do not carry over into the next load.
		/// </summary>
		private CIDList                  m_IDList                   = new CIDList();
		/// <summary>
		/// Only width and height are ever set, through CORE_setWidth and CORE_setHeight; the
		/// position stays at zero.
		/// </summary>
		private Rectangle                m_ClientRectangle          = new Rectangle();
        /// <summary>
        /// Schema validator. It stays null until InitMathMLValidator succeeds, and while it is null
        /// CORE_LoadMathML performs no schema check even when asked to validate.
        /// </summary>
        private CXHTMLValidation         m_Validatior               = null;		
		/// <summary>
		/// Drawing wrapper shared by every render path. Each entry point binds it to a new
		/// System.Drawing.Graphics with SetGraphicsDevice before loading and drawing.
		/// CORE_setOrigin and the CORE_FontSize setter write through to it.
		/// </summary>
		private CGraphics                m_Graphics                 = null;
		/// <summary>
		/// Set to complete by CORE_LoadMathML and CORE_render, so layout and the first print after
		/// it run in complete mode. CORE_printForeground and CORE_print drop it to standard once
		/// drawing is done.
		/// </summary>
		private enumRenderMode           m_RenderMode               = enumRenderMode.complete;
        private enumApplicationMode      m_ApplicationMode          = enumApplicationMode.MathML;
		/// <summary>
		/// Root of the node tree built by CORE_LoadMathML_Inner. It is null after CORE_free, and
		/// the render, print and export paths all read it.
		/// </summary>
		private CNode                    m_RootNode                 = null;
		/// <summary>
		/// Selection chosen at load time: the root's first child, or the content of the first cell
		/// when the document is a single table.
		/// </summary>
		private CNode                    m_SelectedNode             = null;
		private CNode                    m_LastSelectedNode         = null;
		/// <summary>
		/// Drawing origin in device pixels. CORE_setOrigin keeps it in step with the graphics
		/// wrapper, and CORE_free resets it to zero.
		/// </summary>
		private int                      m_oX                       = 0;
		private int                      m_oY                       = 0;		
		/// <summary>
		/// Point size used for layout. The CORE_FontSize setter also pushes it to the graphics
		/// wrapper, and each render entry point overwrites it with its FontSize argument.
		/// </summary>
		private float                    m_FontSize                 = 18.0f;
		/// <summary>
		/// Path of the loaded document. CORE_FilePath derives a directory from it, and CORE_render
		/// passes that directory to the layout pass.
		/// </summary>
		private string                   m_FileName                 = "";
        /// <summary>
        /// Resolution read from a loaded JPEG image. CORE_LoadMathML sets it to 0 while loading and
        /// restores the previous value, or the image's horizontal resolution, only when the load
        /// succeeds.
        /// </summary>
        private int                      m_Jpeg_ImageResolution     = 0;
        /// <summary>
        /// Page and option settings read by layout and printing. Text width and page margins fix
        /// the layout width, while Math_Color, TheoremTag_Color and the heading text colour feed
        /// the print calls.
        /// </summary>
        private CSciWriter_DocumentProperties m_DocumentProperties  = null; 
		#endregion


		/// <summary>
		/// Creates only the document properties and an ID list. m_Graphics, the entity manager and
		/// the type collection stay null after this constructor, so loading and rendering need them
		/// assigned before use.
		/// </summary>
		public CMath_Core(){
            m_DocumentProperties = new CSciWriter_DocumentProperties();
            m_IDList             = new CIDList();
        }
        
        /// <summary>
        /// All setup is delegated to Create, with the collections passed on unchanged.
        /// </summary>
        public CMath_Core(bool                     DM,
                          COperatorDictionary      OperatorDictionary,
                          CFontCollection          FontCollection,
                          CMathEntityCollection    EntityCollection,
                          CMathMLEntityManager     MathMLEntityManager,
                          CMathTypeCollection      TypeCollection){
            Create(DM,OperatorDictionary,FontCollection,EntityCollection,
                   MathMLEntityManager,TypeCollection);
        }

        public void InitMathMLValidator(){
            // Any failure while building the validator is swallowed and leaves m_Validatior
            // unchanged, which is null if it was never set. CORE_LoadMathML then loads without a
            // schema check.
            try{
                m_Validatior = new CXHTMLValidation("bradato_MathML_XMLSchema.xsd",
                                                    enumApplication.MathML_NET_Control);
            }catch{}
        }
                        
        /// <summary>
        /// Runs the two layout passes over the whole tree: renderSize measures every node, then
        /// renderPos places it. Callers bind the graphics device and set font size and origin
        /// first, and print afterwards.
        /// </summary>
        private void CORE_render(){
            try{
                // Without a graphics device nothing is laid out. A null root or any layout error
                // is caught below, so callers get no signal that layout failed.
                if(m_Graphics != null){                    
                    m_RenderMode = enumRenderMode.complete;
                    // The available width is the text width minus the left and right page margins
                    // minus 2. With the default text width of 800 and margins of 20 each, the tree
                    // is laid out in 758 pixels.
                    m_RootNode.renderSize(new Rectangle(),
                                          m_Graphics,
                                          m_DocumentProperties,
                                          enumRenderMode.complete,
                                          m_ApplicationMode,
                                          this.CORE_TextWidth - 
                                          this.m_DocumentProperties.PageMargins.Margin_Left - 
                                          this.m_DocumentProperties.PageMargins.Margin_Right-2,
                                          this.CORE_FilePath,
                                          false);
                    // Positions are computed in the mode just set, so the first pass after a load
                    // always runs in complete mode.
                    m_RootNode.renderPos(m_RenderMode);                                        
                }
			}catch{}	
        }
        
        /// <summary>
        /// Paints the background layer of the tree. Colours default to black and are replaced from
        /// the document options when properties exist; with no root nothing is drawn.
        /// </summary>
        private void CORE_printBackground(Rectangle rect){
            if(m_RootNode != null){
                Color blackColor   = Color.Black;
                Color TOCColor     = Color.Black;
                Color HeadingColor = Color.Black;
                if(m_DocumentProperties != null){
                    blackColor   = this.CORE_DocumentProperties.SciWriter_Options.Math_Color; 
                    TOCColor     = this.CORE_DocumentProperties.SciWriter_Options.TheoremTag_Color;                 
                    HeadingColor = this.CORE_DocumentProperties.Headings.Text_Color;
                }
                m_RootNode.print(m_RenderMode,rect,m_ApplicationMode,
                                 enum_printMode.background,Color.Black,HeadingColor,
                                 blackColor,TOCColor,true,false);
            }     
        }

        /// <summary>
        /// Paints the foreground layer with the same colour choice as the background pass, then
        /// drops the render mode to standard.
        /// </summary>
        private void CORE_printForeground(Rectangle rect){
            if(m_RootNode != null){
                Color blackColor   = Color.Black;
                Color TOCColor     = Color.Black;
                Color HeadingColor = Color.Black;
                if(this.CORE_DocumentProperties != null){
                    blackColor         = this.CORE_DocumentProperties.SciWriter_Options.Math_Color; 
                    TOCColor           = this.CORE_DocumentProperties.SciWriter_Options.TheoremTag_Color; 
                    HeadingColor       = this.CORE_DocumentProperties.Headings.Text_Color;
                }
                m_RootNode.print(m_RenderMode,rect,m_ApplicationMode,
                                 enum_printMode.foreground,Color.Black,HeadingColor,
                                 blackColor,TOCColor,false,false);
            }
            // Runs even when there is no root, so every foreground print leaves standard mode
            // behind.
            m_RenderMode = enumRenderMode.standard;
        }
        
        /// <summary>
        /// Background first, then foreground, so the foreground is drawn on top. The background
        /// call does not change the mode, so both layers are drawn in the mode left by CORE_render.
        /// </summary>
        private void CORE_print(Rectangle rect){
            if(m_RootNode != null){
                CORE_printBackground(rect);
                CORE_printForeground(rect);
            }
            m_RenderMode = enumRenderMode.standard;
        }
        
        /* mathml to LaTeX xslt */       
        public string CORE_MathML_ExportLaTeX(){
            // Stays empty when the stylesheet cannot be loaded or any step of the transform
            // throws, so callers see an empty string for those failures.
            string    sLaTeX_Export = "";
            // The stylesheet is loaded on first use. A load that throws leaves the flag false, so
            // the next export tries again.
            if(m_MathML2LaTeX_XsltEngineLoaded == false){
                _MathML2LaTeX_XsltEngineLoad();
            }
            if(m_MathML2LaTeX_XsltEngineLoaded == true){
                XmlDocument     xmlDoc             = null;
                MemoryStream    exportStream       = null;
                StreamWriter    exportStreamWriter = null;
                try{
                    // The DOM is built with entity names kept and the LaTeX flag set, so virtual
                    // entities are not resolved and entity references are not rewritten into
                    // numeric codes before the preparation pass below.
                    xmlDoc            = this.CORE_MathML_GetXmlDOM(false,true);
                    XmlDocument copy  = new XmlDocument();
                    // Rewrites the DOM in place before the transform. Entity references become
                    // LaTeX text, mover, munder and munderover elements get a class attribute
                    // naming a LaTeX command, and text is escaped.
                    this._MathML_prepare_LaTeX_Export_Node(xmlDoc,xmlDoc.DocumentElement);
                    exportStream       = new MemoryStream();                
                    exportStreamWriter = new StreamWriter(exportStream);
                    // Output is written through a StreamWriter over a memory stream, which is then
                    // rewound and read back as one string.
                    this.m_MathML2LaTeX_XsltEngine.Transform(xmlDoc,null,exportStreamWriter,null);
                    exportStream.Position = 0;
                    StreamReader exportStreamReader = new StreamReader(exportStream);                
                    sLaTeX_Export = exportStreamReader.ReadToEnd();
                }catch(Exception) {}
                finally{
                    // Each cleanup step has its own try, so a null writer or stream left by an
                    // early failure is ignored.
                    try{ exportStreamWriter.Flush(); }catch{}
                    try{ exportStream.Close(); }catch{}           
                }                
            }
            return sLaTeX_Export;
        }
        
        /* Load mathml2latex.xsl */
        private void _MathML2LaTeX_XsltEngineLoad(){                      
            // The flag is set once this block completes, including when the resource stream is
            // null and no stylesheet was loaded. Only a thrown exception leaves it false.
            try{
                m_MathML2LaTeX_XsltEngine = new XslTransform();
                // The resource is looked up by name in the assembly that contains this class.
                System.IO.Stream stylesheetStream = Assembly.GetExecutingAssembly().
                                                    GetManifestResourceStream("Garlanix.MCoreLib.mathml2latex.xslt");
                if(stylesheetStream != null){
                    XmlDocument stylesheetDoc = new XmlDocument();
                    stylesheetDoc.Load(stylesheetStream);                                        
                    m_MathML2LaTeX_XsltEngine.Load(stylesheetDoc);
                }
                m_MathML2LaTeX_XsltEngineLoaded = true;
            }catch{}
	    }
        
        /*
        * testing function  
        * v0.3.6.4 
        */    
        private void _ResolveVirtualEntities(XmlDocument xmlDoc, XmlNode node){
            // Only entity references named lambdabar are rewritten. The replacement text node is
            // appended as the parent's last child, not at the reference's former position.
            if(node.NodeType == XmlNodeType.EntityReference){
                if(node.Name == "lambdabar"){
                    try{
                        XmlNode parentNode = node.ParentNode;
                        parentNode.RemoveChild(node);
                        XmlNode newNode = xmlDoc.CreateTextNode("ƛ");
                        parentNode.AppendChild(newNode);
                    }catch{}
                }
            }  
            // Visits the children depth first.
            for(int nI=0; nI < node.ChildNodes.Count; nI++){
                _ResolveVirtualEntities(xmlDoc,node.ChildNodes[nI]);               
            }             
        }
        
        /// <summary>
        /// Starts the post-processing walk at the document element. A document without one is left
        /// untouched.
        /// </summary>
        private void _save_postProcessor(XmlDocument xmlDoc){
            XmlNode rootNode = xmlDoc.DocumentElement;
            if(rootNode != null){
                _save_postProcessor_Node(xmlDoc,rootNode);
            }    
        }
        
        /// <summary>
        /// Applies CORE_MathML_save_postProcessor_Node to this node and then, in turn, to each of
        /// its children. It returns the node that now stands at this position, which is the former
        /// mstyle child when an mstyle was unwrapped, so the caller's NextSibling step continues
        /// from the right place.
        /// </summary>
        private XmlNode _save_postProcessor_Node(XmlDocument xmlDoc,XmlNode XMLNode){
            XmlNode returnNode = XMLNode;
            if(XMLNode != null){
                returnNode = this.CORE_MathML_save_postProcessor_Node(XMLNode);
                if((XMLNode != null)&&(XMLNode.HasChildNodes)){
                    XmlNode child = XMLNode.FirstChild;
                    while(child != null){
                        // Taking the returned node matters here. After an unwrap the old child is
                        // detached, so its NextSibling would be null and the loop would stop
                        // early.
                        child = this._save_postProcessor_Node(xmlDoc,child);
                        if(child != null){
                            child = child.NextSibling;
                        }
                    }
                }
            } 
            return returnNode;
        }        
        /// <summary>
        /// Calls the per-node preparation and then recurses into each child by index. Entity
        /// references are swapped in their parent with ReplaceChild, which keeps the child count,
        /// so the parent's index loop stays in step.
        /// </summary>
        private void _MathML_prepare_LaTeX_Export_Node(XmlDocument xmlDoc,XmlNode XMLNode){
            if(XMLNode != null){
                this.CORE_MathML_prepare_LaTeX_Export_Node(xmlDoc,XMLNode);
                if(XMLNode.HasChildNodes){
                    for(int nI=0; nI < XMLNode.ChildNodes.Count; nI++){
                        _MathML_prepare_LaTeX_Export_Node(xmlDoc,XMLNode.ChildNodes[nI]);
                    }
                }            
            }
        }
        
        /// <summary>
        /// Thin wrapper that forwards every argument unchanged to __MathML2Bitmap.
        /// </summary>
        private Bitmap _MathML2Bitmap(string                  MathML,
                                      float                   FontSize,
                                      CStyleAttributes        styleAttributes,
                                      Color                   BackColor,
                                      Color                   ForeColor,
                                      bool                    Bold,
                                      bool                    Italic,
                                      PixelFormat             pixelFormat,
                                      int                     ImgResolution,
                                      ref int                 ImgBaseLine,
                                      ref string              Error){
            return __MathML2Bitmap(MathML,
                                   FontSize,
                                   styleAttributes,
                                   BackColor,ForeColor,
                                   Bold,
                                   Italic,
                                   pixelFormat,
                                   ImgResolution,
                                   ref ImgBaseLine,
                                   ref Error);
        }
        
        /// <summary>
        /// Renders MathML to a bitmap in two passes. A throwaway 100 by 100 bitmap first gives the
        /// graphics wrapper a device for loading and measuring. A second bitmap, sized to the
        /// laid-out root plus margins, then receives the real drawing. It returns null when a
        /// transparent background is requested with a pixel format that has no alpha, and the
        /// measuring bitmap when the MathML fails to load.
        /// </summary>
        private Bitmap __MathML2Bitmap(string                 MathML,
                                       float                  FontSize,
                                       CStyleAttributes       styleAttributes,
                                       Color                  BackColor,
                                       Color                  ForeColor,
                                       bool                   Bold,
                                       bool                   Italic,
                                       PixelFormat            pixelFormat,
                                       int                    ImgResolution,
                                       ref int                ImgBaseLine,
                                       ref string             Error){
            Bitmap  retValue         = null;
            bool bTransparent        = false;
            // Transparency is tracked in bTransparent. The final bitmap is then not filled, and
            // MakeTransparent runs after printing. BackColor itself becomes white.
            if(BackColor == Color.Transparent){
                BackColor    = Color.White;
                bTransparent = true;
            }
            try{
                string strPixelFormat = "";
                try{
                    // The check matches on the enum name. Format32bppArgb and Format32bppPArgb
                    // both contain ARGB once uppercased and pass, while Format24bppRgb fails with
                    // the error text below. If the name lookup throws, the check is skipped.
                    strPixelFormat = Enum.GetName(typeof(PixelFormat),pixelFormat);
                    if((bTransparent == true)&&(strPixelFormat.ToUpper().IndexOf("ARGB") == -1)){
                        Error = "Transparent background requires a pixel format with an alpha channel component, like \"Format32bppArgb\".";
                        return retValue;
                    }
                }catch{}                
                // Sets the field and, through the property setter, the text size of the current
                // graphics wrapper.
                this.CORE_FontSize = FontSize;                
                System.Drawing.Graphics g;                
                int nImageWidth    = 0;
                int nImageHeight   = 0;
                nImageWidth        = 100;
                nImageHeight       = 100;            
                // Measuring bitmap. Its content is only returned when loading fails below.
                retValue           = new Bitmap(nImageWidth,nImageHeight,pixelFormat);
                retValue.SetResolution(ImgResolution,ImgResolution);
                g                  = System.Drawing.Graphics.FromImage(retValue);
                g.Clear(Color.White);   
                // Binds the shared graphics wrapper to the measuring bitmap, so that the load and
                // the first CORE_render measure text on this device.
                this.m_Graphics.SetGraphicsDevice(g,true,false);
                this.m_Graphics.setTextSize(this.CORE_FontSize);
                this.m_ApplicationMode = enumApplicationMode.MathML;
                int nErrorLine         = 1;
                int nErrorPos          = 1;
                enum_LoadResult result = enum_LoadResult.initial;            
                // Loads with schema validation on and the bWebEQ_CompliantMode rewrites off. Any
                // loader error text lands in the caller's Error.
                result = this.CORE_LoadMathML(MathML,"",true,false,ref Error,ref nErrorLine,ref nErrorPos);        
                if(result != enum_LoadResult.ok){
                    return retValue;
                }                           
                // Temporary origin for the measuring pass. It is replaced by the computed margins
                // before the real drawing.
                this.CORE_setOrigin(5,5);
                if(this.CORE_RootNode != null){
                    // Caller-supplied style attributes replace the root's own, and their bkgcolor
                    // then overrides the BackColor argument. Bold and Italic can only switch those
                    // flags on, never off.
                    if(styleAttributes != null){
                        try{
                            this.CORE_RootNode.styleAttributes = styleAttributes;
                            BackColor = m_RootNode.styleAttributes.bkgcolor;
                        }catch{}                        
                        if(Bold == true){
                            m_RootNode.styleAttributes.bBold = Bold;
                        }
                        if(Italic == true){
                            m_RootNode.styleAttributes.bItalic = Italic;
                        }
                    }else if((Bold == true)||(Italic == true)){
                        m_RootNode.styleAttributes            = new CStyleAttributes(); 
                        m_RootNode.styleAttributes.bBold      = Bold;
                        m_RootNode.styleAttributes.bItalic    = Italic;
                        m_RootNode.styleAttributes.bCSS_Level = true;
                        m_RootNode.styleAttributes.bStyleRoot = false;
                    }
                }
                // First layout pass, run on the measuring device, to learn the root's width,
                // height and baseline.
                this.CORE_render();                
                int nLeftMargin   = 0;
                int nRightMargin  = 0;
                int nTopMargin    = 0;
                int nBottomMargin = 0;
                this._CalcMargins(FontSize,ref nLeftMargin,ref nTopMargin,ref nRightMargin,ref nBottomMargin);                
                // Size and baseline come from the layout plus the margins. With a layout width of
                // 120, height 30 and baseline 22, and margins of left 4, right 3, top 2 and bottom
                // 2, the bitmap is 127 by 34 and ImgBaseLine is 24.
                nImageWidth       = m_RootNode.layout.w()+nLeftMargin+nRightMargin;
                nImageHeight      = m_RootNode.layout.h()+nTopMargin+nBottomMargin;
                ImgBaseLine       = m_RootNode.layout.b()+nTopMargin;
                // The origin is moved to the left and top margins, so the content sits inside the
                // padding.
                this.CORE_setOrigin(nLeftMargin,nTopMargin);                                                      
                retValue          = new Bitmap(nImageWidth,nImageHeight,pixelFormat);
                retValue.SetResolution(ImgResolution,ImgResolution);        
                g                 = System.Drawing.Graphics.FromImage(retValue);
                // A transparent request skips the fill and relies on MakeTransparent after
                // printing.
                if(bTransparent == false){
                    g.Clear(BackColor);
                }
                this.m_Graphics.SetGraphicsDevice(g,true,false);
                this.m_Graphics.setTextSize(this.CORE_FontSize);                
                // Layout runs again before printing, because printing now draws through the
                // graphics wrapper bound to this final bitmap.
                this.CORE_render();
                if(this.CORE_DocumentProperties != null){
                    // ForeColor is written into the shared document options, so it stays in effect
                    // for later draws that do not set it again.
                    this.CORE_DocumentProperties.SciWriter_Options.Math_Color = ForeColor;
                }
                this.CORE_print(new Rectangle(0,0,nImageWidth,nImageHeight)); 
                if(bTransparent == true){
                    // Transparency is applied last, to the finished image.
                    retValue.MakeTransparent();
                }
                    
            }catch{}
            // If an exception occurs after the first bitmap was created, whichever bitmap was
            // assigned last is returned, which may be only partly drawn.
            return retValue;      
        }
        /*
        * Calculates Left,Top, Right, Bottom
        * Bitmap Image Margins
        * for size persentation improvement
        * in external View Areas ( v0.3.5.9 )
        */  
        private void _CalcMargins(float fontSize,ref int nLeftMargin,ref int nTopMargin,ref int nRightMargin,ref int nBottomMargin){
            // Margins come from named space widths at the given size in the font named in these
            // calls. The left margin is a medium space shrunk by 10 percent, the right margin a
            // thin space, and the top and bottom margins a very very thin space. Each is rounded
            // to whole pixels and held to at least 2.
            float   estringLeftMargin  = 0;
            float   estringRightMargin = 0;
            float   estringTopMargin   = 0;
            // All four outputs are zeroed first, so a failed space lookup yields zero margins.
            nLeftMargin                = 0;
            nRightMargin               = 0;
            nTopMargin                 = 0;
            nBottomMargin              = 0;
            try{                
                estringLeftMargin  = m_Graphics.GetEMSpace(enumSpace.mediumspace,
                                                           fontSize,
                                                           "Times New Roman");
                // Example: a medium space of 5.0 becomes 4.5 here.
                estringLeftMargin *= (1.0f - 0.1f);                
                estringRightMargin = m_Graphics.GetEMSpace(enumSpace.thinspace,
                                                           fontSize,
                                                           "Times New Roman");
                estringTopMargin   = m_Graphics.GetEMSpace(enumSpace.veryverythinspace,
                                                           fontSize,
                                                           "Times New Roman");
                // Math.Round rounds halves to even, so 4.5 gives 4 and 5.5 gives 6.
                nLeftMargin   = Convert.ToInt32(System.Math.Round(estringLeftMargin));
                nRightMargin  = Convert.ToInt32(System.Math.Round(estringRightMargin));
                nTopMargin    = Convert.ToInt32(System.Math.Round(estringTopMargin));
                // Floor of 2 pixels. A very very thin space of 1.2 rounds to 1 and is raised to 2.
                // The left and right margins get the same floor, and the bottom margin simply
                // copies the top.
                nTopMargin    = System.Math.Max(nTopMargin,2);
                nLeftMargin   = System.Math.Max(nLeftMargin,2);
                nRightMargin  = System.Math.Max(nRightMargin,2);
                nBottomMargin = nTopMargin;      
            }catch{}
        }
        /*
        *
        * (v0.2.0.9)
        */
        private void CORE_LoadMathML_Inner(XmlTextReader xr){
            // Clears the previous tree, selection, origin, IDs and image cache first, so a failure
            // below leaves the core without the old document.
            CORE_free();
            XmlDocument xmlDoc     = new XmlDocument();
            xmlDoc.PreserveWhitespace = true;
            string docStr          = "";
            /* Partial XML reader */
            xr.WhitespaceHandling = WhitespaceHandling.None;
            xr.MoveToContent();
            string readerString = "";
            // Reads the whole element the reader is positioned on as one string. MoveToContent has
            // skipped anything that comes before that first element.
            readerString        = xr.ReadOuterXml();
            bool result;
            string outString    = "";
            // When the basic operator conversion reports failure, the raw markup is used
            // unchanged.
            result              = this.m_MathMLEntityManager.convertBasicOperators(readerString,ref outString);
            if(result == false){
                outString = readerString;
            }            
            string entityString = "";
            // Declarations returned by the entity manager for this markup are prepended, so that
            // LoadXml can resolve the named entities the markup uses.
            entityString        = this.m_MathMLEntityManager.getEntityDeclarations(outString);
            docStr              = entityString + outString;
            // Throws on malformed markup. CORE_LoadMathML catches that and reports an invalid
            // document.
            xmlDoc.LoadXml(docStr);
            XmlNode rootElement = xmlDoc.DocumentElement; 
            // The new root node is created before the tree is built, so m_RootNode is non-null
            // from here even if building it below fails.
            m_RootNode          = new CNode();            
            /* (v0.1.2.6) empty math element handling */
            if(rootElement.Name == "math"){
                try{
                    // An empty math element receives one mrow child in the MathML namespace before
                    // the tree is built.
                    if(rootElement.ChildNodes.Count == 0){
                        XmlNode mrowNode = null;
                        mrowNode = xmlDoc.CreateNode(XmlNodeType.Element,
                                                     "mrow",
                                                     "http://www.w3.org/1998/Math/MathML");
                        if(mrowNode != null){
                            rootElement.AppendChild(mrowNode);
                        }
                    }
                }catch{}
            }
            if(rootElement != null){
                m_RootNode.nodeName = rootElement.Name;
                string sDummy1      = "";
                string sDummy2      = "";                                
                // Builds the node tree recursively from the DOM, sharing the type collection, the
                // ID list and the entity manager.
                m_RootNode.loadFromXMLNode(rootElement,
                                           m_Types,
                                           m_IDList,
                                           m_MathMLEntityManager,
                                           true,
                                           null,
                                           false,
                                           ref sDummy1,
                                           ref sDummy2,
                                           0,
                                           false,
                                           false,
                                           false);
			}
            /* select child nodes for 'progressive' applications */
            CNode selectMe = null;
            // The default selection is the first child of the root. When that child is the root's
            // only child and is a table whose first row starts with a cell that has content, the
            // selection moves to that content. Example: math > mtable > mtr > mtd > mi selects the
            // mi.
            selectMe = m_RootNode;
            try{
                /*
                * Special v0.3.2.1 Select handling
                */
                if((selectMe != null)&&(selectMe.hasChildNodes() == true)){
                    selectMe = selectMe.firstChild;
                    if((selectMe.mType.MathML_Type == enumType.m_table)&&
                        (selectMe.nextSibling == null)&&
                        (selectMe.firstChild != null)&&
                        (selectMe.firstChild.mType.MathML_Type == enumType.m_tr)){
                        CNode tr = selectMe.firstChild;
                        if((tr.firstChild != null)&&
                           (tr.firstChild.mType.MathML_Type == enumType.m_td)){
                            CNode td = tr.firstChild;
                            if(td.firstChild != null){
                                selectMe = td.firstChild;
                            }
                        }
                    }
                }
            }catch{}
            // A null first child falls back to the root.
            if(selectMe == null){                
                selectMe = m_RootNode;
            }           
            // CORE_free cleared both selections at the start of this method, so after a load
            // m_LastSelectedNode is always null.
            m_LastSelectedNode  = m_SelectedNode;
            m_SelectedNode      = selectMe;
		}    
              
        #region CORE Properties
        public CMathTypeCollection      CORE_Types{
			get{return  m_Types;}
            set{m_Types = value;}
		}
		public CMathEntityCollection    CORE_Entities{
			get{return  m_Entities;}
			set{m_Entities = value;}
		}		
		public COperatorDictionary      CORE_OperatorDictionary{
			get{return  m_OperatorDictionary;}
        }
		public CMathMLEntityManager     CORE_MathMLEntityManager{
			get{return  m_MathMLEntityManager;}
			set{m_MathMLEntityManager = value;}
		}		
		public CFontCollection          CORE_FontCollection{
			get{return  m_FontCollection;}
			set{m_FontCollection = value;}
		}
		public string                   CORE_HTMLNamespace{
			get{return  m_HTMLNamespace;}
		}
		public string                   CORE_MathMLNamespace{
			get{return  m_MathMLNamespace;}
		}
		public CIDList                  CORE_IDList{
			get{return m_IDList;}
			set{m_IDList = value;}
		}
		/// <summary>
		/// Rectangle is a struct, so this returns a copy. Width and height must be changed through
		/// CORE_setWidth and CORE_setHeight.
		/// </summary>
		public Rectangle                CORE_ClientRectangle{
			get{return m_ClientRectangle;}
		}
        public CXHTMLValidation         CORE_Validatior{
            get{return m_Validatior;}
            set{m_Validatior = value;}
        }
		public enumRenderMode           CORE_RenderMode{
			get{return  m_RenderMode;}
			set{m_RenderMode = value;}
		}
		public enumApplicationMode      CORE_ApplicationMode{
			get{return  m_ApplicationMode;}
			set{m_ApplicationMode = value;}
		}
		public CGraphics                CORE_Graphics{
			get{return m_Graphics;}
		}
		public CNode                    CORE_RootNode{
			get{return m_RootNode;}
			set{m_RootNode = value;}
		}
		public CNode                    CORE_SelectedNode{
			get{return  m_SelectedNode;}
			set{m_SelectedNode = value;}
		}
		public CNode                    CORE_LastSelectedNode{
			get{return  m_LastSelectedNode;}
			set{m_LastSelectedNode = value;}
		}
		public int                      CORE_Origin_Y{
			get{return m_oY;}				
		}
		/// <summary>
		/// Text width used for layout. It is 800 when there are no document properties or reading
		/// the option throws. The setter does nothing when properties are missing.
		/// </summary>
		public int                      CORE_TextWidth{
			get{
					int nTextWidth = 800;
					if(m_DocumentProperties != null){
						try{
							nTextWidth = m_DocumentProperties.SciWriter_Options.TextWidth;
						}catch{
							
						}
					}
					return nTextWidth;
				}
			set{
					int nValue = value;
					try{
						m_DocumentProperties.SciWriter_Options.TextWidth = nValue;
					}catch{}
				}
		}
        /// <summary>
        /// Setting the size also updates the graphics wrapper's text size when a wrapper exists,
        /// and failures of that update are ignored.
        /// </summary>
        public float                    CORE_FontSize{
			get{ return m_FontSize; }
			set{
                    m_FontSize = value;
                    if(m_Graphics != null){
                        try{
                            this.m_Graphics.setTextSize(CORE_FontSize); 
                        }catch{}
                    }
				}
		}
        /// <summary>
        /// Directory of CORE_FileName, or an empty string when the name is empty or the file does
        /// not exist on disk.
        /// </summary>
        public string                   CORE_FilePath{
            get{
                    string   sFilePath = "";
                    try{
                        string sFileName = "";
                        sFileName = this.CORE_FileName;
                        if((sFileName.Length > 0)&&(System.IO.File.Exists(sFileName) == true)){
                            sFilePath = Path.GetDirectoryName(sFileName);
                        }
                    }catch{}
                    return sFilePath;
               }            
        }
		/// <summary>
		/// Collapses each doubled backslash to one. Example: a\\b, written with two backslash
		/// characters, becomes a\b. A null value throws from Replace.
		/// </summary>
		public string                   CORE_FileName{
			get{ return m_FileName; }
			set{
					string fName = "";
					fName = value;
                    fName = fName.Replace("\\\\","\\");// [2.2.35 20-07-2005]
					m_FileName =  fName;
			}
        }
        public int                      CORE_JpegImageResolution{
            get{ return m_Jpeg_ImageResolution; }
            set{m_Jpeg_ImageResolution = value;}
        }
        public CSciWriter_DocumentProperties CORE_DocumentProperties{
            get{ return m_DocumentProperties; }
            set{ m_DocumentProperties = value;}
        }
        #endregion
        
        #region MathML save processors                                  
        
        /// <summary>
        /// Escapes characters that are special in LaTeX text. Backslashes are first parked as @@@,
        /// so that the backslashes added by later replacements are not escaped again, and are
        /// turned into $\backslash$ at the end. Example: 50% of $5 becomes 50\% of \$5. Empty input
        /// is returned as is; null input throws inside the try, and null is returned.
        /// </summary>
        public string CORE_LaTeX_Convert_SpecialCharacters(string text){
            string retValue = "";            
            retValue        = text;           
            try{
                if(text.Length > 0){
                    retValue = retValue.Replace(@"\","@@@");
                    // The dollar sign is escaped before <, > and | are wrapped in $...$, so those
                    // added dollars stay math delimiters.
                    retValue = retValue.Replace("#",@"\#");
                    retValue = retValue.Replace("$",@"\$");
                    retValue = retValue.Replace("%",@"\%");
                    retValue = retValue.Replace("&",@"\&");
                    retValue = retValue.Replace("_",@"\_");
                    // Braces are escaped before ~ and ^ turn into \symbol{...}, so the braces of
                    // those commands are left intact.
                    retValue = retValue.Replace("{",@"\{");
                    retValue = retValue.Replace("}",@"\}");
                    retValue = retValue.Replace("~",@"\symbol{126}");
                    retValue = retValue.Replace("^",@"\symbol{94}");
                    retValue = retValue.Replace("<",@"$<$");
                    retValue = retValue.Replace(">",@"$>$");
                    retValue = retValue.Replace("|",@"$|$");
                    retValue = retValue.Replace("\u00A0"," "); //\u00A0 U+00A0 nbsp U+00A0 no-break space (with width equal to a space)                     
                    // The degree, acute, micro and euro signs become commands inside \mbox. Their
                    // backslashes are inserted after the parking step, so they survive as
                    // commands.
                    retValue = retValue.Replace("°",@"\mbox{$^\circ$}");
                    retValue = retValue.Replace("´",@"\mbox{$\acute{}$}");
                    retValue = retValue.Replace("µ",@"\mbox{$\mathrm{\mu}$}");                                        
                    retValue = retValue.Replace("€",@"\mbox{\euro}"); 
                    retValue = retValue.Replace("@@@",@"$\backslash$"); 
                }
            }catch{
                
            }  
            return retValue; 
        }
        #endregion
                       
        #region MathML save processors         
        /// <summary>
        /// Prepares one node for the LaTeX stylesheet. An entity reference becomes text: the
        /// entity's LaTeX padded with spaces, or " ? " when it has none. mover, munder and
        /// munderover get a class attribute naming a LaTeX accent or arrow command chosen from the
        /// operator's entity. Text in mtext is escaped, and text that is exactly &amp; or % in
        /// other MathML elements is escaped.
        /// </summary>
        public void CORE_MathML_prepare_LaTeX_Export_Node(XmlDocument xmlDoc,XmlNode node){                        
            if(node != null){
                if(node.NodeType == XmlNodeType.EntityReference){
                    CMathMLEntity entity = null;
                    entity = m_MathMLEntityManager.getEntity_ByEntityName(node.Name);
                    // Entity names the manager does not know are left as references.
                    if(entity != null){
                        try{
                            if(entity.HasLaTeX == true){
                                XmlNode parentNode = node.ParentNode;
                                XmlNode newNode    = xmlDoc.CreateNode(XmlNodeType.Text,"","");
                                newNode.Value      = " " + entity.LaTeX + " ";
                                parentNode.ReplaceChild(newNode,node);
                            }else{
                                XmlNode parentNode = node.ParentNode;
                                XmlNode newNode    = xmlDoc.CreateNode(XmlNodeType.Text,"","");
                                newNode.Value      = " ? ";
                                parentNode.ReplaceChild(newNode,node);
                            }
                        }catch{}
                    }
                }else{
                          /*
                           *  class of element, for some entities..
                           *  check for check for inner <mo> stretchy="true" pattern!! 
                           */
                          if(node.NodeType == XmlNodeType.Element){
                              // Only a two-child mover or munder qualifies, that is, a base and
                              // one script.
                              if((((node.Name == "mover")&&(node.ChildNodes.Count == 2))||
                                  ((node.Name == "munder")&&(node.ChildNodes.Count == 2)))){
                                  XmlNode firstChild = null;
                                  firstChild         = node.ChildNodes[0];
                                  bool ok2Class      = false;
                                  // A child that is an mrow with a single child is looked through
                                  // to that child; the same unwrapping is applied to every
                                  // operator checked below.
                                  if((firstChild != null)&&(firstChild.NodeType == XmlNodeType.Element)&&
                                     (firstChild.Name == "mrow")&&(firstChild.HasChildNodes)&&(firstChild.ChildNodes.Count == 1)){
                                      firstChild = firstChild.FirstChild;
                                  }
                                  if((firstChild != null)&&(firstChild.NodeType == XmlNodeType.Element)&&(firstChild.Name == "mo")){
                                      //test stretchy=true
                                      bool bStretchy = true;
                                      try{
                                          XmlNode stretchyNode = null;
                                          stretchyNode         = firstChild.Attributes.GetNamedItem("stretchy");
                                          if(stretchyNode != null){
                                              bStretchy = Convert.ToBoolean(stretchyNode.Value);
                                          }
                                      }catch{}                                       
                                      if((bStretchy == true)&&(firstChild.HasChildNodes)){
                                          XmlNode entityNode = null;
                                          entityNode         = firstChild.ChildNodes[0];
                                          if((entityNode != null)&&(entityNode.NodeType == XmlNodeType.EntityReference)){
                                              CMathMLEntity entity = null;
                                              entity               = m_MathMLEntityManager.getEntity_ByEntityName(entityNode.Name);
                                              if(entity != null){
                                                  XmlAttribute attrib = xmlDoc.CreateAttribute("class");                
                                                  if((node.Name == "mover")||(node.Name == "munder")){
                                                      // The Unicode code of the base operator's entity
                                                      // picks one of five extensible arrow commands. A
                                                      // match sets ok2Class, so the script is not
                                                      // examined.
                                                      switch(entity.Unicode){
                                                          case "0F577":{
                                                              attrib.Value = "xrightarrow";
                                                              node.Attributes.Append(attrib);
                                                              ok2Class = true;                                                              
                                                              break;
                                                          }
                                                          case "0F576":{   
                                                              attrib.Value = "xleftarrow";
                                                              node.Attributes.Append(attrib);
                                                              ok2Class = true;                                    
                                                              break;
                                                          }
                                                          case "0F578":{   
                                                              attrib.Value = "xleftrightarrow";
                                                              node.Attributes.Append(attrib);
                                                              ok2Class = true;                                    
                                                              break;
                                                          }
                                                          case "021C6":{   
                                                              attrib.Value = "xleftrightarrows";
                                                              node.Attributes.Append(attrib);
                                                              ok2Class = true;                                    
                                                              break;
                                                          }
                                                          case "021C4":{   
                                                              attrib.Value = "xrightleftarrows";
                                                              node.Attributes.Append(attrib);
                                                              ok2Class = true;                                    
                                                              break;
                                                          }
                                                          default:{
                                                              break;
                                                          }
                                                      }
                                                  }
                                              }
                                          }
                                      }
                                  }
                                  // When no arrow matched on the base, the second child, the
                                  // script, is examined for accents and braces.
                                  if(ok2Class == false){
                                      firstChild = node.ChildNodes[1];
                                      if((firstChild != null)&&(firstChild.NodeType == XmlNodeType.Element)&&
                                         (firstChild.Name == "mrow")&&(firstChild.HasChildNodes)&&(firstChild.ChildNodes.Count == 1)){
                                          firstChild = firstChild.FirstChild;
                                      }
                                      if((firstChild != null)&&(firstChild.NodeType == XmlNodeType.Element)&&(firstChild.Name == "mo")){
                                          //test stretchy=true
                                          bool bStretchy = true;
                                          try{
                                              XmlNode stretchyNode = null;
                                              stretchyNode = firstChild.Attributes.GetNamedItem("stretchy");
                                              if(stretchyNode != null){
                                                  bStretchy = Convert.ToBoolean(stretchyNode.Value);
                                              }
                                          }catch{}        
                                          // Unlike the base, the script is examined whatever its
                                          // stretchy value. Stretchy only decides which of the two
                                          // mover tables below applies, and which munder arrows
                                          // are possible.
                                          if(firstChild.HasChildNodes){
                                              XmlNode entityNode = null;
                                              entityNode = firstChild.ChildNodes[0];
                                              if((entityNode != null)&&(entityNode.NodeType == XmlNodeType.EntityReference)){
                                                  CMathMLEntity entity = null;
                                                  entity = m_MathMLEntityManager.getEntity_ByEntityName(entityNode.Name);
                                                  if(entity != null){
                                                      XmlAttribute attrib = xmlDoc.CreateAttribute("class");                        
                                                      if(node.Name == "mover"){
                                                          // Stretchy over-scripts map to wide or arrow
                                                          // commands, and non-stretchy ones map to the narrow
                                                          // forms below. The code that yields hat does so
                                                          // either way, while the codes yielding widehat and
                                                          // widetilde give hat and tilde when not stretchy.
                                                          if(bStretchy == true){
                                                              switch(entity.Unicode){
                                                                  case "02190":{ 
                                                                      attrib.Value = "overleftarrow";
                                                                      node.Attributes.Append(attrib);
                                                                      break;
                                                                  }
                                                                  case "02192":{ 
                                                                      attrib.Value = "overrightarrow";
                                                                      node.Attributes.Append(attrib);
                                                                      break;
                                                                  }
                                                                  case "02194":{ 
                                                                      attrib.Value = "overleftrightarrow";
                                                                      node.Attributes.Append(attrib);
                                                                      break;
                                                                  }
                                                                  case "021C0":{ 
                                                                      attrib.Value = "vec";
                                                                      node.Attributes.Append(attrib);
                                                                      break;
                                                                  }
                                                                  case "002DC":{ 
                                                                      attrib.Value = "widetilde";
                                                                      node.Attributes.Append(attrib);
                                                                      break;
                                                                  }
                                                                  case "0005E":{ 
                                                                      attrib.Value = "widehat";
                                                                      node.Attributes.Append(attrib);
                                                                      break;
                                                                  }
                                                                  case "002C6":{ 
                                                                      attrib.Value = "hat";
                                                                      node.Attributes.Append(attrib);
                                                                      break;
                                                                  }
                                                              }                                
                                                          }else{
                                                              switch(entity.Unicode){
                                                                  case "0005E":{
                                                                      attrib.Value = "hat";
                                                                      node.Attributes.Append(attrib);
                                                                      break;
                                                                  }
                                                                  case "002C6":{
                                                                      attrib.Value = "hat";
                                                                      node.Attributes.Append(attrib);
                                                                      break;
                                                                  }
                                                                  case "002DC":{
                                                                      attrib.Value = "tilde";
                                                                      node.Attributes.Append(attrib);
                                                                      break;
                                                                  }
                                                              }
                                                          }
                                                      // These over-script codes apply whatever the
                                                      // stretchy value is: overline, overbrace and the
                                                      // one- to four-dot accents.
                                                      switch(entity.Unicode){
                                                          case "000AF":{ 
                                                                  attrib.Value = "overline";
                                                                  node.Attributes.Append(attrib);
                                                                  break;
                                                              }
                                                          case "0FE37":{ 
                                                                  attrib.Value = "overbrace";
                                                                  node.Attributes.Append(attrib);
                                                                  break;
                                                              }
                                                          case "002D9":{ 
                                                                  attrib.Value = "dot";
                                                                  node.Attributes.Append(attrib);
                                                                  break;
                                                              }
                                                          case "000A8":{ 
                                                                  attrib.Value = "ddot";
                                                                  node.Attributes.Append(attrib);
                                                                  break;
                                                              }
                                                          case "020DB":{ 
                                                                  attrib.Value = "dddot";
                                                                  node.Attributes.Append(attrib);
                                                                  break;
                                                              }
                                                          case "020DC":{ 
                                                                  attrib.Value = "ddddot";
                                                                  node.Attributes.Append(attrib);
                                                                  break;
                                                              }
                                                      }
                                                  }else if(node.Name == "munder"){
                                                      // Stretchy under-scripts can map to an under arrow.
                                                      // The two codes in the next switch give underline
                                                      // and underbrace whatever the stretchy value is.
                                                      if(bStretchy == true){
                                                          switch(entity.Unicode){
                                                              case "02190":{ 
                                                                  attrib.Value = "underleftarrow";
                                                                  node.Attributes.Append(attrib);
                                                                  break;
                                                              }
                                                              case "02192":{ 
                                                                  attrib.Value = "underrightarrow";
                                                                  node.Attributes.Append(attrib);
                                                                  break;
                                                              }
                                                              case "02194":{ 
                                                                  attrib.Value = "underleftrightarrow";
                                                                  node.Attributes.Append(attrib);
                                                                  break;
                                                              }
                                                          }
                                                      }
                                                      switch(entity.Unicode){
                                                          case "00332":{ 
                                                                  attrib.Value = "underline";
                                                                  node.Attributes.Append(attrib);
                                                                  break;
                                                              }
                                                          case "0FE38":{ 
                                                                  attrib.Value = "underbrace";
                                                                  node.Attributes.Append(attrib);
                                                                  break;
                                                              }
                                                      }                                      
                                                  }
                                              }
                                          }
                                      }
                                  }
                                  }
                              }else if((node.Name == "munderover")){
                                  //they can be mixed..
                                  string classValue = "";
                                  // A munderover needs exactly three children: base, under-script
                                  // and over-script. The base is first tested for an extensible
                                  // arrow, as for mover. If none matches, the over-script and the
                                  // under-script are each mapped to a command and the two are
                                  // joined into one class value.
                                  if((node.HasChildNodes)&&(node.ChildNodes.Count == 3)){
                                      bool arrow   = false;
                                      XmlNode mo_Arrows = null;
                                      mo_Arrows         = node.ChildNodes[0];
                                      if((mo_Arrows != null)&&(mo_Arrows.NodeType == XmlNodeType.Element)&&
                                        (mo_Arrows.Name == "mrow")&&(mo_Arrows.HasChildNodes)&&(mo_Arrows.ChildNodes.Count == 1)){
                                          mo_Arrows = mo_Arrows.FirstChild;
                                      }
                                      if((mo_Arrows != null)&&(mo_Arrows.NodeType == XmlNodeType.Element)&&(mo_Arrows.Name == "mo")){
                                          //test stretchy=true
                                          bool bStretchy = true;
                                          try{
                                              XmlNode stretchyNode = null;
                                              stretchyNode         = mo_Arrows.Attributes.GetNamedItem("stretchy");
                                              if(stretchyNode != null){
                                                  bStretchy = Convert.ToBoolean(stretchyNode.Value);
                                              }
                                          }catch{}
                                          if((bStretchy == true)&&(mo_Arrows.HasChildNodes)){
                                              XmlNode entityNode = null;
                                              entityNode         = mo_Arrows.ChildNodes[0];
                                              if((entityNode != null)&&(entityNode.NodeType == XmlNodeType.EntityReference)){
                                                  CMathMLEntity entity = null;
                                                  entity               = m_MathMLEntityManager.getEntity_ByEntityName(entityNode.Name);
                                                  if(entity != null){
                                                      XmlAttribute attrib = xmlDoc.CreateAttribute("class");                
                                                      if(node.Name == "munderover"){
                                                          switch(entity.Unicode){
                                                              case "0F577":{
                                                                  attrib.Value = "xrightarrow";
                                                                  node.Attributes.Append(attrib);
                                                                  arrow = true;                                                              
                                                                  break;
                                                              }
                                                              case "0F576":{   
                                                                  attrib.Value = "xleftarrow";
                                                                  node.Attributes.Append(attrib);
                                                                  arrow = true;                                                                           
                                                                  break;
                                                              }
                                                              case "0F578":{   
                                                                  attrib.Value = "xleftrightarrow";
                                                                  node.Attributes.Append(attrib);
                                                                  arrow = true;                                                                          
                                                                  break;
                                                              }
                                                              case "021C6":{   
                                                                  attrib.Value = "xleftrightarrows";
                                                                  node.Attributes.Append(attrib);
                                                                  arrow = true;                                                                          
                                                                  break;
                                                              }
                                                              case "021C4":{   
                                                                  attrib.Value = "xrightleftarrows";
                                                                  node.Attributes.Append(attrib);
                                                                  arrow = true;                                                                          
                                                                  break;
                                                              }
                                                          }
                                                      }
                                                  }
                                              }
                                          }
                                      }
                                      //arrow == false
                                      if(arrow == false){
                                            // ChildNodes[1], the under-script, supplies the
                                            // suffix, and ChildNodes[2], the over-script, supplies
                                            // the prefix.
                                            XmlNode mo_Explicit   = null;
                                            mo_Explicit         = node.ChildNodes[1];
                                            XmlNode mo_Accents    = null;
                                            mo_Accents            = node.ChildNodes[2];
                                            if((mo_Accents != null)&&(mo_Accents.NodeType == XmlNodeType.Element)&&
                                               (mo_Accents.Name == "mrow")&&(mo_Accents.HasChildNodes)&&(mo_Accents.ChildNodes.Count == 1)){
                                                 mo_Accents = mo_Accents.FirstChild;
                                            }
                                            if((mo_Accents != null)&&(mo_Accents.NodeType == XmlNodeType.Element)&&(mo_Accents.Name == "mo")){
                                                //test stretchy=true
                                                bool bStretchy = true;
                                                try{
                                                    XmlNode stretchyNode = null;
                                                    stretchyNode         = mo_Accents.Attributes.GetNamedItem("stretchy");
                                                    if(stretchyNode != null){
                                                        bStretchy = Convert.ToBoolean(stretchyNode.Value);
                                                    }
                                                }catch{}
                                                // Here, unlike the two-child case, the over-script
                                                // must be stretchy to be mapped.
                                                if((bStretchy == true)&&(mo_Accents.HasChildNodes)){
                                                    XmlNode entityNode = null;
                                                    entityNode         = mo_Accents.ChildNodes[0];
                                                    if((entityNode != null)&&(entityNode.NodeType == XmlNodeType.EntityReference)){
                                                        CMathMLEntity entity = null;
                                                        entity               = m_MathMLEntityManager.getEntity_ByEntityName(entityNode.Name);
                                                        if(entity != null){
                                                            XmlAttribute attrib = xmlDoc.CreateAttribute("class");                
                                                            if(node.Name == "munderover"){
                                                                switch(entity.Unicode){
                                                                    case "02190":{ 
                                                                        classValue += "overleftarrow";
                                                                        break;
                                                                    }
                                                                    case "02192":{ 
                                                                        classValue += "overrightarrow";
                                                                        break;
                                                                    }
                                                                    case "02194":{ 
                                                                        classValue += "overleftrightarrow";
                                                                        break;
                                                                    }
                                                                    case "000AF":{ 
                                                                        classValue += "overline";
                                                                        break;
                                                                    }
                                                                    case "0FE37":{ 
                                                                        classValue += "overbrace";
                                                                        break;
                                                                    }
                                                                    case "021C0":{ 
                                                                        classValue += "vec";
                                                                        break;
                                                                    }
                                                                    case "0005E":{ 
                                                                        classValue += "widehat";
                                                                        break;
                                                                    }
                                                                    case "002DC":{ 
                                                                        classValue += "widetilde";
                                                                        break;
                                                                    }
                                                                    case "002D9":{ 
                                                                        classValue += "dot";
                                                                        break;
                                                                    }
                                                                    case "000A8":{ 
                                                                        classValue += "ddot";
                                                                        break;
                                                                    }
                                                                    case "020DB":{ 
                                                                        classValue += "dddot";
                                                                        break;
                                                                    }
                                                                    case "020DC":{ 
                                                                        classValue += "ddddot";
                                                                        break;
                                                                    }
                                                                }
                                                            }                                                      
                                                        }
                                                    }
                                                }
                                            }
                                            if((mo_Explicit != null)&&(mo_Explicit.NodeType == XmlNodeType.Element)&&
                                               (mo_Explicit.Name == "mrow")&&(mo_Explicit.HasChildNodes)&&(mo_Explicit.ChildNodes.Count == 1)){
                                               mo_Explicit = mo_Explicit.FirstChild;
                                            }
                                            if((mo_Explicit != null)&&(mo_Explicit.NodeType == XmlNodeType.Element)&&(mo_Explicit.Name == "mo")){
                                                //test stretchy=true
                                                bool bStretchy = true;
                                                try{
                                                    XmlNode stretchyNode = null;
                                                    stretchyNode         = mo_Explicit.Attributes.GetNamedItem("stretchy");
                                                    if(stretchyNode != null){
                                                        bStretchy = Convert.ToBoolean(stretchyNode.Value);
                                                    }
                                                }catch{}
                                                if((bStretchy == true)&&(mo_Explicit.HasChildNodes)){
                                                    XmlNode entityNode = null;
                                                    entityNode         = mo_Explicit.ChildNodes[0];
                                                    if((entityNode != null)&&(entityNode.NodeType == XmlNodeType.EntityReference)){
                                                        CMathMLEntity entity = null;
                                                        entity               = m_MathMLEntityManager.getEntity_ByEntityName(entityNode.Name);
                                                        if(entity != null){
                                                            XmlAttribute attrib = xmlDoc.CreateAttribute("class");                
                                                            if(node.Name == "munderover"){
                                                                switch(entity.Unicode){
                                                                    case "02190":{ 
                                                                        // The under part is appended with a leading
                                                                        // underscore. Example: an overbrace over-script and
                                                                        // an underbrace under-script give the class
                                                                        // overbrace_underbrace. An under-script alone gives
                                                                        // _underbrace, and an over-script alone gives
                                                                        // overbrace.
                                                                        classValue += "_underleftarrow";
                                                                        break;
                                                                    }
                                                                    case "02192":{ 
                                                                        classValue += "_underrightarrow";
                                                                        break;
                                                                    }
                                                                    case "02194":{ 
                                                                        classValue += "_underleftrightarrow";
                                                                        break;
                                                                    }
                                                                    case "0FE38":{ 
                                                                        classValue += "_underbrace";
                                                                        break;
                                                                    }
                                                                }
                                                            }                                                      
                                                        }
                                                    }
                                                }
                                            }
                                            // The class is added only when at least one script
                                            // matched.
                                            if(classValue.Length > 0){
                                                XmlAttribute attrib = xmlDoc.CreateAttribute("class");
                                                attrib.Value = classValue;
                                                node.Attributes.Append(attrib);
                                            } 
                                      }
                                  }
                              }
                          }else if((node.NodeType == XmlNodeType.Text)
                                  &&(node.ParentNode != null)&&(node.ParentNode.NodeType == XmlNodeType.Element)){
                              // Text directly inside mtext gets the full LaTeX escaping.
                              if(node.ParentNode.Name == "mtext"){
                                  try{
                                      string convertedString = this.CORE_LaTeX_Convert_SpecialCharacters(node.Value);
                                      node.Value = convertedString;
                                  }catch{}
                              }else if(node.ParentNode.NamespaceURI == "http://www.w3.org/1998/Math/MathML"){
                                  /* other means to export valid mathml, 
                                   * allowing escape sequences creation 
                                   * think of validating xml schema restrictions, thanks WebEQ  (v0.3.6.5)
                                   */
                                  try{
                                     
                                      // Other MathML text is escaped only when it is exactly & or
                                      // %, and longer text is left as is. Example: % becomes \%,
                                      // but 5% is unchanged.
                                      string nodeValue = "";
                                      nodeValue = node.Value;
                                      if(nodeValue == "&"){
                                          node.Value = @"\&";
                                      }
                                      if(nodeValue == "%"){
                                          node.Value = @"\%";
                                      }
                                  }catch{}                    
                              }
                          }
                }
            }
        }
        /*
         * The save processor has been splitted in two pieces because
         * it is able to create a few number of mathml non compliant rules
         * ei single mstyle child rule
         * In general the non mathml compliant stuff goes here (v3.2.1)
         * NEW! we 're going to convert back single base mo,mi,mn,ms
         * in uniforms entyties           
        */
        public XmlNode CORE_MathML_save_postProcessor_Node(XmlNode XMLNode){        
            // Returns the node that now holds this position: the input itself, or its only child
            // when an mstyle is unwrapped.
            XmlNode returnNode = XMLNode;            
            string  XMLNodeName = "";
            if((XMLNode != null)&&(XMLNode.NodeType == XmlNodeType.Element)){
                XMLNodeName = XMLNode.Name;
                // Unwraps an mstyle whose only child is an mi, mo, ms or mn and whose attributes
                // are all among mathvariant, mathsize, mathcolor and mathbackground. An mstyle
                // with no attributes also qualifies. Example: an mstyle with mathcolor="red"
                // around mi x becomes an mi with mathcolor="red" that holds x.
                if((XMLNodeName == "mstyle")&&(XMLNode.HasChildNodes == true)&&(XMLNode.ChildNodes.Count == 1)){
                    bool bRemoveStyle_Node = false;
                    XmlNode child          = null;
                    child                  = XMLNode.FirstChild;
                    try{
                        if(child != null){
                            if((child.Name == "mi")||(child.Name == "mo")||(child.Name == "ms")||(child.Name == "mn")){
                                if(XMLNode.Attributes != null){
                                    bool bMathFontsOnly = true;
                                    int  nI             = 0;
                                    for(nI=0; nI < XMLNode.Attributes.Count; nI++){
                                        if((XMLNode.Attributes[nI].Name != "mathvariant")&&(XMLNode.Attributes[nI].Name != "mathsize")&&
                                           (XMLNode.Attributes[nI].Name != "mathcolor")&&(XMLNode.Attributes[nI].Name != "mathbackground")){
                                            bMathFontsOnly = false;
                                        }
                                    }
                                    if((bMathFontsOnly == true)&&(nI == XMLNode.Attributes.Count)){
                                        bRemoveStyle_Node = true;
                                    }
                                }
                            }
                        }
                    }catch{}
                    // Each attribute is cloned onto the child, and then the child takes the
                    // mstyle's place in the parent. A failure on one attribute is skipped, and the
                    // remaining attributes are still copied.
                    if(bRemoveStyle_Node == true){
                        try{
                            for(int nI = 0; nI < XMLNode.Attributes.Count; nI++){
                                try{
                                    child.Attributes.Append((XmlAttribute)XMLNode.Attributes[nI].Clone());
                                }catch{}
                            }
                            XMLNode.ParentNode.ReplaceChild(child,XMLNode);
                            returnNode = child;
                        }catch{}
                    }
                }
            }
            return returnNode;               
        }
        /*
         * v0.3.1.5
         * create an xml dom with the current content
         */
        public XmlDocument CORE_MathML_GetXmlDOM(bool bNumeric_Character_Entities,bool bLaTeX_Export){            
            // Builds a fresh DOM from the tree on each call. saveToXML fills the document and sets
            // bResolve_Virtual_Entity, and the result then goes through the mstyle
            // post-processing.
            XmlDocument xmlDoc           = new XmlDocument();
            bool bResolve_Virtual_Entity = false;
            XmlNode rootNode             = null; 
            XmlNode declarationNode      = null;
            CORE_RootNode.saveToXML(xmlDoc,null,null,"UTF-8","",null,null,ref rootNode,ref declarationNode,bLaTeX_Export,ref bResolve_Virtual_Entity);            
            _save_postProcessor(xmlDoc);
            // When numeric entities are requested, the document element's markup goes through the
            // entity manager's name-to-code conversion and is reloaded. If that fails or gives an
            // empty string, the unconverted markup is reloaded instead. Either way only the
            // document element's markup is reloaded, so any nodes outside it are dropped.
            if(bNumeric_Character_Entities == true){
                string documentOuterXml                   = "";
                string replacedEntityCharacterCodeContent = "";
                XmlNode documentElement = xmlDoc.DocumentElement;
                documentOuterXml = documentElement.OuterXml;
                try{
                    if(CORE_MathMLEntityManager.convertEntityNameToCode(documentOuterXml,ref replacedEntityCharacterCodeContent) == true){
                        if(replacedEntityCharacterCodeContent.Length > 0){
                            xmlDoc.LoadXml(replacedEntityCharacterCodeContent);
                            return xmlDoc;
                        }
                    }
                }catch{}
                xmlDoc.LoadXml(documentOuterXml);
            }else if(bLaTeX_Export == false){
                if(bResolve_Virtual_Entity == true){
                    _ResolveVirtualEntities(xmlDoc,xmlDoc.DocumentElement);
                }
            }
            return xmlDoc;
        }
        /*
        * v0.2.0.9
        *
        *
        * "... , use \n chars for the newLine sequence instead of \r\n"
        *
        * Load Xml with Regexp newline patch
        * 
        * Prepare for validation: add xml declaration if not present
        * 
        * Retrieve xhtml content
        * 
        * Prepare for MathML parsing:
        * - HTML Entities to MathML entities converter
        * - HTML Entities to Numeric Character Reference Entities
        * 
        * 
        */
        public enum_LoadResult CORE_LoadMathML(string  sMathML,
                                               string  sFileName,
                                               bool    bValidate,
                                               bool    bWebEQ_CompliantMode,
                                               ref     string sError,
                                               ref     int nErrorLine,
                                               ref     int nErrorPos){
			// Returns ok only after the reader pass succeeds. File, JPEG, validation and parse
			// failures return their own codes, and an exception outside the inner handlers returns
			// initial.
			enum_LoadResult returnValue = enum_LoadResult.initial;
            int ImageResolution = this.CORE_JpegImageResolution;
            int tmp_dpi         = 0;
            // The current resolution is saved here and restored only on success, so after any
            // failed load CORE_JpegImageResolution stays 0.
            tmp_dpi             = CORE_JpegImageResolution;
			try{
				//load core                                
                this.CORE_RenderMode   = enumRenderMode.complete;
				nErrorLine             = 1;
				nErrorPos              = 1;  
                CORE_JpegImageResolution = 0;

                // A non-empty file name replaces the sMathML argument with the file's content.
                if(sFileName.Length > 0){
                    CFilePath filePath;
                    try{
                        filePath = new CFilePath(sFileName);
                        if (filePath.validateForLoad() == false){
                            return enum_LoadResult.error_file_exist;
                        }
                    }catch{
                        return enum_LoadResult.error_file_exist;
                    }
                    // Files with a three-letter JPG extension, in any letter case, are read
                    // through their JPEG comment instead of as text. This pairs with
                    // CORE_SaveAsJPG, which writes the MathML into that comment.
                    if((filePath.ext.Length == 3)&&(filePath.ext.ToUpper() == "JPG")){
                        bool bJPEG_Loaded = true;
                        CJpegComment jpegComment = new CJpegComment();
                        if(jpegComment.load(sFileName) == true){
                            CComment comment = null;
                            comment          = jpegComment.getComment();
                            if((comment != null)&&(comment.validate() == true)){
                                string sComment  = "";
                                sComment = comment.m_text.Trim();
                                // The trimmed comment must be longer than 6 characters, start with
                                // <math and end with >. Anything else is reported as error_load.
                                if((sComment.Length > 6)&&
                                   (sComment.Substring(0,5) == "<math")&&
                                   (sComment.Substring(sComment.Length - 1,1) == ">")){
                                    /* THUMBNAIL Comment image resolution */
                                    try{
                                        Image thumbNail = null;
                                        // The image's horizontal resolution, rounded, becomes the
                                        // value restored after a successful load. Example: 96.0
                                        // gives 96.
                                        thumbNail       = Image.FromFile(sFileName);
                                        if(thumbNail != null){
                                            tmp_dpi = Convert.ToInt32(System.Math.Round(thumbNail.HorizontalResolution));
                                            thumbNail.Dispose();
                                            thumbNail = null;
                                        }
                                    }catch{}
                                    // The untrimmed comment text is used here; it is trimmed along
                                    // with any other input below.
                                    sMathML = comment.m_text;
                                }else{
                                    bJPEG_Loaded = false;
                                }
                            }else{
                                bJPEG_Loaded = false;
                            }
                        }else{
                            bJPEG_Loaded = false;
                        }
                        if(bJPEG_Loaded == false){
                            return enum_LoadResult.error_load;
                        }
                    }else{
                        /* file stream reader */
                        StreamReader sr = null;                    
                        try{
                            // A read failure is ignored. sMathML then keeps the passed string, and
                            // if that is empty the load ends with error_load.
                            sr = File.OpenText(sFileName);
                            sMathML = sr.ReadToEnd();
                        }catch{
                            
                        }finally{
                            if(sr != null){
                                try{
                                    sr.Close();
                                }catch{}
                            }
                        }
                    }                    
                }
                /* if we want to load MathMLsample, we need at least the string */
				if(sMathML.Length > 0){
                    XmlTextReader xr = null;
                    try{
                        sMathML = sMathML.Trim();
                        /* 
                         * if they miss to declare the namespace URI..
                         * add a default content "http://www.w3.org/1998/Math/MathML" ...
                         * reassemble the mathml fragment, we accept <math> tag pieces
                         */
                        if((sMathML.Length > 5)&&(sMathML.IndexOf("<math",0,sMathML.Length) == 0)){
                            // Adds the default MathML namespace when the opening math tag has no
                            // xmlns= attribute. nPos is the index of the first >, moved back one
                            // for a self-closing tag so the attribute goes before the slash.
                            // Example: for <math><mi>x</mi></math>, nPos is 5 and the attribute is
                            // inserted there. For <math/>, the > is at 6, nPos becomes 5, and the
                            // result keeps its closing />.
                            int nPos   = 0;
                            int nPos2  = 0;
                            nPos = sMathML.IndexOf(">",0,sMathML.Length);
                            if(nPos > 4){
                                /* if it is autoclosing math tag, try repositioning */
                                if(sMathML[nPos-1] == '/' ){
                                    nPos--;                                        
                                }
                                // Only the exact text xmlns= counts, searched within the first
                                // nPos characters. A prefixed declaration such as xmlns:m does not
                                // match, so the default namespace is still added.
                                nPos2 = sMathML.IndexOf("xmlns=",0,nPos);
                                if(nPos2 == -1){
                                    sMathML  = sMathML.Substring(0,nPos) + " xmlns=" + '"' + @"http://www.w3.org/1998/Math/MathML" + '"' +
                                               sMathML.Substring(nPos,sMathML.Length - nPos);
                                }
                            }
                        }
                    }catch{}
                    /* (v2.4.17) mathml conformance */
                    if(bWebEQ_CompliantMode == true){
                        /* (v2.4.19) WebEQXML mathml conversions */
                        sMathML = sMathML.Replace(">!</mo>",">&excl;</mo>");
                        // In bWebEQ_CompliantMode, some literal punctuation inside mo becomes
                        // named entities, double-escaped lt, gt and amp are undone, and three
                        // numeric character references inside mo become the named forms shown.
                        sMathML = sMathML.Replace(">#</mo>",">&num;</mo>");
                        sMathML = sMathML.Replace(">/</mo>",">&sol;</mo>");
                        sMathML = sMathML.Replace(">&amp;lt;</mo>",">&lt;</mo>");
                        sMathML = sMathML.Replace(">&amp;gt;</mo>",">&gt;</mo>");
                        sMathML = sMathML.Replace(">&#x005F;</mo>",">&lowbar;</mo>");
                        sMathML = sMathML.Replace(">&#x0027;</mo>",">&apos;</mo>");
                        sMathML = sMathML.Replace(">&#x0022;</mo>",">&quot;</mo>");
                        // A percent sign alone in an mo becomes an mi.
                        sMathML = sMathML.Replace("<mo>%</mo>","<mi>%</mi>");   
                        
                        // Longest runs are replaced first. If the shorter pattern ran first, four
                        // primes would become two &Prime; instead of one &qprime;.
                        sMathML = sMathML.Replace("&prime;&prime;&prime;&prime;",@"&qprime;");
                        sMathML = sMathML.Replace("&prime;&prime;&prime;",@"&tprime;");
                        sMathML = sMathML.Replace("&prime;&prime;",@"&Prime;");
                        // The same longest-first order applies to the dot runs. For example
                        // "&dot;&dot;&dot;" becomes "&TripleDot;" and not "&Dot;&dot;".
                        sMathML = sMathML.Replace("&dot;&dot;&dot;&dot;",@"&DotDot;");
                        sMathML = sMathML.Replace("&dot;&dot;&dot;",@"&TripleDot;");
                        sMathML = sMathML.Replace("&dot;&dot;",@"&Dot;");
                        // (v3.8.1.1)
                        sMathML = sMathML.Replace(">&amp;amp;</mo>", ">&amp;</mo>");
                    }else if(m_ApplicationMode == enumApplicationMode.MathML){
                        /* extract mathml content from 
                         * from somesimple text editing, 
                         * they may manger too entity conversion...
                         */
                        sMathML = sMathML.Replace(">&amp;lt;</mo>",">&lt;</mo>");
                        // Outside bWebEQ_CompliantMode and in MathML application mode, only the
                        // lt, gt and amp unescaping and the prime and dot merges run. In other
                        // application modes none of these rewrites run.
                        sMathML = sMathML.Replace(">&amp;gt;</mo>",">&gt;</mo>");
                        
                        sMathML = sMathML.Replace("&prime;&prime;&prime;&prime;",@"&qprime;");
                        sMathML = sMathML.Replace("&prime;&prime;&prime;",@"&tprime;");
                        sMathML = sMathML.Replace("&prime;&prime;",@"&Prime;");
                        sMathML = sMathML.Replace("&dot;&dot;&dot;&dot;",@"&DotDot;");
                        sMathML = sMathML.Replace("&dot;&dot;&dot;",@"&TripleDot;");
                        sMathML = sMathML.Replace("&dot;&dot;",@"&Dot;");  
                        // (v3.8.1.1)
                        sMathML = sMathML.Replace(">&amp;amp;</mo>", ">&amp;</mo>");
                    }
                    /* validating against schema defs... */
                    if(bValidate == true){
                        // With no validator, bValidated stays true and reading Error below throws.
                        // The catch then lets the load continue unvalidated.
                        bool  bValidated = true;
                        if(this.CORE_Validatior != null){
                            bValidated = this.CORE_Validatior.ValidateXHTML(sMathML);
                        }
                        try{
                            // A validator error flag fails the load even when ValidateXHTML
                            // returned true. The validator's text, line and position are passed to
                            // the caller.
                            if((bValidated == false)||(m_Validatior.Error == true)){
                                sError     = m_Validatior.ErrorText;
                                nErrorLine = m_Validatior.Line;
                                nErrorPos  = m_Validatior.Pos;
                                return enum_LoadResult.error_validation;
                            }
                        }catch{} 
                    }                        
                    // Numeric character codes are turned into entity names before parsing. If the
                    // conversion reports failure, the unconverted text is used.
                    string strEntityCodeToEntityNameValue = "";
                    if(this.CORE_MathMLEntityManager.convertEntityCodeToName(sMathML,ref strEntityCodeToEntityNameValue) == false){
                        strEntityCodeToEntityNameValue = sMathML;
                    }                                                
                    try{                            
                        /* load xml reader with namespace annotation*/
                        NameTable nt                = new NameTable();
                        XmlNamespaceManager nsmgr   = new XmlNamespaceManager(nt);
                        XmlParserContext context    = new XmlParserContext(null,nsmgr,null,XmlSpace.None);                     
                        // The reader parses the string as an element fragment with an empty
                        // namespace context, so the math element's own xmlns declaration supplies
                        // its namespace.
                        xr                          = new XmlTextReader(strEntityCodeToEntityNameValue,XmlNodeType.Element,context);
                        
                        this.CORE_LoadMathML_Inner(xr);

                        // The saved or image resolution is restored only here, after a successful
                        // build.
                        CORE_JpegImageResolution = tmp_dpi;
                        returnValue = enum_LoadResult.ok;                          
                    }catch(Exception e){
                      // Any parse or build error becomes error_load, with a message made of
                      // "Invalid document", blank lines and the exception message.
                      string strError = "";
                      strError  = "Invalid document\n";
                      strError += "\n";
                      strError += "\nDescription: ";
                      strError += e.Message;
                      sError    = strError;
                      return enum_LoadResult.error_load;
                    }finally{
                        try{
                            if(xr != null){
                                xr.Close();
                            }
                        }catch{}
                    }                        
               }else{
                   // Empty input, after any file read, is reported as error_load.
                   return enum_LoadResult.error_load;
               }                
            }catch{}
			return returnValue;
        }
        
        /// <summary>
        /// Stores the origin and passes it to the graphics wrapper; without a wrapper this throws.
        /// </summary>
        public void CORE_setOrigin(int oX,int oY){
			m_oX = oX;
			m_oY = oY;
			CORE_Graphics.SetOrigin(oX,oY);
		}
		public void CORE_setWidth(int w){
			m_ClientRectangle.Width = w;
		}
		public void CORE_setHeight(int h){  
			m_ClientRectangle.Height = h;
		}
		/// <summary>
		/// Resets the core to an empty state before a new load. The image cache clear is skipped
		/// when there is no graphics wrapper, but the remaining resets always run.
		/// </summary>
		public void CORE_free(){
			try{
				m_Graphics.Clear_ImageCache();
			}catch{}	
			m_RootNode         = null;
			m_SelectedNode     = null;
			m_LastSelectedNode = null;			
			m_oX               = 0;
			m_oY               = 0;
			m_IDList = new CIDList();
        }
        #endregion

        #region Rendering
		/// <summary>
		/// Short overload: it passes no style attributes and discards the image width and height.
		/// </summary>
		public bool CORE_SaveAsJPG(string       fileName,
                                   string       MathML,
                                   float        FontSize,
                                   Color        BackColor,
                                   Color        ForeColor,
                                   bool         Bold,
                                   bool         Italic,
                                   PixelFormat  pixelFormat,
                                   int          ImgResolution,
								   ref int      ImgBaseLine,
                                   ref string   Error){  
            int imgWidth  = 0;
            int imgHeight = 0;
            return this.CORE_SaveAsJPG(fileName,MathML,FontSize,BackColor,ForeColor,
                                       Bold,Italic,null,pixelFormat,ImgResolution,
                                       ref ImgBaseLine,ref imgWidth,ref imgHeight,
                                       ref Error);
        }
		/// <summary>
		/// Renders MathML to a bitmap, saves it as JPEG and stores the MathML in the file's JPEG
		/// comment, so CORE_LoadMathML can load it back. It returns true only when the comment was
		/// set, and any exception text goes to Error.
		/// </summary>
		public bool CORE_SaveAsJPG(string           fileName,
			                       string           MathML,
			                       float            FontSize,
			                       Color            BackColor,
			                       Color            ForeColor,
			                       bool             Bold,
			                       bool             Italic,
                                   CStyleAttributes styleAttributes, 
			                       PixelFormat      pixelFormat,
			                       int              ImgResolution,
			                       ref int          ImgBaseLine,
                                   ref int          ImgWidth,
                                   ref int          ImgHeight,
			                       ref string       Error){
			try{
                string sPath      = "";
                string sFileName  = "";
                string sExt       = "";
                // Rejects an empty name, a missing directory or an empty base name before any
                // rendering starts.
                if(fileName.Length == 0){
                    return false;
                }
                // Path.GetDirectoryName of a bare file name is empty and Directory.Exists of an
                // empty string is false, so a name without a folder is rejected.
                sPath             = Path.GetDirectoryName(fileName);
                if(Directory.Exists(sPath) == false){
                    return false;
                } 
                sFileName = Path.GetFileNameWithoutExtension(fileName);
                if(sFileName.Length == 0){
                    return false;
                }
                // The extension is forced to jpg unless it already is JPG in some letter case.
                // Example: out.png becomes out.jpg, out.JPG stays out.JPG, and out becomes
                // out.jpg.
                sExt = Path.GetExtension(fileName);
                if(sExt.Length > 0){ 
                    if(sExt[0] == '.'){
                        sExt = sExt.Substring(1,sExt.Length-1);
                    }
                }
                if(sExt.ToUpper() != "JPG"){
                    sExt = "jpg";
                }
                // The path is joined with the platform separator.
                string jpgFileName = Path.Combine(sPath, sFileName + "." + sExt);                
                Bitmap bmpSaved    = null;
                string bmpError = "";
                // This overload takes the style attributes after Italic.
                bmpSaved        = this.CORE_MathML2Bitmap(MathML,
                                                          FontSize,
                                                          BackColor,
                                                          ForeColor,
                                                          Bold,
                                                          Italic,
                                                          styleAttributes,
                                                          pixelFormat,
                                                          ImgResolution,
                                                          ref ImgBaseLine,
                                                          ref bmpError);                
                // Any error text from rendering, such as the transparency check, cancels the save
                // before a file is written.
                if(bmpError.Length > 0){
                    Error = bmpError;
                    return false;
                }
                if(bmpSaved != null){
                    // The width and height are reported only after the file has been written.
                    bmpSaved.Save(jpgFileName,ImageFormat.Jpeg);
                    /* fetch jpg dimensions */
                    ImgHeight = bmpSaved.Height;
                    ImgWidth  = bmpSaved.Width;
                }else{
                    return false;
                }                
                /* save jpeg COM comment section with the mathml content... */
                CJpegComment jpgcmt = new CJpegComment();
                // The saved file is reopened to add the comment. An empty MathML string or a
                // failed reopen returns false, although the image file now exists.
                if(jpgcmt.load(jpgFileName) == true){
                    if(MathML.Length > 0){
                        jpgcmt.setComment(MathML);
                        return true;
                    }
                }
                return false;                           
            }catch(Exception e){
                Error = e.Message;
            }            
            return false;         
        } 
        /*
        *  v3.0.7.9
        *  MathML render with style support
        */
        public Bitmap CORE_MathML2Bitmap(string             MathML,
                                         float              FontSize,
                                         Color              BackColor,
                                         Color              ForeColor,
                                         bool               Bold,
                                         bool               Italic,
                                         CStyleAttributes   styleAttributes,
                                         PixelFormat        pixelFormat,
                                         int                ImgResolution,
                                         ref int            ImgBaseLine,
                                         ref string         Error){                                             
            // Style-aware overload. It forwards to _MathML2Bitmap, which takes the style
            // attributes before the colours.
            return this._MathML2Bitmap(MathML,FontSize,styleAttributes,
                                       BackColor,ForeColor,Bold,Italic,
                                       pixelFormat,ImgResolution,
                                       ref ImgBaseLine,ref Error);        }
        public Bitmap CORE_MathML2Bitmap(string       MathML,
                                         float        FontSize,
                                         Color        BackColor,
                                         Color        ForeColor,
                                         bool         Bold,
                                         bool         Italic,
                                         PixelFormat  pixelFormat,
                                         int          ImgResolution,
                                         ref int      ImgBaseLine,
                                         ref string   Error){            
            // Overload without style attributes.
            return this._MathML2Bitmap(MathML,FontSize,null,
                                       BackColor,ForeColor,Bold,Italic,
                                       pixelFormat,ImgResolution,
                                       ref ImgBaseLine,ref Error);
        }  
        /*
         * (v0.2.0.9) 
         * IMG macro rendering fixups                                                                   
         */
        public void CORE_Draw(string   MathML,
                              System.Drawing.Graphics g,
                              bool     b256ColorMode,
                              Rectangle rect, 
                              float    FontSize, 
                              bool     Bold, 
                              bool     Italic, 
                              Color    BackColor, 
                              Color    ForeColor,
                              ref string   Error){                            
            // Draws MathML into the caller's Graphics inside rect. Unlike the bitmap path it does
            // not size to the content: layout uses the document text width, and the output is
            // clipped to rect. The text hint, interpolation, smoothing and clip are restored in
            // the finally block.
            try{
                this.CORE_FontSize = FontSize;
                g.SetClip(rect);
                if(this.CORE_DocumentProperties != null){
                    this.CORE_DocumentProperties.SciWriter_Options.Math_Color = ForeColor;
                }
				// A transparent BackColor skips the fill, so whatever is already under rect shows
				// through.
				if(BackColor != Color.Transparent){
					g.FillRectangle(new SolidBrush(BackColor),rect);
				}
				TextRenderingHint    hintBackup        = g.TextRenderingHint; 
				InterpolationMode    interpolationMode = g.InterpolationMode; 
				SmoothingMode        smoothingMode     = g.SmoothingMode;
				try{
                    // Binds the shared wrapper to the caller's device, and passes b256ColorMode
                    // through to it.
                    this.m_Graphics.SetGraphicsDevice(g,true,b256ColorMode);
                    this.m_Graphics.setTextSize(this.CORE_FontSize);                    
                    this.m_ApplicationMode = enumApplicationMode.MathML;
                    this.CORE_FontSize     = FontSize;
                    int nErrorLine         = 1;
                    int nErrorPos          = 1;
                    enum_LoadResult result      = enum_LoadResult.initial;					                    
                    // Validation is on and the bWebEQ_CompliantMode rewrites are off. A load error
                    // returns early with Error set, leaving only the background fill drawn.
                    result                 = this.CORE_LoadMathML(MathML,"",true,false,ref Error,ref nErrorLine,ref nErrorPos);                    
                    if(result != enum_LoadResult.ok){
                        return;
                    }
                    int nLeftMargin   = 0;
                    int nRightMargin  = 0;
                    int nTopMargin    = 0;
                    int nBottomMargin = 0;
					this._CalcMargins(FontSize,ref nLeftMargin,ref nTopMargin,ref nRightMargin,ref nBottomMargin);
                    // The origin is the rect's top-left corner moved in by the left and top
                    // margins.
                    this.CORE_setOrigin(rect.Left+nLeftMargin,rect.Top+nTopMargin);
                    // Bold or italic replaces the root's style attributes with a new set;
                    // otherwise the loaded styling is kept.
                    if((Bold == true)||(Italic == true)){
                        if(m_RootNode != null){
                            m_RootNode.styleAttributes            = new CStyleAttributes(); 
                            m_RootNode.styleAttributes.bBold      = Bold;
                            m_RootNode.styleAttributes.bItalic    = Italic;
                            m_RootNode.styleAttributes.bCSS_Level = true;
                            m_RootNode.styleAttributes.bStyleRoot = false;
                        }
                    }
                    this.CORE_render();
                    this.CORE_print(rect);
				}catch{}
                finally{
					try{  
						g.TextRenderingHint    = hintBackup; 
					}catch{}
					try{  
						g.InterpolationMode    = interpolationMode; 
					}catch{}
					try{
						g.SmoothingMode        = smoothingMode;
					}catch{}
					try{  
						g.ResetClip();
					}catch{}
				} 
            }catch{}                                
        }        
        /*
        (v0.2.1.8) render size support
        */
        public Size CORE_Render_Size(string    MathML,
                                     System.Drawing.Graphics g,
                                     bool      b256ColorMode, 
                                     float     FontSize, 
                                     bool      Bold, 
                                     bool      Italic, 
                                     ref int   ImgBaseline,
                                     ref string   Error){
            // Returns 0 by 0 when loading fails or anything throws.
            Size retSize = new Size(0,0);
            try{
                this.CORE_FontSize = FontSize;
				TextRenderingHint    hintBackup        = g.TextRenderingHint; 
				InterpolationMode    interpolationMode = g.InterpolationMode; 
				SmoothingMode        smoothingMode     = g.SmoothingMode;
				try{
                    // The caller's Graphics is used only for measuring; nothing is printed, and
                    // the three quality settings are restored afterwards.
                    this.m_Graphics.SetGraphicsDevice(g,true,b256ColorMode);                    
                    this.m_Graphics.setTextSize(this.CORE_FontSize);  
                    this.m_ApplicationMode = enumApplicationMode.MathML; 
                    this.CORE_FontSize     = FontSize;
                    int nErrorLine         = 1;
                    int nErrorPos          = 1;
                    enum_LoadResult result      = enum_LoadResult.initial;					                      
                    result                 = this.CORE_LoadMathML(MathML,"",true,false,ref Error,ref nErrorLine,ref nErrorPos);                    
                    if(result != enum_LoadResult.ok){
                        return retSize;
                    }
                    if((Bold == true)||(Italic == true)){
                        if(m_RootNode != null){
                            m_RootNode.styleAttributes            = new CStyleAttributes(); 
                            m_RootNode.styleAttributes.bBold      = Bold;
                            m_RootNode.styleAttributes.bItalic    = Italic;
                            m_RootNode.styleAttributes.bCSS_Level = true;
                            m_RootNode.styleAttributes.bStyleRoot = false;
                        }
                    }
                    int nLeftMargin   = 0;
                    int nRightMargin  = 0;
                    int nTopMargin    = 0;
                    int nBottomMargin = 0;
					// Uses the same margins, origin and size formula as __MathML2Bitmap. A layout
					// of 120 by 30 with baseline 22 and margins of 4, 3, 2 and 2 gives a size of
					// 127 by 34 and a baseline of 24.
					this._CalcMargins(FontSize,ref nLeftMargin,ref nTopMargin,ref nRightMargin,ref nBottomMargin);                   
					this.CORE_setOrigin(nLeftMargin,nTopMargin);							
					this.CORE_render();					
					int retWidth = m_RootNode.layout.w()+nLeftMargin+nRightMargin;
					int retHeight = m_RootNode.layout.h()+nTopMargin+nBottomMargin;
					ImgBaseline = m_RootNode.layout.b()+nTopMargin;
                    retSize = new Size(retWidth,retHeight);
				}catch{}
                finally{
					try{  
						g.TextRenderingHint    = hintBackup; 
					}catch{}
					try{  
						g.InterpolationMode    = interpolationMode; 
					}catch{}
					try{
						g.SmoothingMode        = smoothingMode;
					}catch{}
				} 
            }catch{}            
            return retSize;
        }        
        #endregion
	}//end of class
}//end of namespace
