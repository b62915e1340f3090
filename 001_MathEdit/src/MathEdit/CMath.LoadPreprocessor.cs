/*
 * Turns an XML or XHTML document into the editor's node tree, and provides the helpers used while
 * loading. _load reads the first element from an XmlTextReader and rewrites basic operators
 * through the entity manager. It then parses the text into an XmlDocument, reads document
 * properties from the HTML head and the CSS, builds CORE_RootNode, and places the cursor.
 * strip_PROLOG works on raw file bytes instead. It saves the DOCTYPE, stylesheet instruction and
 * comments into a CXMLProlog, then writes a temporary copy without them whose first element stays
 * on its original line. The remaining methods walk an XmlNode's children or siblings and return
 * null or zero when nothing matches.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Text;
using System.Xml;
using System.Security;
using System.Security.Cryptography;

using AM;
using Garlanix;
using SciWriter_DocumentProperties = Garlanix.SciWriter_DocumentProperties;

namespace MathEdit
{
	public partial class CMath : CMath_Core
	{
        /// <summary>
        /// Replaces the current document with the one read from xr. Steps run in a fixed order:
        /// parse the XML, read head properties, run the preprocessor, build the node tree, apply
        /// CSS-derived properties, place the cursor, then update section numbering. Any exception
        /// from these steps is held back until ChangedSinceLoad has been cleared, and is then
        /// rethrown.
        /// </summary>
        private void _load(string sWorkingFolder, System.Xml.XmlTextReader xr)
        {
	            free();

	            // These carry a failure out of the try block, so the cleanup after it runs before
	            // the exception is thrown again.
	            bool bError = false;
	            System.Exception errTemp = null;

	            try
	            {
	                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
	                xmlDoc.PreserveWhitespace = true;
	                // With no resolver, LoadXml fetches no external DTDs or entities, so loading
	                // never reaches outside the given text.
	                xmlDoc.XmlResolver = null;

	                string sMathML = "";
	                
	             
	                // Whitespace-only nodes are dropped here while the reader copies the text,
	                // even though the XmlDocument preserves whitespace in whatever text it is
	                // given.
	                xr.WhitespaceHandling = System.Xml.WhitespaceHandling.None;

	                // This skips the XML declaration, comments and processing instructions, so
	                // ReadOuterXml returns just the first element with everything inside it.
	                xr.MoveToContent();
	                
	                string sTemp = xr.ReadOuterXml();

	                string sTemp2 = "";
	                // When the conversion reports false, the untouched markup is used, so a failed
	                // rewrite never loses the input.
	                if (!CORE_MathMLEntityManager.convertBasicOperators(sTemp, ref sTemp2))
	                {
		                sTemp2 = sTemp;
	                }

	                // Entity declarations are put in front of the markup so that named entities in
	                // it resolve when LoadXml parses the combined string.
	                sMathML = CORE_MathMLEntityManager.getEntityDeclarations(sTemp2) + sTemp2;

	                xmlDoc.LoadXml(sMathML);

	                System.Xml.XmlNode root = xmlDoc.DocumentElement;

	                // get document properties
	                if (root.Name == "math")
	                    applicationMode = enumApplicationMode.MathML;
	                else
	                {
		                // Any root other than <math> is treated as an HTML document, and its head
		                // is searched for stored document properties.
		                applicationMode = enumApplicationMode.HTML;
		
		                if (root != null)
		                {
			                try
			                {
				                // retrieve the first ocurrence
				                System.Xml.NameTable nt = new System.Xml.NameTable();
				                System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(nt);

				                // The prefix "ns" is bound to the HTML namespace, so "ns:head"
				                // only matches a head element in that namespace that is a direct
				                // child of the root.
				                nsmgr.AddNamespace("ns", CORE_HTMLNamespace);
								

				                System.Xml.XmlNode headNode = null;

				                // could be more than 1
                                headNode = root.SelectSingleNode("ns:head", nsmgr);
				                
				                if (headNode != null)
				                {
					                // Properties stored in the head are read first; the CSS block
					                // further down may then overwrite fonts, margins and
					                // numbering.
					                CORE_DocumentProperties.read_from_Head_Node(headNode);

					                try
					                {
						                // When XHTML_plus_MathImages is set, the preferred MathML
						                // renderer from the head is cleared to _null; otherwise
						                // the value that was read is kept.
						                if (XHTML_plus_MathImages)
						                {
							                CORE_DocumentProperties.General_Properties.PreferedMathMLRenderer = SciWriter_DocumentProperties.enum_PreferedMathMLRenderer._null;
                                        }
						                else
						                {					
							                SciWriter_DocumentProperties.enum_PreferedMathMLRenderer temp = CORE_DocumentProperties.General_Properties.PreferedMathMLRenderer;
						                }
					                }
					                catch (Exception)
					                {
					                }
				                }

			                }
			                catch
			                {
				                ;
			                }

		                }
	                }
	
	                // remove unwanted nodes from MathML file
	                load_preProcessor(sWorkingFolder, xmlDoc, xmlDoc.DocumentElement);
	
	                // A fresh root node is built each time, so nothing from an earlier tree
	                // carries over.
	                CORE_RootNode = new MathEdit.Node.CNode();

	                if (root != null)
	                {
		                CORE_RootNode.nodeName = root.Name;
		
		                string sStyle = "";
		                string sMath_StyleSheet = "";
		
		                // Besides filling the tree, this call hands back through the two ref
		                // strings the document CSS and the math style sheet text it collected.
		                CORE_RootNode.loadFromXMLNode(root, CORE_Types, CORE_IDList, CORE_MathMLEntityManager, true,
			                null, false, ref sStyle, ref sMath_StyleSheet, 0, false, false, false);

		                // The CSS from the body is stored in the properties only for HTML
		                // documents; for a MathML root both collected strings are ignored.
		                if (CORE_ApplicationMode == enumApplicationMode.HTML)
		                {
			                // CSS STYLE
			                try
			                {
				                CORE_DocumentProperties.General_Properties.CSS_Stylesheet = sStyle;
			                }
			                catch
			                {
				                ;
			                }

			                // The math style sheet is only parsed when it carries the
			                // "<bradato_style>" marker; otherwise the properties read from the
			                // head stay in place.
			                if ((sMath_StyleSheet.Length > 0) && (sMath_StyleSheet.IndexOf("<bradato_style>",0,sMath_StyleSheet.Length)  != -1))
			                {
				                // A new style manager is used for each load, so values come only
				                // from this document's style sheet.
				                CSS.C_CSS_Style_Manager cssManager = new CSS.C_CSS_Style_Manager();
				
				                cssManager.parse(sMath_StyleSheet);

                                string sTextFont, sTextFontAlternatives, sHeadingFont, sHeadingFontAlternatives, sTEMP;
				                sTextFont = sTextFontAlternatives = sHeadingFont = sHeadingFontAlternatives = "";
				                string[] sSplits;

				                sTEMP = cssManager.Text_Font;
				                // The first comma-separated entry is the main font and is trimmed;
				                // the rest are joined with commas and left untrimmed. For example,
				                // "Arial, Helvetica, sans-serif" gives "Arial" and " Helvetica,
				                // sans-serif". Split stops at 20 parts, so any further commas stay
				                // inside the twentieth entry.
				                sSplits = sTEMP.Split(new char[] { ',' }, 20);
				                for (int i = 0; i < sSplits.Length; i++)
				                {
					                if (i == 0)
					                {
						                sTextFont = sSplits[i];
						                sTextFont = sTextFont.Trim();
					                }
					                else
					                {
						                // A comma goes only between alternatives, never before the
						                // first one, which is index 1.
						                if (i > 1)
							                sTextFontAlternatives += ",";
						                sTextFontAlternatives += sSplits[i];
					                }
				                }
				                CORE_DocumentProperties.General_Text.Font_Family = sTextFont;
				                CORE_DocumentProperties.General_Text.Font_Family_Alternatives = sTextFontAlternatives;
				                CORE_DocumentProperties.General_Text.Font_Size = cssManager.Font_Size;

				                // Heading fonts are split the same way as the text font above.
				                sTEMP = cssManager.Heading_Font;
				                sSplits = sTEMP.Split(new char[] { ',' }, 20);
				                for (int i = 0; i < sSplits.Length; i++)
				                {
					                if (i == 0)
					                {
						                sHeadingFont = sSplits[i];
						                sHeadingFont = sHeadingFont.Trim();
					                }
					                else
					                {
						                if (i > 1)
							                sHeadingFontAlternatives += ",";
						                sHeadingFontAlternatives += sSplits[i];
					                }
				                }
				                CORE_DocumentProperties.Headings.Font_Family = sHeadingFont;
				                CORE_DocumentProperties.Headings.Font_Family_Alternatives = sHeadingFontAlternatives;

				                CORE_DocumentProperties.Headings.Font_Size_H1 = cssManager.H1_Size;
				                CORE_DocumentProperties.Headings.Font_Size_H2 = cssManager.H2_Size;
				                CORE_DocumentProperties.Headings.Font_Size_H3 = cssManager.H3_Size;
				                CORE_DocumentProperties.Headings.Font_Size_H4 = cssManager.H4_Size;
				                CORE_DocumentProperties.Headings.Font_Size_H5 = cssManager.H5_Size;
				                CORE_DocumentProperties.Headings.Font_Size_H6 = cssManager.H6_Size;



				                // Order of Properties

				                CORE_DocumentProperties.ParagraphMargins.h1_Margin_Top = (float) cssManager.m_PageLayout.m_H1.Margin_Top;
				                CORE_DocumentProperties.ParagraphMargins.h1_Margin_Bottom = (float) cssManager.m_PageLayout.m_H1.Margin_Bottom;

				                CORE_DocumentProperties.ParagraphMargins.h2_Margin_Top = (float) cssManager.m_PageLayout.m_H2.Margin_Top;
				                CORE_DocumentProperties.ParagraphMargins.h2_Margin_Bottom = (float) cssManager.m_PageLayout.m_H2.Margin_Bottom;

				                CORE_DocumentProperties.ParagraphMargins.h3_Margin_Top = (float) cssManager.m_PageLayout.m_H3.Margin_Top;
				                CORE_DocumentProperties.ParagraphMargins.h3_Margin_Bottom = (float) cssManager.m_PageLayout.m_H3.Margin_Bottom;

				                CORE_DocumentProperties.ParagraphMargins.h4_Margin_Top = (float) cssManager.m_PageLayout.m_H4.Margin_Top;
				                CORE_DocumentProperties.ParagraphMargins.h4_Margin_Bottom = (float) cssManager.m_PageLayout.m_H4.Margin_Bottom;

				                CORE_DocumentProperties.ParagraphMargins.h5_Margin_Top = (float) cssManager.m_PageLayout.m_H5.Margin_Top;
				                CORE_DocumentProperties.ParagraphMargins.h5_Margin_Bottom = (float) cssManager.m_PageLayout.m_H5.Margin_Bottom;

				                CORE_DocumentProperties.ParagraphMargins.h6_Margin_Top = (float) cssManager.m_PageLayout.m_H6.Margin_Top;
				                CORE_DocumentProperties.ParagraphMargins.h6_Margin_Bottom = (float) cssManager.m_PageLayout.m_H6.Margin_Bottom;

				                CORE_DocumentProperties.ParagraphMargins.li_Margin_Top = (float) cssManager.m_PageLayout.m_ListItem.Margin_Top;
				                CORE_DocumentProperties.ParagraphMargins.li_Margin_Bottom = (float) cssManager.m_PageLayout.m_ListItem.Margin_Bottom;

				                CORE_DocumentProperties.ParagraphMargins.hr_Margin_Top = (float) cssManager.m_PageLayout.m_HR.Margin_Top;
				                CORE_DocumentProperties.ParagraphMargins.hr_Margin_Bottom = (float) cssManager.m_PageLayout.m_HR.Margin_Bottom;

				                CORE_DocumentProperties.ParagraphMargins.pre_Margin_Top = (float) cssManager.m_PageLayout.m_PRE.Margin_Top;
				                CORE_DocumentProperties.ParagraphMargins.pre_Margin_Bottom = (float) cssManager.m_PageLayout.m_PRE.Margin_Bottom;

				                CORE_DocumentProperties.ParagraphMargins.table_Margin_Top = (float) cssManager.m_PageLayout.m_TABLE.Margin_Top;
				                CORE_DocumentProperties.ParagraphMargins.table_Margin_Bottom = (float) cssManager.m_PageLayout.m_TABLE.Margin_Bottom;

				                CORE_DocumentProperties.ParagraphMargins.p_Margin_Top = (float) cssManager.m_PageLayout.m_Paragraph.Margin_Top;
				                CORE_DocumentProperties.ParagraphMargins.p_Margin_Bottom = (float) cssManager.m_PageLayout.m_Paragraph.Margin_Bottom;


				
				                // The heading colour and section numbering flag are copied across
				                // as they are; the table, figure and equation settings below are
				                // mapped onto the property enums.
				                CORE_DocumentProperties.Headings.Text_Color = cssManager.m_PageLayout.SectionHeading_Color;
				
				                CORE_DocumentProperties.Numbering.Section_Numbering = cssManager.NumberingSettings.Sections.m_Active;

				                // An active counter with the section schema maps to
				                // Within_Sections, any other active schema maps to
				                // Simple_Numbering, and an inactive counter maps to None.
				                if (cssManager.NumberingSettings.Tables.m_Active)
				                {
					                if (cssManager.NumberingSettings.Tables.m_NumberSchema == CSS.enum_NumberingSchema.section)
						                CORE_DocumentProperties.Numbering.Table_Numbering = SciWriter_DocumentProperties.enum_NumberingStyle.Within_Sections;
					                else
						                CORE_DocumentProperties.Numbering.Table_Numbering = SciWriter_DocumentProperties.enum_NumberingStyle.Simple_Numbering;
				                }
				                else
					                CORE_DocumentProperties.Numbering.Table_Numbering = SciWriter_DocumentProperties.enum_NumberingStyle.None;

				                if (cssManager.NumberingSettings.Figures.m_Active)
				                {
					                if (cssManager.NumberingSettings.Figures.m_NumberSchema == CSS.enum_NumberingSchema.section)
										CORE_DocumentProperties.Numbering.Figure_Numbering = SciWriter_DocumentProperties.enum_NumberingStyle.Within_Sections;
					                else
						                CORE_DocumentProperties.Numbering.Figure_Numbering = SciWriter_DocumentProperties.enum_NumberingStyle.Simple_Numbering;
                                  
				                }
				                else
					                CORE_DocumentProperties.Numbering.Figure_Numbering = SciWriter_DocumentProperties.enum_NumberingStyle.None;

				                // Equations differ from tables and figures: an inactive equation
				                // counter still maps to Simple_Numbering, because the equation
				                // enum is used here without a None value.
				                if (cssManager.NumberingSettings.Equations.m_Active)
				                {
					                if (cssManager.NumberingSettings.Equations.m_NumberSchema == CSS.enum_NumberingSchema.section)
										CORE_DocumentProperties.Numbering.Equation_Numbering = SciWriter_DocumentProperties.enum_NumberingStyle_Equations.Within_Sections;
					                else
						                CORE_DocumentProperties.Numbering.Equation_Numbering = SciWriter_DocumentProperties.enum_NumberingStyle_Equations.Simple_Numbering;
				                }
				                else
					                CORE_DocumentProperties.Numbering.Equation_Numbering = SciWriter_DocumentProperties.enum_NumberingStyle_Equations.Simple_Numbering;
				
				                // Label texts are copied whether or not numbering for that item is
				                // active.
				                CORE_DocumentProperties.Numbering.Table_Label_Text = cssManager.NumberingSettings.Tables.m_Label;
				                CORE_DocumentProperties.Numbering.Figure_Label_Text = cssManager.NumberingSettings.Figures.m_Label;
				
				

			                }

			                // Font styles are applied for every HTML document, using either the
			                // head properties or the values just replaced from the style sheet.
			                setFontStyle(CORE_DocumentProperties);
		                }
	                }


	                //*********************************************
	                //   try to set Cursor Node to [mml:math]
	                //*********************************************

	                MathEdit.Node.CNode nSel = null;

	                // For HTML, the cursor goes to the first child of the first <math> found by
	                // following first children down from the body. If there is no such math, the
	                // walk ends at the deepest first descendant.
	                if (CORE_RootNode.nodeName == "section" || CORE_RootNode.nodeName == "html")
	                {
		                try
		                {
			                MathEdit.Node.CNode nTemp = null;

			                // The body node is only looked up when the root has children;
			                // otherwise nSel stays null and falls back to the root further down.
			                if (CORE_RootNode.hasChildNodes())
				                nTemp = getHTMLBodyNode();
			
			
			                nSel = nTemp;
			
			                if (nSel != null && nSel.hasChildNodes())
			                {
				                bool bReadyToexit = false;

				                while ((nSel.hasChildNodes()) && (!bReadyToexit))
				                {
					                // When an m_math node is reached, the cursor moves to its
					                // first child if there is one, and the walk stops there.
					                if (nSel.mType.MathML_Type == MathEdit.Types.enumType.m_math)
					                {
						                if (nSel.hasChildNodes())
						                nSel = nSel.firstChild;

						                bReadyToexit = true;
					                }
					                else
						                nSel = nSel.firstChild;
				                }
			                }
		                }
		                catch
		                {
			                ;
		                }
	                }
	                else if (CORE_RootNode.nodeName == "math")
	                {
		                // For a bare <math> root the cursor goes to its first child, with special
		                // handling for a single table and for an empty math element.
		                nSel = CORE_RootNode;
						
		                try
		                {
			                if (nSel != null && nSel.hasChildNodes())
			                {
				                nSel = nSel.firstChild;
								
				                // A math element holding only one mtable is treated as multi-line
				                // mathematics. The cursor goes into the first cell of the first
				                // row, provided that row is an mtr, the cell is an mtd, and the
				                // cell has content.
				                if (nSel.mType.MathML_Type == MathEdit.Types.enumType.m_table && nSel.nextSibling == null)
				                {
					                // Multi-line Mathematics
					                if (nSel.firstChild != null && nSel.firstChild.mType.MathML_Type == MathEdit.Types.enumType.m_tr)
					                {
						                MathEdit.Node.CNode nTR = nSel.firstChild;
						                if (nTR.firstChild != null && nTR.firstChild.mType.MathML_Type == MathEdit.Types.enumType.m_td)
						                {
							                MathEdit.Node.CNode nTD = nTR.firstChild;
							                if (nTD.firstChild != null)
								                nSel = nTD.firstChild;
						                }
					                }
				                }
			                }
							// support for <math> nodes with no children
							else
							{
								// An empty <math> gets an empty mrow, so the cursor has a node
								// inside the math to sit on.
								try
								{
									// insert an <mrow> node with no children		
									MathEdit.Node.CNode nTemp = null;
									nTemp = CreateNode("mrow");
									CORE_RootNode.appendChild(nTemp);
									// Node levels are recomputed after the append so the new mrow
									// has a depth that agrees with its parent.
									CORE_RootNode.setNodeLevels();
									nSel = nTemp;
								}
								catch
								{
									;
								}
							}
		                }
		                catch
		                {
			                ;
		                }
	                }
	
	                // The root is the last fallback, so selectNode always receives a node.
	                if (nSel == null)
		                nSel = CORE_RootNode;

	                selectNode(nSel, false);



	                // Section numbers are refreshed only for HTML documents, after the tree and
	                // the numbering settings are in place; a failure here is ignored.
	                if (applicationMode == enumApplicationMode.HTML)
	                {
		                try
		                {
			                Update_SectionNumbering();
		                }
		                catch
		                {
			                ;
		                }
	                }
                }

                catch (Exception error)
                {
	                bError = true;
					// The rethrown exception keeps the message and inner exception, but it is a
					// plain Exception created here, not the original object.
					errTemp = new Exception(error.Message, error.InnerException);
                }

	
	            // The flag is cleared on success and on failure alike, before any error is
	            // rethrown.
	            ChangedSinceLoad = false;

	            if (bError)
	            {
		            if (errTemp != null)
		                throw errTemp;
	            }
            }

        /// <summary>
        /// Scans path\fileName byte by byte for the prolog items that come before the first
        /// element. It records the XML declaration, DOCTYPE, up to ten comments and an
        /// xml-stylesheet instruction, copies their text into XMLProlog, and writes a temporary
        /// copy without them. It returns true only when that copy was written; sTEMP then holds its
        /// full path, and otherwise it is left empty.
        /// </summary>
        private bool strip_PROLOG(string path, string fileName, ref string sTEMP, CXMLProlog XMLProlog)
        {	
	        int lineNumber = 0;

	        string sFullPath = path + "\\" + fileName;
	        sTEMP = "";

	        System.IO.FileStream ifs = null;
	        System.IO.FileStream ofs = null;

	        byte[] byData;
	        int i = 0;

	        int nBytes = 0;

	        bool bNoPrologFlag = false;
	        bool bSuccess = true;

	        bool bReady = false;
	        byData = new byte[1];
	
	        int nXMLstart = 0;
	        int nXMLend = 0;

	        int nDTDstart = 0;
	        int nDTDend = 0;

	        int nXSLstart = 0;
	        int nXSLend = 0;

	        int nTagStart = 0;

	        bool bIsDTD_OK = false;
	        bool bIsXSL_OK = false;
	        bool bIsCOMMENTS_OK = false;
	        bool bIsXML_OK = false;


	        int nhDTD = 0;
	        int nCOMMENTS = 0;

	        // MAX 10 COMMENTS
	        int[] nCOMMENT_start = new int[10];
	        // Only ten comment slots exist. An eleventh comment makes the index run past the
	        // arrays, the catch below sets bSuccess to false, and nothing is written.
	        int[] nCOMMENT_end = new int[10];

	        bool bUnicodeFile = false;

	        try
	        {
		        ifs = new System.IO.FileStream(sFullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);

		        // The whole file is read into memory in a single buffer; the length is cast to
		        // int.
		        nBytes = (int) ifs.Length;
		        byData = new byte[nBytes];

		        ifs.Read(byData, 0, nBytes);
		
		        if (nBytes > 2)
		        {
			        // A two-byte byte order mark of FF FE or FE FF marks the file as UTF-16. Every
			        // other file is scanned as single bytes and later decoded as UTF-8.
			        if (((byData[0] == 0xff) && (byData[1] == 0xfe)) || 
				        ((byData[0] == 0xfe) && (byData[1] == 0xff)))
				        bUnicodeFile = true;
		        }

		        // In UTF-16 each character takes two bytes, so the look-ahead checks at i + n *
		        // step test whole characters, for example i+2, i+4 and so on.
		        int step = 1;
		        if (bUnicodeFile)
			        step = 2;

		        int nTagCount = 0;

		        while ((!bReady) && (i < nBytes))
		        {
			        // Only the first '<' is recorded. Any bytes before it, such as a byte order
			        // mark, are copied unchanged into the output file.
			        if (nTagCount == 0 && System.Convert.ToChar(byData[i]) == '<')
			        {
				        nTagStart = i;

				        nTagCount++;
			        }
		
			        if (System.Convert.ToChar(byData[i]) == '<')
			        {
				        if (System.Convert.ToChar(byData[i+1 * step]) == '?' && 
					        System.Convert.ToChar(byData[i+2 * step]) == 'x' &&
					        System.Convert.ToChar(byData[i+3 * step]) == 'm' &&
					        System.Convert.ToChar(byData[i+4 * step]) == 'l' &&
					        System.Convert.ToChar(byData[i+5 * step]) == ' ')
				        {
					        nXMLstart = i;

					        // The scan moves past the matched keyword and then advances one byte
					        // at a time until it finds '>' just after '?'. The end index is the
					        // position after that '>', so end minus start is the length of the
					        // declaration.
					        i = i + (5 * step);
					        while ((i < nBytes) && 
						        (!((System.Convert.ToChar(byData[i - 1 * step]) == '?') &&
						        (System.Convert.ToChar(byData[i]) == '>'))))
						        i++;
					        nXMLend = i + step;
				        }
				        else if (System.Convert.ToChar(byData[i+1 * step]) == '!' && 
					        System.Convert.ToChar(byData[i+2 * step]) == 'D' &&
					        System.Convert.ToChar(byData[i+3 * step]) == 'O' &&
					        System.Convert.ToChar(byData[i+4 * step]) == 'C' &&
					        System.Convert.ToChar(byData[i+5 * step]) == 'T' &&
					        System.Convert.ToChar(byData[i+6 * step]) == 'Y' &&
					        System.Convert.ToChar(byData[i+7 * step]) == 'P' &&
					        System.Convert.ToChar(byData[i+8 * step]) == 'E')
				        {
					        nDTDstart = i;

					        i = i + (9 * step);
					        // A DOCTYPE with an internal subset ends at "]>" rather than at its
					        // first '>'. After a '[' is seen, the inner loop runs to "]>" and the
					        // outer loop stops.
					        bool bOpenSquareBracket = false;
					        while ((i < nBytes) && (!bOpenSquareBracket) && (System.Convert.ToChar(byData[i]) != '>'))
					        {
						        if (System.Convert.ToChar(byData[i]) == '[')
						        {
							        bOpenSquareBracket = true;
							        while ((i < nBytes) && (!((System.Convert.ToChar(byData[i - 1 * step]) == ']') &&
								        (System.Convert.ToChar(byData[i]) == '>'))))
								        i++;
						        }
						        if (!bOpenSquareBracket)
							        i++;
					        }
					        nDTDend = i + step;
				        }
				        else if (System.Convert.ToChar(byData[i+1 * step]) == '!' && 
					        System.Convert.ToChar(byData[i+2 * step]) == '-' &&
					        System.Convert.ToChar(byData[i+3 * step]) == '-')
				        {
					        // Each comment runs from its '<' to just past the closing "-->", found
					        // by checking the two characters before each '>'.
					        nCOMMENT_start[nCOMMENTS] = i;

					        i = i + (4 * step);
					        while ((i < nBytes) && 
						        (!((System.Convert.ToChar(byData[i - 2 * step]) == '-') &&
						        (System.Convert.ToChar(byData[i - 1 * step]) == '-') &&
						        (System.Convert.ToChar(byData[i]) == '>'))))
						        i++;
					        nCOMMENT_end[nCOMMENTS] = i + step;
					        nCOMMENTS++;
				        }
				        else if (System.Convert.ToChar(byData[i+1 * step]) == '?' && 
					        System.Convert.ToChar(byData[i+2 * step]) == 'x' &&
					        System.Convert.ToChar(byData[i+3 * step]) == 'm' &&
					        System.Convert.ToChar(byData[i+4 * step]) == 'l' &&
					        System.Convert.ToChar(byData[i+5 * step]) == '-' && 
					        System.Convert.ToChar(byData[i+6 * step]) == 's' && 
					        System.Convert.ToChar(byData[i+7 * step]) == 't' &&
					        System.Convert.ToChar(byData[i+8 * step]) == 'y' &&
					        System.Convert.ToChar(byData[i+9 * step]) == 'l')
				        {
					        // Only nine characters are matched here, "?xml-styl". Because the
					        // plain "<?xml " test needs a space after "xml", a stylesheet
					        // instruction is never taken for the XML declaration.
					        nXSLstart = i;

					        i = i + (9 * step);
					        while ((i < nBytes) && 
						        (!((System.Convert.ToChar(byData[i - 1 * step]) == '?') &&
						        (System.Convert.ToChar(byData[i]) == '>'))))
						        i++;
					        nXSLend = i + step;
				        }
				        else if (System.Convert.ToChar(byData[i+1 * step]) == '?')
				        {
					        // any other processing instructions
					        i = i + (2 * step);
					        while ((i < nBytes) && 
						        (!((System.Convert.ToChar(byData[i - 1 * step]) == '?') &&
						        (System.Convert.ToChar(byData[i]) == '>'))))
						        i++;
				        }
				        else if (Char.IsLetter(System.Convert.ToChar(byData[i+1 * step])))
				        {
					        // The first '<' followed by a letter is the root element. Its offset,
					        // nhDTD, is where the copied body starts, and the scan stops.
					        bReady = true;

					        nhDTD = i;
				        }
			        }

			        // Only 'i' advances here. After a matched item, 'i' sits on its closing '>',
			        // so the next pass starts just after it.
			        if (!bReady)
				        i++;
		        }

		        ifs.Close();
	        }
	        catch
	        {
		        bSuccess = false;

		        try
		        {
			        ifs.Close();
		        }
		        catch
		        {
			        ;
		        }
		        ;
	        }
 

	        // A span whose end lies past its start means the item was found; items that were never
	        // found keep start and end at zero.
	        if (nXMLend > nXMLstart)
		        bIsXML_OK = true;

	        if (nDTDend > nDTDstart)
		        bIsDTD_OK = true;

	        if (nXSLend > nXSLstart)
		        bIsXSL_OK = true;
	
	        if (nCOMMENTS > 0)
		        bIsCOMMENTS_OK = true;

	        try
	        {
		        ifs.Close();
	        }
	        catch
	        {
		        ;
	        }

	        if (bSuccess)
	        {	
		        // A temporary file is written only for a DOCTYPE, stylesheet or comment. A file
		        // whose only prolog item is an XML declaration is left as it is, and the method
		        // returns false.
		        if (bIsDTD_OK || bIsXSL_OK || bIsCOMMENTS_OK)
		        {
			        lineNumber = 0;
			        try
			        {
				        // Counting '\r' bytes before the root element gives the line it sits on.
				        // For example, "<?xml …?>\r\n<!DOCTYPE …>\r\n<math>" gives 2.
				        for (int j = 0; j < nhDTD; j++)
				        {
					        if (System.Convert.ToChar(byData[j]) == '\r')
						        lineNumber++;
				        }
			        }
			        catch
			        {
				        ;
			        }

			        if (XMLProlog == null)
				        XMLProlog = new CXMLProlog();
			
			        XMLProlog.lineNumber = lineNumber;
			
			        // The encoding is set only for UTF-16 files; for other files whatever the
			        // CXMLProlog already holds is kept.
			        if (bUnicodeFile)
			        {
				        XMLProlog.Encoding = System.Text.Encoding.Unicode;
			        }
			
			        if (bIsDTD_OK)
			        {
				        if (bUnicodeFile)
					        XMLProlog.sDTD = System.Text.Encoding.Unicode.GetString(byData, nDTDstart, (nDTDend-nDTDstart));
				        else
					        XMLProlog.sDTD = System.Text.Encoding.UTF8.GetString(byData, nDTDstart, (nDTDend-nDTDstart));
			        }

			        if (bIsXSL_OK)
			        {
				        if (bUnicodeFile)
					        XMLProlog.sXSL = System.Text.Encoding.Unicode.GetString(byData, nXSLstart, (nXSLend-nXSLstart));
				        else
					        XMLProlog.sXSL = System.Text.Encoding.UTF8.GetString(byData, nXSLstart, (nXSLend-nXSLstart));
			        }

			        if (bIsCOMMENTS_OK)
			        {
				        XMLProlog.sCOMMENT = new string[nCOMMENTS];
				
				        for (int j = 0;  j < nCOMMENTS; j++)
				        {
					        if (bUnicodeFile)
						        XMLProlog.sCOMMENT[j] = System.Text.Encoding.Unicode.GetString(byData, nCOMMENT_start[j], (nCOMMENT_end[j]-nCOMMENT_start[j]));
					        else
						        XMLProlog.sCOMMENT[j] = System.Text.Encoding.UTF8.GetString(byData, nCOMMENT_start[j], (nCOMMENT_end[j]-nCOMMENT_start[j]));
				        }

			        }


			        // The copy goes to the system temp folder, or to the current directory when
			        // that path is empty. It is named "temp_" plus the original file name, and any
			        // older copy is deleted first.
			        string sTempPath = System.IO.Path.GetTempPath();
			        if (sTempPath.Length == 0)
				        sTempPath = System.Environment.CurrentDirectory;

			        sTEMP = sTempPath + "\\temp_" + fileName;

			        try
			        {
				        // delete existing file

				        try
				        {
					        System.IO.File.Delete(sTEMP);
				        }
				        catch
				        {
					        ;
				        }

				        // The output is made of: the bytes before the first '<', the XML
				        // declaration if there was one, padding line breaks, then everything from
				        // the root element to the end of the file.
				        ofs = System.IO.File.Create(sTEMP);

				        // write out data

				        if (nTagStart > 0)	
					        ofs.Write(byData, 0, nTagStart);

				        if (bIsXML_OK)
				        {
					        // The declaration and the CR LF after it take up one of the counted
					        // lines. In the example above, 2 becomes 1, and <math> still lands on
					        // the third line.
					        if (lineNumber > 0)
						        lineNumber--;
					
					        ofs.Write(byData, nXMLstart, (nXMLend-nXMLstart));
					
					        ofs.WriteByte((byte) 13);
					        // In UTF-16 mode each CR or LF byte is followed by a zero byte, which
					        // gives the low-byte-first form of the character.
					        if (bUnicodeFile)
						        ofs.WriteByte((byte) 0);

					        ofs.WriteByte((byte) 10);
					        if (bUnicodeFile)
						        ofs.WriteByte((byte) 0);
				        }
				        // The blank lines stand in for the removed DOCTYPE, comments and
				        // stylesheet, so line numbers in parser errors still match the original
				        // file.
				        for (int j = 0;  j < lineNumber; j++)
				        {
					        ofs.WriteByte((byte) 13);
					        if (bUnicodeFile)
						        ofs.WriteByte((byte) 0);

					        ofs.WriteByte((byte) 10);
					        if (bUnicodeFile)
						        ofs.WriteByte((byte) 0);
				        }

				        ofs.Write(byData, nhDTD, (nBytes-nhDTD));
				
				        ofs.Close();



				        // This is set only after the copy is complete, so a failed write returns
				        // false while the prolog fields above stay filled.
				        bNoPrologFlag = true;
			        }
			        catch (System.Exception error)
			        {
				        // A write failure is reported through the update event with the
				        // exception's message, not thrown.
				        m_UpdateInfo(this, new UpdateInfo_EventArgs(error.Message ));

				        try
				        {
					        ofs.Close();
				        }
				        catch
				        {
					        ;
				        }
			        }
			        catch
			        {
				        try
				        {
					        ofs.Close();
				        }
				        catch
				        {
					        ;
				        }
			        }

		        }
	        }

	        // A true result means sTEMP names a file that can be parsed without the removed prolog
	        // items.
	        return bNoPrologFlag;
        }

        /// <summary>
        /// Calls load_preProcessor_Node once for each direct child of xmlNode, in document order.
        /// The child count is read again on every pass, so the loop follows the list as it is when
        /// each step runs.
        /// </summary>
        private void load_preProcessor(System.String sWorkingFolder,System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlNode)
        {
	        if (xmlNode.HasChildNodes)
	        {
		        System.Xml.XmlNodeList xmlNodelist = xmlNode.ChildNodes;

		        int k = 0;
		
		        for (k = 0; k < xmlNodelist.Count; k++)
		        {
			        load_preProcessor_Node(sWorkingFolder, xmlDoc, xmlNodelist.Item(k));
		        }
	        }
        }

        /// <summary>
        /// Returns the next sibling that is an element, skipping text, comments and other node
        /// kinds. It returns null when there is none, or when node itself is null, since that
        /// exception is caught.
        /// </summary>
        private System.Xml.XmlNode GetNextElement(System.Xml.XmlNode node)
        {
	        System.Xml.XmlNode nTemp = null;

	        try
	        {
		        while (node.NextSibling != null)
		        {
			        if (node.NextSibling.NodeType == System.Xml.XmlNodeType.Element)
				        return node.NextSibling;
			
			        node = node.NextSibling;
		        }
	        }
	        catch
	        {
		        ;
	        }

	        return nTemp;
        }

        /// <summary>
        /// Mirror of GetNextElement. It walks backwards to the nearest element sibling and returns
        /// null when none exists.
        /// </summary>
        private System.Xml.XmlNode GetPrevElement(System.Xml.XmlNode node)
        {
	        System.Xml.XmlNode nTemp = null;

	        try
	        {
		        while (node.PreviousSibling != null)
		        {
			        if (node.PreviousSibling.NodeType == System.Xml.XmlNodeType.Element)
				        return node.PreviousSibling;
			
			        node = node.PreviousSibling;
		        }
	        }
	        catch
	        {
		        ;
	        }

	        return nTemp;
        }

        /// <summary>
        /// Returns the first direct child element whose Name equals name exactly, prefix included,
        /// so "mml:mrow" does not match "mrow". It returns null if no child matches or if an
        /// exception is thrown.
        /// </summary>
        private System.Xml.XmlNode GetNamedChildElement(System.Xml.XmlNode node, string name)
        {
	        System.Xml.XmlNode nTemp = null;
	        int j = 0;

	        try
	        {
		        for (j = 0; (nTemp == null) && (j < node.ChildNodes.Count); j++)
		        {
			        if (node.ChildNodes[j].NodeType == System.Xml.XmlNodeType.Element && node.ChildNodes[j].Name == name)
				        return node.ChildNodes[j];
		        }
	        }
	        catch
	        {
		        ;
	        }

	        return nTemp;
        }

        /// <summary>
        /// Counts the direct child elements whose Name equals name exactly; deeper descendants are
        /// not counted. A null node gives 0, because the exception is caught.
        /// </summary>
        private int CountNamedChildElements(System.Xml.XmlNode node, string name)
        {
	        int i = 0;

	        try
	        {
		        for (int j = 0; (j < node.ChildNodes.Count); j++)
		        {
			        if (node.ChildNodes[j].NodeType == System.Xml.XmlNodeType.Element && node.ChildNodes[j].Name == name)
				        i++;
		        }
	        }
	        catch
	        {
		        ;
	        }

	        return i;
        }
    }
}
