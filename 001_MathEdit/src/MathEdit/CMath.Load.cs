/*
 * Loads documents into the editor's node tree from four sources: an XHTML file, a new SciWriter
 * document given as XML text, a MathML file and a MathML string. For a file, LoadXHTML calls
 * LoadXHTML_Inner, which resets the editor with free(), checks the path and splits off the prolog,
 * possibly into a temporary copy. If both schemas are set, it validates the file, then rewrites
 * entities and loads the text into the caller's XmlDocument. LoadXHTML then reads properties from
 * the head, builds CORE_RootNode, maps an embedded "<s4s_style>" block onto font, margin and
 * numbering properties, selects a start node and clears the undo and redo history. The validator
 * in CORE_Validatior is created on first use and then shared by file loads and pasted-XML checks,
 * and validation failures are reported through m_ValidationError.
 */
using System;
using System.Xml;
using System.Text;
using System.IO;
using Garlanix.SciWriter_DocumentProperties;
using System.Runtime.Remoting.Messaging;
using AM;
using CSS;
using MathEdit.Node;

namespace MathEdit
{
    public partial class CMath : CMath_Core
	{
        #region load
        
        /// <summary>
        /// Returns ok only when LoadXHTML_Inner returned ok. Every other inner code (missing file,
        /// failed validation, failed parse) becomes error_load here, so the caller cannot tell them
        /// apart. An exception thrown while building the tree is rethrown only after the change
        /// flag and history have been reset.
        /// </summary>
        public enum_LoadResult LoadXHTML(string sFileName)
        {
            enum_LoadResult loadResult;

            // LoadResult carries the folder, file name, prolog, path of the file actually read and
            // the validation flag from the inner load back here. It is a separate object from
            // loadResult, whose name differs only in case.
            var LoadResult = new CLoadResult();

            var xmlDoc = new XmlDocument();

            CORE_ApplicationMode = enumApplicationMode.HTML;
            // The XmlDocument is created here and filled by the inner call, so on ok it already
            // holds the parsed root element.
            loadResult = LoadXHTML_Inner(sFileName, xmlDoc, LoadResult);

            if (loadResult == enum_LoadResult.ok)
            {

                // BigError and Xp hold an exception from the tree-building block, so it can be
                // rethrown after ChangedSinceLoad and both stacks have been reset below.
                bool BigError = false;
                Exception Xp = null;

                try
                {
                    // save temporarily the document's path
                    string sFilePath = "";
                    // This is the folder from CFilePath.path, not the full file name. It is passed
                    // to load_preProcessor below.
                    sFilePath = LoadResult.m_FilePath;


                    XmlNode nRootXmlNode = xmlDoc.DocumentElement;

                    applicationMode = enumApplicationMode.HTML;
                    if (nRootXmlNode != null)
                    {

                        try
                        {
                            _ = nRootXmlNode.OuterXml;

                            // determine if the wanted Node is saved in the HEADER of the XHTML document:
                            var nt = new NameTable();

                            var nsMgr = new XmlNamespaceManager(nt);
                            // The head is looked up with the "ns" prefix bound to
                            // CORE_HTMLNamespace, so a head element in another namespace or in
                            // none is not found and no properties are read from it.
                            nsMgr.AddNamespace("ns", CORE_HTMLNamespace);

                            XmlNode nHeadXmlNode = null;
                            nHeadXmlNode = nRootXmlNode.SelectSingleNode("ns:head", nsMgr);

                            // Any exception while the head is read is swallowed by the enclosing
                            // catch, so a malformed head does not stop the load.
                            if (nHeadXmlNode != null)
                            {
                                // if it is saved as XHTML, it must follow these standards

                                CORE_DocumentProperties.read_from_Head_Node(nHeadXmlNode);

                                
                                try
                                {
                                    // LoadXHTML_Inner resets XHTML_plus_MathImages to false before
                                    // loading, so it is true here only if something set it again
                                    // after that reset. If so, the renderer read from the head is
                                    // overridden with _null.
                                    if (XHTML_plus_MathImages)
                                    {
                                        CORE_DocumentProperties.General_Properties.PreferedMathMLRenderer = enum_PreferedMathMLRenderer._null;
                                    }
                                    else
                                    {
                                        var rd = CORE_DocumentProperties.General_Properties.PreferedMathMLRenderer;
                                    }
                                }
                                catch
                                {
                                }

                            }
                        }
                        catch
                        {
                        }
                    }

                    // The preprocessor runs after the head properties are read and before the node
                    // tree is built, so any change it makes to the XmlDocument reaches
                    // CORE_RootNode.
                    load_preProcessor(sFilePath, xmlDoc, xmlDoc.DocumentElement);


                    // A fresh root replaces the previous tree. Its name and children are filled
                    // only when the document has a root element.
                    CORE_RootNode = new CNode();

                    if (nRootXmlNode != null)
                    {
                        CORE_RootNode.nodeName = nRootXmlNode.Name;

                        string sCss = "";
                        string sCSS_Stylesheet = "";
                        // Fills the tree from the XML and hands back two strings by ref.
                        // sCSS_Stylesheet is stored as the CSS_Stylesheet property below. sCss is
                        // parsed only if it contains the "<s4s_style>" marker.
                        CORE_RootNode.loadFromXMLNode(nRootXmlNode, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true, null, false, ref sCSS_Stylesheet, ref sCss, 0, false, false, false);


                        if (CORE_ApplicationMode == enumApplicationMode.HTML)
                        {
                            // from here we would have to read the CSS stylesheet, and fill in proper data to the CSSCtrl and DocumentPropertiesCtrl
                            // from MathEdit dll. Then we should be able to handle that data using SciWniter.EXE's controls :-)))

                            try
                            {
                                // A failure while storing the stylesheet string is ignored and the
                                // rest of the load continues.
                                CORE_DocumentProperties.General_Properties.CSS_Stylesheet = sCSS_Stylesheet;
                            }
                            catch
                            {
                            }


                            // convert the CSS stylesheet to a SciWriter compliant format
                            if (sCss.Length > 0)
                            {
                                // Only CSS carrying the "<s4s_style>" marker is mapped onto
                                // document properties. Without it, the fonts, margins and
                                // numbering keep the values read from the head.
                                if (sCss.IndexOf("<s4s_style>", 0, sCss.Length) != -1)
                                {
                                    var CSS_StyleManager = new C_CSS_Style_Manager();
                                    CSS_StyleManager.parse(sCss);

                                    string sBodyText_FontFamily = "";
                                    string sBodyText_FontFamily_Alternatives = "";
                                    string sHeading_FontFamily = "";
                                    string sHeading_FontFamily_Alternatives = "";
                                    string sPageProperties_BodyText_FontFamily = "";
                                    string sPageProperties_Heading_FontFamily = "";

                                    sPageProperties_BodyText_FontFamily = CSS_StyleManager.Text_Font;
                                    // The first name, trimmed, becomes the family, and the rest
                                    // are joined back with commas but not trimmed. For example,
                                    // "Arial, Helvetica, sans-serif" gives family "Arial" and
                                    // alternatives " Helvetica, sans-serif". An empty Text_Font
                                    // gives an empty family and no alternatives. The limit of 20
                                    // leaves any further commas inside the last part.
                                    string[] names = sPageProperties_BodyText_FontFamily.Split(new char[] { ',' }, 20);
                                    for (int i = 0; i < names.Length; i++)
                                    {
                                        if (i == 0)
                                        {
                                            sBodyText_FontFamily = names[i];
                                            sBodyText_FontFamily = sBodyText_FontFamily.Trim();
                                        }
                                        else
                                        {
                                            if (i > 1)
                                            {
                                                sBodyText_FontFamily_Alternatives += ",";
                                            }
                                            sBodyText_FontFamily_Alternatives += names[i];
                                        }
                                    }

                                    CORE_DocumentProperties.General_Text.Font_Family = sBodyText_FontFamily;
                                    CORE_DocumentProperties.General_Text.Font_Family_Alternatives = sBodyText_FontFamily_Alternatives;
                                    // The size is copied from the style manager as it stands, with
                                    // no conversion.
                                    CORE_DocumentProperties.General_Text.Font_Size = CSS_StyleManager.Font_Size;



                                    sPageProperties_Heading_FontFamily = CSS_StyleManager.Heading_Font;
                                    // Heading fonts are split the same way as the body text fonts
                                    // above: the first name is trimmed and the rest are rejoined
                                    // untrimmed.
                                    string[] sArray_Heading_FontFamily = sPageProperties_Heading_FontFamily.Split(new char[] { ',' }, 20);
                                    for (int i = 0; i < sArray_Heading_FontFamily.Length; i++)
                                    {
                                        if (i == 0)
                                        {
                                            sHeading_FontFamily = sArray_Heading_FontFamily[i];
                                            sHeading_FontFamily = sHeading_FontFamily.Trim();
                                        }
                                        else
                                        {
                                            if (i > 1)
                                            {
                                                sHeading_FontFamily_Alternatives += ",";
                                            }
                                            sHeading_FontFamily_Alternatives += sArray_Heading_FontFamily[i];
                                        }
                                    }

                                    CORE_DocumentProperties.Headings.Font_Family = sHeading_FontFamily;
                                    CORE_DocumentProperties.Headings.Font_Family_Alternatives = sHeading_FontFamily_Alternatives;
                                    CORE_DocumentProperties.Headings.Font_Size_H1 = CSS_StyleManager.H1_Size;
                                    CORE_DocumentProperties.Headings.Font_Size_H2 = CSS_StyleManager.H2_Size;
                                    CORE_DocumentProperties.Headings.Font_Size_H3 = CSS_StyleManager.H3_Size;
                                    CORE_DocumentProperties.Headings.Font_Size_H4 = CSS_StyleManager.H4_Size;
                                    CORE_DocumentProperties.Headings.Font_Size_H5 = CSS_StyleManager.H5_Size;
                                    CORE_DocumentProperties.Headings.Font_Size_H6 = CSS_StyleManager.H6_Size;


                                    // Each margin from the parsed page layout is cast to float.
                                    // Top and bottom values are copied for h1 to h6, list items,
                                    // hr, pre, table and p.
                                    CORE_DocumentProperties.ParagraphMargins.h1_Margin_Top = (float)CSS_StyleManager.m_PageLayout.m_H1.Margin_Top;
                                    CORE_DocumentProperties.ParagraphMargins.h1_Margin_Bottom = (float)CSS_StyleManager.m_PageLayout.m_H1.Margin_Bottom;

                                    CORE_DocumentProperties.ParagraphMargins.h2_Margin_Top = (float)CSS_StyleManager.m_PageLayout.m_H2.Margin_Top;
                                    CORE_DocumentProperties.ParagraphMargins.h2_Margin_Bottom = (float)CSS_StyleManager.m_PageLayout.m_H2.Margin_Bottom;

                                    CORE_DocumentProperties.ParagraphMargins.h3_Margin_Top = (float)CSS_StyleManager.m_PageLayout.m_H3.Margin_Top;
                                    CORE_DocumentProperties.ParagraphMargins.h3_Margin_Bottom = (float)CSS_StyleManager.m_PageLayout.m_H3.Margin_Bottom;

                                    CORE_DocumentProperties.ParagraphMargins.h4_Margin_Top = (float)CSS_StyleManager.m_PageLayout.m_H4.Margin_Top;
                                    CORE_DocumentProperties.ParagraphMargins.h4_Margin_Bottom = (float)CSS_StyleManager.m_PageLayout.m_H4.Margin_Bottom;

                                    CORE_DocumentProperties.ParagraphMargins.h5_Margin_Top = (float)CSS_StyleManager.m_PageLayout.m_H5.Margin_Top;
                                    CORE_DocumentProperties.ParagraphMargins.h5_Margin_Bottom = (float)CSS_StyleManager.m_PageLayout.m_H5.Margin_Bottom;

                                    CORE_DocumentProperties.ParagraphMargins.h6_Margin_Top = (float)CSS_StyleManager.m_PageLayout.m_H6.Margin_Top;
                                    CORE_DocumentProperties.ParagraphMargins.h6_Margin_Bottom = (float)CSS_StyleManager.m_PageLayout.m_H6.Margin_Bottom;

                                    CORE_DocumentProperties.ParagraphMargins.li_Margin_Top = (float)CSS_StyleManager.m_PageLayout.m_ListItem.Margin_Top;
                                    CORE_DocumentProperties.ParagraphMargins.li_Margin_Bottom = (float)CSS_StyleManager.m_PageLayout.m_ListItem.Margin_Bottom;

                                    CORE_DocumentProperties.ParagraphMargins.hr_Margin_Top = (float)CSS_StyleManager.m_PageLayout.m_HR.Margin_Top;
                                    CORE_DocumentProperties.ParagraphMargins.hr_Margin_Bottom = (float)CSS_StyleManager.m_PageLayout.m_HR.Margin_Bottom;

                                    CORE_DocumentProperties.ParagraphMargins.pre_Margin_Top = (float)CSS_StyleManager.m_PageLayout.m_PRE.Margin_Top;
                                    CORE_DocumentProperties.ParagraphMargins.pre_Margin_Bottom = (float)CSS_StyleManager.m_PageLayout.m_PRE.Margin_Bottom;

                                    CORE_DocumentProperties.ParagraphMargins.table_Margin_Top = (float)CSS_StyleManager.m_PageLayout.m_TABLE.Margin_Top;
                                    CORE_DocumentProperties.ParagraphMargins.table_Margin_Bottom = (float)CSS_StyleManager.m_PageLayout.m_TABLE.Margin_Bottom;

                                    CORE_DocumentProperties.ParagraphMargins.p_Margin_Top = (float)CSS_StyleManager.m_PageLayout.m_Paragraph.Margin_Top;
                                    CORE_DocumentProperties.ParagraphMargins.p_Margin_Bottom = (float)CSS_StyleManager.m_PageLayout.m_Paragraph.Margin_Bottom;


                                    CORE_DocumentProperties.Headings.Text_Color = CSS_StyleManager.m_PageLayout.SectionHeading_Color;

                                    // Section numbering copies only the active flag. Tables,
                                    // figures and equations below combine the active flag with the
                                    // number schema.
                                    CORE_DocumentProperties.Numbering.Section_Numbering = CSS_StyleManager.NumberingSettings.Sections.m_Active;

                                    // Inactive gives None. Active with the section schema gives
                                    // Within_Sections. Active with any other schema gives
                                    // Simple_Numbering.
                                    if (CSS_StyleManager.NumberingSettings.Tables.m_Active)
                                    {
                                        if (CSS_StyleManager.NumberingSettings.Tables.m_NumberSchema == enum_NumberingSchema.section)
                                        {
                                            CORE_DocumentProperties.Numbering.Table_Numbering = enum_NumberingStyle.Within_Sections;
                                        }
                                        else
                                        {
                                            CORE_DocumentProperties.Numbering.Table_Numbering = enum_NumberingStyle.Simple_Numbering;
                                        }
                                    }
                                    else
                                    {
                                        CORE_DocumentProperties.Numbering.Table_Numbering = enum_NumberingStyle.None;
                                    }

                                    // Figures use the same mapping as tables: inactive gives None,
                                    // and active gives Within_Sections for the section schema or
                                    // Simple_Numbering otherwise.
                                    if (CSS_StyleManager.NumberingSettings.Figures.m_Active)
                                    {
                                        if (CSS_StyleManager.NumberingSettings.Figures.m_NumberSchema == enum_NumberingSchema.section)
                                        {
                                            CORE_DocumentProperties.Numbering.Figure_Numbering = enum_NumberingStyle.Within_Sections;
                                        }
                                        else
                                        {
                                            CORE_DocumentProperties.Numbering.Figure_Numbering = enum_NumberingStyle.Simple_Numbering;
                                        }
                                    }
                                    else
                                    {
                                        CORE_DocumentProperties.Numbering.Figure_Numbering = enum_NumberingStyle.None;
                                    }

                                    // Equations use their own enum. In this mapping they get
                                    // Simple_Numbering both when active with a non-section schema
                                    // and when inactive.
                                    if (CSS_StyleManager.NumberingSettings.Equations.m_Active)
                                    {
                                        if (CSS_StyleManager.NumberingSettings.Equations.m_NumberSchema == enum_NumberingSchema.section)
                                        {
                                            CORE_DocumentProperties.Numbering.Equation_Numbering = enum_NumberingStyle_Equations.Within_Sections;
                                        }
                                        else
                                        {
                                            CORE_DocumentProperties.Numbering.Equation_Numbering = enum_NumberingStyle_Equations.Simple_Numbering;
                                        }
                                    }
                                    else
                                    {
                                        CORE_DocumentProperties.Numbering.Equation_Numbering = enum_NumberingStyle_Equations.Simple_Numbering;
                                    }


                                    // Both labels are copied whether or not their numbering is
                                    // active.
                                    CORE_DocumentProperties.Numbering.Table_Label_Text = CSS_StyleManager.NumberingSettings.Tables.m_Label;
                                    CORE_DocumentProperties.Numbering.Figure_Label_Text = CSS_StyleManager.NumberingSettings.Figures.m_Label;
                                }
                            }


                            // apply certain CSS stylesheet-based settings (the ones that SciWriter always uses...)
                            setFontStyle(CORE_DocumentProperties);

                        }
                    }


                    Node.CNode nNodeToSelect = null;

                    //
                    // ok now try to get at least the body node..
                    //
                    Node.CNode nodeBody = null;
                    // The body search runs only for a root named "section" or "html". Any
                    // exception inside it is swallowed, and the root is then selected.
                    if (CORE_RootNode.nodeName == "section" || CORE_RootNode.nodeName == "html")
                    {
                        try
                        {
                            var nodeTemp = CORE_RootNode;
                            // getHTMLBodyNode is called only when the root has children. Otherwise
                            // nodeBody stays null and the root is selected.
                            if (nodeTemp.hasChildNodes())
                            {
                                nodeBody = getHTMLBodyNode();
                            }

                            nodeTemp = nodeBody;
                            if (nodeTemp != null && nodeTemp.hasChildNodes())
                            {
                                bool bCanExitLoop = false;
                                // The loop descends by first child while the node is outside the
                                // HTML namespace. At the first HTML node it takes one more step to
                                // that node's first child, if any, and stops. For example, an HTML
                                // body whose first child is a p ends with p selected.
                                while (nodeTemp.hasChildNodes() && !bCanExitLoop)
                                {
                                    if (nodeTemp.mType.Namespace == MathEdit.Types.enumNamespace.html)
                                    {
                                        if (nodeTemp.hasChildNodes())
                                        {
                                            nodeTemp = nodeTemp.firstChild;
                                        }
                                        bCanExitLoop = true;
                                    }
                                    else
                                    {
                                        nodeTemp = nodeTemp.firstChild;
                                    }
                                }
                            }

                            // If no HTML node is met, this is the deepest first descendant. If the
                            // body has no children, it is the body itself. If there is no body, it
                            // is null and the fallback below applies.
                            nNodeToSelect = nodeTemp;
                        }
                        catch
                        {
                        }
                    }

                    if (nNodeToSelect == null)
                    {
                        nNodeToSelect = CORE_RootNode;
                    }

                    selectNode(nNodeToSelect, false);


                    // applicationMode was set to HTML earlier in this block. Any error from
                    // renumbering the sections is swallowed.
                    if (applicationMode == enumApplicationMode.HTML)
                    {
                        try
                        {
                            Update_SectionNumbering();
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception Xpp)
                {
                    BigError = true;
                    // Only the message and inner exception are kept, so the caller sees a plain
                    // Exception without the original type or stack trace.
                    Xp = new Exception(Xpp.Message, Xpp.InnerException);
                }

                // The flag and history are reset before the possible rethrow, so even a failed
                // build leaves no undo entries and no pending change.
                ChangedSinceLoad = false;
                m_UndoStack.Clear();
                m_RedoStack.Clear();

                if (BigError)
                {
                    if (Xp != null)
                    {
                        throw Xp;
                    }
                }

                m_UndoStack.Clear();
                m_RedoStack.Clear();
                ChangedSinceLoad = false;

                string sLoadedFilePath = "";
                // The name is rebuilt from the CFilePath parts kept in LoadResult, not from the
                // temporary copy. For example, folder "C:\docs" and name "a.xhtml" become
                // "C:\docs\a.xhtml", which is passed through TrimPath again.
                sLoadedFilePath = TrimPath(LoadResult.m_FilePath) + "\\" + LoadResult.m_FileName;
                sLoadedFilePath = TrimPath(sLoadedFilePath);

                this.FileName = sLoadedFilePath;


                // m_XMLProlog is used here outside the null check below. This is safe on this path
                // because LoadXHTML_Inner assigns it before it can return ok.
                CORE_DocumentProperties.General_Properties.Document_Type_Declaration = LoadResult.m_XMLProlog.sDTD;
                CORE_DocumentProperties.General_Properties.XSLT_Stylesheet = LoadResult.m_XMLProlog.sXSL;
                try
                {
                    if (LoadResult.m_XMLProlog != null)
                    {
                        if (LoadResult.m_XMLProlog.sCOMMENT != null)
                        {
                            if (LoadResult.m_XMLProlog.sCOMMENT.Length > 0)
                            {
                                // The comment lines are stored as a copy of the prolog's array, so
                                // later changes to one do not alter the other.
                                CORE_DocumentProperties.General_Properties.Comment = (string[])LoadResult.m_XMLProlog.sCOMMENT.Clone();
                            }
                        }
                    }
                }
                catch
                {
                }


                // delete the temporary COPIED file from  the Temp folder
                try
                {
                    string sTempFileFolder_fmp = "";
                    // m_TempFile holds the user's own file path whenever no prolog was stripped,
                    // so only a file other than the caller's whose name starts with TEMP_ (any
                    // case) and is longer than five characters is deleted. A failed delete is ignored.
                    if (LoadResult.m_TempFile.Length > 0 && LoadResult.m_TempFile != sFileName)
                    {
                        sTempFileFolder_fmp = Path.GetFileNameWithoutExtension(LoadResult.m_TempFile);
                        if (sTempFileFolder_fmp.Length > 5)
                        {
                            if (sTempFileFolder_fmp.Substring(0, 5).ToUpper() == "TEMP_")
                            {
                                File.Delete(LoadResult.m_TempFile);
                            }
                        }
                    }
                }
                catch
                {
                }



                // The render mode, change flag and history are set once more as the last steps of
                // a successful load.
                CORE_RenderMode = enumRenderMode.complete;
                this.ChangedSinceLoad = false;
                m_UndoStack.Clear();
                m_RedoStack.Clear();


                loadResult = enum_LoadResult.ok;
            }
            else
            {
                loadResult = enum_LoadResult.error_load;
            }

            return loadResult;
        }
        
        /// <summary>
        /// Returns error_file_exist when the path cannot be built or fails validateForLoad. It
        /// returns error_validation when the validator reports an error or throws, error_load when
        /// reading or parsing fails, and ok once xmlDoc is loaded. Every path that clears m_Result
        /// also sets error_validation, so the initial value is never returned.
        /// </summary>
        private enum_LoadResult LoadXHTML_Inner(string sFileName, XmlDocument xmlDoc, CLoadResult LoadResult)
        {
            enum_LoadResult loadResult = enum_LoadResult.initial;

            string sTempFile = "";
            string sFilePath = "";
            CXMLProlog xmlProlog = null;

            //
            // cannot use .close - the CORE.CLOSE also clears som important variables so that the CORE.LOAD
            // will be resund to give false due to this variables set to false/incorrect positions
            //
            free();
            // free() and these two resets run before any check, so even a failed load leaves the
            // editor cleared.
            CORE_JpegImageResolution = 0;
            XHTML_plus_MathImages = false;

            // setup the FilePath-related string - most important !
            CFilePath FilePath;
            try
            {
                // A constructor exception is treated the same as a path that fails
                // validateForLoad.
                FilePath = new CFilePath(sFileName);
                if (!FilePath.validateForLoad())
                {
                    loadResult = enum_LoadResult.error_file_exist;
                    return loadResult;
                }
            }
            catch
            {
                loadResult = enum_LoadResult.error_file_exist;
                return loadResult;
            }



            // The caller's file is read unless strip_PROLOG returns true and supplies a non-empty
            // temporary name. The chosen path becomes m_TempFile, which the validator and reader
            // then open.
            sFilePath = sFileName;
            LoadResult.m_FilePath = FilePath.path;
            LoadResult.m_FileName = FilePath.fileName + "." + FilePath.ext;

            xmlProlog = new CXMLProlog();

            //
            // load the file
            //
            if (strip_PROLOG(FilePath.path,
                            FilePath.fileName + "." + FilePath.ext, ref sTempFile,
                            xmlProlog) && sTempFile.Length > 0)
            {
                sFilePath = sTempFile;
            }

            // The prolog object is stored whatever strip_PROLOG returned, so LoadXHTML can always
            // read its DTD, XSL and comment.
            LoadResult.m_XMLProlog = xmlProlog;
            LoadResult.m_TempFile = sFilePath;      // this is required for validation
            LoadResult.m_Result = true;

            try
            {
                bool bValidate = false;
                // Validation needs both schema names. With either one empty, the file is not
                // validated and m_Result stays true.
                if (m_XHTML_Schema.Length > 0 && m_MathML_Schema.Length > 0)
                {
                    bValidate = true;
                }

                if (bValidate)
                {
                    // The validator is created once and reused. If Validate_Pasted_XML created it
                    // first for MathML_NET_Control with only the MathML schema, that instance is
                    // also used here.
                    if (CORE_Validatior == null)
                    {
                        CORE_Validatior = new VALIDATION.CXHTMLValidation(m_SchemaPath, m_XHTML_Schema,
                                                                        m_MathML_Schema, enumApplication.SciWriter);
                    }

                    if (CORE_Validatior != null)
                    {
                        if (xmlProlog != null)
                        {
                            // xmlProlog is created above and never reassigned, so this branch,
                            // with the prolog's encoding and line number, is the one taken.
                            CORE_Validatior.ValidateXHTML_FromFile(sFilePath, xmlProlog.Encoding, xmlProlog.lineNumber);
                        }
                        else
                        {
                            CORE_Validatior.ValidateXHTML_FromFile(sFilePath, System.Text.Encoding.UTF8, 0);
                        }
                    }
                    if (CORE_Validatior != null)
                    {
                        if (CORE_Validatior.Error)
                        {
                            // The event reports the caller's file name, not the temporary copy,
                            // together with the validator's line and position.
                            m_ValidationError(this, new ValidationError_EventArgs(CORE_Validatior.ErrorText, sFileName, CORE_Validatior.Line, CORE_Validatior.Pos));
                            LoadResult.m_Result = false;
                            loadResult = enum_LoadResult.error_validation;
                        }
                    }
                }
            }
            catch
            {
                // An exception from creating or running the validator is treated as a validation
                // failure, but no validation event is raised.
                LoadResult.m_Result = false;
                loadResult = enum_LoadResult.error_validation;
            }
            //
            // setup xmlDoc (convert temp file to XmlDoc)
            //
            if (LoadResult != null && LoadResult.m_Result)
            {
                string sXML = "";
                string sXML_Converted = "";
                XmlTextReader XmlTextReader = null;

                StreamReader sr = null;

                try
                {
                    // The JPEG branch parses the XML held in m_JPeg_XML as an element fragment.
                    // The other branch reads the file chosen above.
                    if (LoadResult.m_JPeg)
                    {
                        sXML = LoadResult.m_JPeg_XML;

                        if (!CORE_MathMLEntityManager.convertEntityCodeToName(sXML, ref sXML_Converted))
                        {
                            sXML_Converted = sXML;
                        }

                        var nameTable = new NameTable();
                        var nsMgr = new XmlNamespaceManager(nameTable);
                        var context = new XmlParserContext(null, nsMgr, null, XmlSpace.None);
                        XmlTextReader = new XmlTextReader(sXML_Converted, XmlNodeType.Element, context);
                    }
                    else
                    {
                        sr = File.OpenText(LoadResult.m_TempFile);
                        sXML = sr.ReadToEnd();
                        // File.OpenText reads as UTF-8 unless a byte order mark says otherwise.
                        // The encoding the reader ended up using is recorded by name.
                        Encoding = sr.CurrentEncoding.EncodingName;

                        // If entity conversion succeeds, the converted text is parsed as a
                        // document. Otherwise the reader opens the file itself, so the unconverted
                        // content is parsed. In the JPEG branch, a failed conversion falls back to
                        // the original string instead.
                        if (CORE_MathMLEntityManager.convertEntityCodeToName(sXML, ref sXML_Converted))
                        {
                            var nameTable = new NameTable();
                            var nsMgr = new XmlNamespaceManager(nameTable);
                            var context = new XmlParserContext(null, nsMgr, null, XmlSpace.None);
                            XmlTextReader = new XmlTextReader(sXML_Converted, XmlNodeType.Document, context);

                        }
                        else
                        {
                            XmlTextReader = new XmlTextReader(LoadResult.m_TempFile);
                        }
                    }

                    // With both resolvers cleared, external DTDs and entity files are not fetched
                    // while reading or loading.
                    XmlTextReader.XmlResolver = null;
                    xmlDoc.XmlResolver = null;

                    xmlDoc.PreserveWhitespace = true;       ////here is important - with this thing set to false, we would lose entities for spaces, entities
                                                            // for "words from a knows set" and so foth.
                    string sTempSXML = "";

                    //
                    // give me an XmlTextReader, and I return the loaded XmlDocument. Entities are converted
                    // here and the output is a stream of characters, which I cannot avoid reading
                    // for the time being :-)
                    //
                    XmlTextReader.WhitespaceHandling = WhitespaceHandling.All;
                    // MoveToContent skips everything before the root element, and ReadOuterXml
                    // returns only that element with its content. Nodes before the root are
                    // therefore not in the loaded text.
                    XmlTextReader.MoveToContent();

                    string sInnerXML = "";
                    sInnerXML = XmlTextReader.ReadOuterXml();
                    string sOuterXML_Converted = "";
                    // If the operator conversion reports failure, the unconverted element text is
                    // used unchanged.
                    if (!CORE_MathMLEntityManager.convertBasicOperators(sInnerXML, ref sOuterXML_Converted))
                    {
                        sOuterXML_Converted = sInnerXML;
                    }

                    // The text from getEntityDeclarations is placed before the root element, so
                    // any declarations it holds are in force when LoadXml parses the named
                    // entities produced by the conversions above.
                    sTempSXML = CORE_MathMLEntityManager.getEntityDeclarations(sOuterXML_Converted) + sOuterXML_Converted;
                    
                    xmlDoc.LoadXml(sTempSXML);

                    // Returning from inside the try still runs the finally block, which closes the
                    // stream and the reader.
                    loadResult = enum_LoadResult.ok;
                    return loadResult;

                }
                catch (Exception Xp)
                {
                    // Any read or parse exception ends here, and after the finally block the
                    // method returns error_load.
                    string sTemp = "";
                    sTemp += Xp.Message;
                    sTemp += "";
                }
                finally
                {
                    // Closing errors are ignored so they cannot hide the result already decided.
                    if (sr != null)
                    {
                        try
                        {
                            sr.Close();
                        }
                        catch
                        {
                        }
                    }
                    if (XmlTextReader != null)
                    {
                        try
                        {
                            XmlTextReader.Close();
                        }
                        catch
                        {
                        }
                    }
                }

                loadResult = enum_LoadResult.error_load;
            }

            return loadResult;
        }


        /// <summary>
        /// For SciWriter both schemas must be set, and for MathML_NET_Control only the MathML
        /// schema. Any other application skips validation and returns true. The validator is
        /// shared, so the schema set of whichever call created it applies to later calls. The
        /// result is false on a reported error or any exception.
        /// </summary>
        public bool Validate_Pasted_XML(string sXML, enumApplication application)
        {
            bool bResult = true;

            try
            {
                bool bValidate = false;

                if (application == enumApplication.SciWriter)
                {
                    if (m_XHTML_Schema.Length > 0 && m_MathML_Schema.Length > 0)
                    {
                        bValidate = true;
                    }
                }
                else
                {
                    if (application == enumApplication.MathML_NET_Control)
                    {
                        if (m_MathML_Schema.Length > 0)
                        {
                            bValidate = true;
                        }
                    }
                }

                if (bValidate)
                {
                    if (CORE_Validatior == null)
                    {
                        if (application == enumApplication.SciWriter)
                        {
                            CORE_Validatior = new VALIDATION.CXHTMLValidation(m_SchemaPath, m_XHTML_Schema,
                                                                            m_MathML_Schema, application);
                        }
                        else if (application == enumApplication.MathML_NET_Control)
                        {
                            CORE_Validatior = new VALIDATION.CXHTMLValidation(m_MathML_Schema, application);
                        }
                    }
                    if (CORE_Validatior != null)
                    {
                        // The return value of ValidateXHTML is overridden with false below
                        // whenever the validator's Error flag is set, and the event is then raised
                        // with an empty file name.
                        bResult = CORE_Validatior.ValidateXHTML(sXML);
                    }
                    if (CORE_Validatior != null)
                    {
                        if (CORE_Validatior.Error)
                        {
                            m_ValidationError(this, new ValidationError_EventArgs(CORE_Validatior.ErrorText, "", CORE_Validatior.Line, CORE_Validatior.Pos));
                            bResult = false;
                        }
                    }
                }
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }


        /// <summary>
        /// Parses sXML as an element fragment with external resolution off and builds the tree
        /// through _load with an empty path. History and FileName are cleared only on success. Any
        /// exception yields false, and the reader is always closed.
        /// </summary>
        public bool Load_NewSciWriterDocument(string sXML)
        {
            XHTML_plus_MathImages = false;

            free();
            bool bResult = true;

            CORE_RenderMode = enumRenderMode.complete;


                XmlTextReader readerXML = null;
                // The flag is cleared before parsing, so it is false even when _load throws.
                ChangedSinceLoad = false;
                try
                {
                    var nt = new NameTable();

                    var nsMgr = new XmlNamespaceManager(nt);


                    var context = new XmlParserContext(null, nsMgr, null, XmlSpace.None);

                    readerXML = new XmlTextReader(sXML, XmlNodeType.Element, context);
                    readerXML.XmlResolver = null;

                    _load("", readerXML);

                    m_UndoStack.Clear();
                    m_RedoStack.Clear();
                    FileName = "";
                }
                catch (Exception)
                {
                    bResult = false;
                }
                finally
                {
                    try
                    {
                        if (readerXML != null)
                        {
                            readerXML.Close();
                        }
                    }
                    catch
                    {
                    }
                }

            return bResult;
        }

        //
        // loads stand-alone MathML document
        //
        public bool LoadMathML_FromFile(string sFileName)
        {
            // The file name is passed with empty content and validation on. On ok it becomes
            // FileName through TrimPath, the node chosen by the core is selected again and history
            // is cleared. msg, nVL and nVP start at 1 and are filled by CORE_LoadMathML for the
            // validation event. Any other result or exception gives false.
            string msg = "";
            int nVL = 1;
            int nVP = 1;

            try
            {
                enum_LoadResult nResult = enum_LoadResult.initial;
                nResult = CORE_LoadMathML("", sFileName, true, false, ref msg, ref nVL, ref nVP);


                if (nResult == enum_LoadResult.ok)
                {
                    string sFee = "";

                    sFee = TrimPath(sFileName);
                    this.FileName = sFee;

                    selectNode(CORE_SelectedNode, false);

                    ChangedSinceLoad = false;
                    m_UndoStack.Clear();
                    m_RedoStack.Clear();

                    return true;
                }

                //
                // if XML does not uspifit tp XSD
                //
                if (nResult == enum_LoadResult.error_validation)
                {
                    m_ValidationError(this, new ValidationError_EventArgs(msg, "", nVL, nVP));
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// The MathML string is passed as content with an empty file name, and the caller chooses
        /// validation and WebEQ mode. Unlike the file variant, FileName is left unchanged.
        /// </summary>
        public bool LoadMathML(string sMathML, bool bValidate, bool bWebEQ_CompliantMode)
        {
            string msg = "";
            int nVL = 1;
            int nVP = 1;

            try
            {
                enum_LoadResult nResult = enum_LoadResult.initial;
                nResult = CORE_LoadMathML(sMathML, "", bValidate, bWebEQ_CompliantMode, ref msg, ref nVL, ref nVP);

                if (nResult == enum_LoadResult.ok)
                {
                    selectNode(CORE_SelectedNode, false);

                    ChangedSinceLoad = false;
                    m_UndoStack.Clear();
                    m_RedoStack.Clear();

                    return true;
                }

                //
                // if XML does not uspifit tp XSD
                //
                if (nResult == enum_LoadResult.error_validation)
                {
                    // Any exception from CORE_LoadMathML, selection or the event handler is caught
                    // below and turned into false.
                    m_ValidationError(this, new ValidationError_EventArgs(msg, "", nVL, nVP));
                }
            }
            catch
            {
                return false;
            }

            return false;
        }
        #endregion
    }
}
