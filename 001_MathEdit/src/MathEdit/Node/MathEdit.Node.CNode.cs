using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using MathEdit.Types;
using MathEdit.Layout;
using MathEdit.Node;
using MathEdit.Graphics;

using Garlanix.MathML.Entities;
using Garlanix.SciWriter_DocumentProperties;
using Garlanix.MCoreLib;

namespace MathEdit.Node
{
	#region DocNode.
	/// <summary>
	/// CNode enthält die Daten f¸r einen Knoten im Dokumentbaumgraf.
	/// </summary>
	public class CNode 
	{
		/// <summary>
		/// Element name taken from the XmlNode on load; for entity nodes it holds the entity name,
		/// which saveToXML writes back as the name of the entity reference.
		/// </summary>
		public string nodeName;
		/// <summary>
		/// Zero-based position among the siblings, so the third child has index 2; appendChild and
		/// the insert methods keep it consistent, and calcChilds renumbers all children from 0.
		/// </summary>
		public int index;
		/// <summary>
		/// Depth in the tree, set to the parent's level plus one by appendChild, the insert methods
		/// and renderSize; nodes at level 2 are treated as blocks whose sizing, positioning and
		/// drawing may be skipped in the partial render modes.
		/// </summary>
		public int level;
		/// <summary>
		/// Number of children, incremented on each successful append or insert and recomputed by
		/// calcChilds.
		/// </summary>
		public int childCount;
		/// <summary>
		/// Layout object built by CLayoutFactory during renderSize; it stays null until the first
		/// render, and renderPos and print return at once while it is null.
		/// </summary>
		public ILayout layout;

		/// <summary>
		/// Set in DesignMode by renderSize: a level-3 node points to its level-2 parent and deeper
		/// nodes copy their parent's value, so every node below a block reaches that block; it is
		/// cleared at the start of each renderSize.
		/// </summary>
		public CNode RowNode = null;
		public CNode firstChild = null;
		public CNode lastChild	= null;
		public CNode nextSibling = null;
		public CNode previousSibling = null;
		public CNode parentNode = null;
		/// <summary>
		/// Vertical neighbour links; replaceChild hands them over from the old child to the new one
		/// and repoints the neighbours to it.
		/// </summary>
		public CNode upNode = null;
		public CNode downNode = null;

		/// <summary>
		/// zeigt einen Entity-Knoten an
		/// </summary>
		public CMathMLEntity m_Entity = null;
		public bool mathML_mathMode = true;
		/// <summary>
		/// True when the node is laid out in display (block) style. Loading sets it from a
		/// display="block" or mode="display" attribute, Math_calcDisplayStyle recomputes it on
		/// every renderSize, and saveToXML writes it out as display="block" on a math element and
		/// as the displaystyle attribute of mtable.
		/// </summary>
		public bool mathML_DisplayStyle = false;
		/// <summary>
		/// Skripting-Ebene f¸r mathematischen Ausdruck
		/// </summary>
		public int mathML_ScriptLevel = 0;
		/// <summary>
		/// 1 to 6 for h1 to h6 blocks at level 2, 10 for the title paragraph of the first theorem
		/// and 11 for later ones, 0 otherwise; html nodes deeper than level 2 copy their parent's
		/// value, and print uses 1 to 6 and 10 to pick the heading colour.
		/// </summary>
		public int HTML_HeaderLevel = 0;
		public enumMathFont mathML_Font = enumMathFont.Default;

		/// <summary>
		/// Null means the default style: black text on white, regular weight, size factor 1, no
		/// font family and no class. The style properties below allocate the object only when a
		/// non-default value is assigned, and the style constructors store a copy, so changing one
		/// node's style does not alter the object it was built from.
		/// </summary>
		public AM.CStyleAttributes styleAttributes = null;

		/// <summary>
		/// Visibility state of a level-2 block: 0 when it lay outside the visible area on the last
		/// print, 1 when it was visible there, and 2 once renderPos has positioned it while
		/// visible. The page and page_scrolled render modes read these values to size and place
		/// only the blocks that matter.
		/// </summary>
		public int m_VisibleOnScreen = 0;

		/// <summary>
		/// Knotentext
		/// </summary>
		public string text = "";
		/// <summary>
		/// Type descriptor looked up from the XML tag; its MathML_Type and Namespace drive nearly
		/// every branch in this class, so a node needs it before it is rendered, printed or saved.
		/// </summary>
		public CMathType mType = null;

		/// <summary>
		/// XML attributes of the node; attributes added through setSystemAttribute, and any whose
		/// name begins with "s4s", are kept for internal use and are not written as attributes by
		/// saveToXML.
		/// </summary>
		public CAttributeList mAttributes = null;
		public bool bDeleted = false;

		/// <summary>
		/// Namespace used when saveToXML recreates the element and its style wrappers.
		/// </summary>
		public string namespaceURI = "";

		#region Rendering/Pos.
		/// <summary>
		/// declares if node is to be rendered and to be exported.
		/// </summary>
		public bool bVisible = true;
		public bool bVirtualChild = false;
		public bool bSkip = false;

		public bool bAccent = false;

		/// <summary>
		/// Speichert, ob der Knoten neu ist, sich ver‰ndert hat, oder gerendert werden muss.
		/// </summary>
		public enumRenderState renderState = enumRenderState.created;

		/// <summary>
		/// Verhalten des Renderers
		/// </summary>
		public enumBehavior behavior = enumBehavior.standard;

		/// <summary>
		/// Relative y-Koordinate
		/// </summary>
		public int moveY = 0;		
		#endregion

		#region Caret.
		/// <summary>
		/// Caret relativ zum Knoten in Zeichen.
		/// </summary>
		public int _caret = 0;
		/// <summary>
		/// Caret position in pixels; the value 0 makes caretPix estimate the position from the
		/// character caret instead.
		/// </summary>
		public int _caretPix = 0;
		/// <summary>
		/// true: Caret hinter dem letzten Zeichen im Knoten, false: Caret vor dem ersten Zeichen im Knoten.
		/// </summary>
		private bool m_CaretRight = false;
		#endregion Caret.
		
		#region Schrift.
		/// <summary>
		/// Font used for entity nodes, taken from the entity definition when the entity node is
		/// created during loading.
		/// </summary>
		public string fontName = "";
		#endregion

		#region Konstruktoren
		public CNode()
		{
		}
		/// <summary>
		/// Copies the given style into a new object owned by this node, so later style edits on the
		/// node do not reach the caller's object; with null the node keeps the default style.
		/// </summary>
		public CNode(AM.CStyleAttributes styleAttributes)
		{
			if(styleAttributes != null)
			{
				this.styleAttributes = new AM.CStyleAttributes();
				styleAttributes.copyTo(this.styleAttributes);
			}
		}
		public CNode(string name) 
		{
			this.nodeName	= name;
		}
		/// <summary>
		/// Same as the style constructor, with the element name set as well.
		/// </summary>
		public CNode(string name, AM.CStyleAttributes styleAttributes) 
		{
			this.nodeName = name;
			if(styleAttributes != null)
			{
				this.styleAttributes = new AM.CStyleAttributes();
				styleAttributes.copyTo(this.styleAttributes);
			}
		}
		#endregion

		#region static functions
		/// <summary>
		/// True only for an html table whose class is "s4s-eq" or "s4s-num-eq"; a null node, a node
		/// without type, or any exception while reading the class gives false.
		/// </summary>
		public static bool IsEquationBlock(CNode node)
		{
			bool bResult = false;
			try
			{
				if(node != null)
				{
					if(node.mType != null && node.mType.MathML_Type == enumType.h_table)
					{
						if(node.Class == "s4s-eq")
							bResult = true;
						else if(node.Class == "s4s-num-eq")
							bResult = true;
					}
				}
			}
			catch
			{
			}
			return bResult;
		}
		/// <summary>
		/// Same test as IsEquationBlock for the classes "s4s-eqnarray" and "s4s-num-eqnarray";
		/// Math_calcDisplayStyle and Is_mtable_EqnArray use it to switch math inside such tables to
		/// display style.
		/// </summary>
		public static bool IsEquationArrayBlock(CNode node)
		{
			bool bResult = false;
			try
			{
				if(node != null)
				{
					if(node.mType != null && node.mType.MathML_Type == enumType.h_table)
					{
						if(node.Class == "s4s-eqnarray")
							bResult = true;
						else if(node.Class == "s4s-num-eqnarray")
							bResult = true;
					}
				}
			}
			catch
			{
			}
			return bResult;
		}
		#endregion
		#region T E X T - S T Y L E
		/// <summary>
		/// TextStyle ermittelt das Style f¸r einen Knoten.
		/// resultierende Styles von umgebenden Knoten wird hier ebenso ermittelt
		/// </summary>
		/// <returns>Bit-Folge von enum_textStyle</returns>
		public int resulting_textStyle
		{
			// For an mi node that counts as single-character, italic is the default: with no style
			// the result is regular plus italic, with bNormal set it is plain regular (bold and
			// underline are dropped as well), and otherwise italic is added to the node's own
			// flags. For example an mi "x" with bold set yields bold|italic, while an mi "sin"
			// just returns its own textStyle.
			get
			{
				if(isSingleChar_MI_Node())
				{
					if(this.styleAttributes == null)
					{
						int iResult = enum_textStyle.regular;
						iResult		= iResult|enum_textStyle.italic;
						return iResult;
					}
					else
					{
						if(this.styleAttributes.bNormal == true)
						{
							return enum_textStyle.regular;
						}
						else
						{
							return this.textStyle|enum_textStyle.italic;
						}
					}
				}
				return this.textStyle;
			}
		}
		/// <summary>
		/// TextStyle ermittelt das Style f¸r einen Knoten.
		/// Nur Styles im aktuellen Knoten werden hier ber¸cksichtigt
		/// </summary>
		/// <returns>Bit-Folge von enum_textStyle</returns>
		public int textStyle
		{
            // Builds the bit set from this node's own bold, italic and underline flags only; no
            // inheritance and no mi default apply, and isBold, isItalic and isUnderline read
            // exactly this value.
            get
            {
                if (this.styleAttributes == null)
                    return enum_textStyle.regular;

                int iResult = enum_textStyle.regular;

                if (this.styleAttributes.bBold == true)
                    iResult |= enum_textStyle.bold;

                if (this.styleAttributes.bItalic == true)
                    iResult |= enum_textStyle.italic;

                if (this.styleAttributes.bUnderline == true)
                    iResult |= enum_textStyle.underline;

                return iResult;
            }
			// Regular clears the three flags without allocating a style; any other value allocates
			// one if needed and sets each flag from its bit. For example bold|underline sets bBold
			// and bUnderline and clears bItalic.
			set
			{
                int iTextStyle = value;
				if(iTextStyle == enum_textStyle.regular)
				{
					if(this.styleAttributes != null)
					{
						this.styleAttributes.bBold		= false;
						this.styleAttributes.bItalic	= false;
						this.styleAttributes.bUnderline	= false;
					}
					return;
				}

                if (this.styleAttributes == null)
					this.styleAttributes = new AM.CStyleAttributes();
				if((enum_textStyle.bold&iTextStyle)==enum_textStyle.bold)
					this.styleAttributes.bBold = true;
				else
					this.styleAttributes.bBold = false;

				if((enum_textStyle.italic&iTextStyle)==enum_textStyle.italic)
					this.styleAttributes.bItalic = true;
				else
					this.styleAttributes.bItalic = false;

				if((enum_textStyle.underline&iTextStyle)==enum_textStyle.underline)
					this.styleAttributes.bUnderline = true;
				else
					this.styleAttributes.bUnderline = false;
			}
		}

		/// <summary>
		/// Black is the default colour: the getter returns it when no style exists, and the setter
		/// does not allocate a style just to store black.
		/// </summary>
		public System.Drawing.Color ForeColor
		{
			get
			{
				if(this.styleAttributes != null)
					return this.styleAttributes.color;
				else
					return System.Drawing.Color.Black;
			}
			set
			{
				if(this.styleAttributes == null)
				{
					if(value != System.Drawing.Color.Black)
					{
						this.styleAttributes			= new AM.CStyleAttributes();
					    this.styleAttributes.color	    = value;
					}
				}
				else
				{
					this.styleAttributes.color = value;
				}
			}
		}
		/// <summary>
		/// Same pattern as ForeColor with white as the default background; print and isBackColor
		/// treat every other colour as a coloured background.
		/// </summary>
		public System.Drawing.Color bgkcolor
		{
			get
			{
				if(this.styleAttributes != null)
					return this.styleAttributes.bkgcolor;
				else
					return System.Drawing.Color.White;
			}
			set
			{
				if(this.styleAttributes == null)
				{
					if(value != System.Drawing.Color.White)
					{
						this.styleAttributes				= new AM.CStyleAttributes();
						this.styleAttributes.bkgcolor		= value;
					}
				}
				else
				{
					this.styleAttributes.bkgcolor = value;
				}
			}
		}

		/// <summary>
		/// An empty family means the inherited or default font; assigning an empty value does not
		/// allocate a style when none exists.
		/// </summary>
		public string fontFamily
		{
			get
			{
				if(this.styleAttributes != null)
					return this.styleAttributes.fontFamily;
				else
					return "";
			}
			set
			{
				if(this.styleAttributes == null)
				{
					if(value.Length > 0)
					{
						this.styleAttributes			= new AM.CStyleAttributes();
						this.styleAttributes.fontFamily	= value;
					}
				}
				else
				{
					this.styleAttributes.fontFamily = value;
				}
			}
		}

		/// <summary>
		/// Nesting depth of a list item, stored in the system attribute "itemlist": 0 for a normal
		/// paragraph, 1 for an li directly in a list, 2 for an li in a nested list, and so on. A
		/// missing or unreadable value reads as 0, and assigning 0 or less removes the attribute.
		/// </summary>
		public int itemList
		{
			get
			{
				int iResult = 0;
				try
				{
					if(this.mAttributes != null)
					{
						string sItemList = "";
						sItemList = this.getNamedAttribute("itemlist");
						if(sItemList.Length > 0)
						{
							iResult = System.Convert.ToInt32(sItemList);
						}
					}
				}
				catch
				{
					iResult = 0;
				}
				return iResult;
			}
			set
			{
				try
				{
					if(value > 0)
					{
						if(this.mAttributes == null)
							this.mAttributes = new CAttributeList();
						this.mAttributes.setSystemAttribute("itemlist",value.ToString());
					}
					else
					{
						// L‰schen des Attributes.
						if(this.mAttributes != null)
						{
							CAttribute theAttribute		= null;
							theAttribute = this.mAttributes.getNamedAttribute("itemlist");
							if(theAttribute != null)
							{
								this.mAttributes.deleteAttribute(theAttribute);
							}
						}
					}
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Number of an item in a numbered list, stored in the system attribute "itemlistnum"; 0
		/// marks a bullet item, and saveToXML uses it to choose between ol and ul. Assigning 0 or
		/// less removes the attribute.
		/// </summary>
		public int itemListNum
		{
			get
			{
				int iResult = 0;
				try
				{
					if(this.mAttributes != null)
					{
						string sItemListNum = "";
						sItemListNum = this.getNamedAttribute("itemlistnum");
						if(sItemListNum.Length > 0)
						{
							iResult = System.Convert.ToInt32(sItemListNum);
						}
					}
				}
				catch
				{
					iResult = 0;
				}
				return iResult;
			}
			set
			{
				try
				{
					if(value > 0)
					{
						if(this.mAttributes == null)
							this.mAttributes = new CAttributeList();
						this.mAttributes.setSystemAttribute("itemlistnum",value.ToString());
					}
					else
					{
						// L‰schen des Attributes.
						if(this.mAttributes != null)
						{
							CAttribute theAttribute		= null;
							theAttribute = this.mAttributes.getNamedAttribute("itemlistnum");
							if(theAttribute != null)
							{
								this.mAttributes.deleteAttribute(theAttribute);
							}
						}
					}
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Relative font size, 1 meaning unscaled. The setter keeps bmathsize in step, true for any
		/// factor other than 1, because getResulting_StyleAttributes and Merge_StyleAttributes only
		/// pass a size on when that flag is set.
		/// </summary>
		public double fontFaktor
		{	
			get
			{
				if(this.styleAttributes != null)
					return this.styleAttributes.fontSizeFactor;
				else
					return 1;
			}
			set
			{
				if(this.styleAttributes == null)
				{
					if(value != 1)
					{
						this.styleAttributes			= new AM.CStyleAttributes();
						this.styleAttributes.fontSizeFactor	= value;
                        this.styleAttributes.bmathsize = true;
					}
				}
				else
				{
					this.styleAttributes.fontSizeFactor = value;
                    if (value != 1)
                        this.styleAttributes.bmathsize = true;
                    else
                        this.styleAttributes.bmathsize = false;
				}
			}	
		}
		/// <summary>
		/// Copies the given style into every node of the subtree and marks each one a style root,
		/// so renderSize keeps these values instead of replacing them with inherited ones. The walk
		/// stops at glyph nodes and does not enter entity children; each visited node's mType must
		/// be set.
		/// </summary>
		public void setMathStyleRekursiv(AM.CStyleAttributes styleAttributes)
		{
			if(this.mType.MathML_Type == enumType.m_glyph)
				return;
			if(this.styleAttributes == null)
				this.styleAttributes = new AM.CStyleAttributes();
			styleAttributes.copyTo(this.styleAttributes);
			this.styleAttributes.bStyleRoot = true;
			
			if(this.hasChildNodes() == true)
			{
				CNodeList nodes		= this.getChildNodes();
				CNode theChild		= nodes.getNextNode();
				while(theChild != null)
				{
                    if (theChild.mType.MathML_Type != MathEdit.Types.enumType.s4s_entity)
                    {
                        theChild.setMathStyleRekursiv(styleAttributes);
                    }
					theChild = nodes.getNextNode();
				}
			}
		}
		/// <summary>
		/// Sets colour and bmathcolor on every node of the subtree; the flag is what lets this
		/// colour win over the parent's when styles are merged. Unlike the other recursive setters,
		/// this one also descends into entity children.
		/// </summary>
		public void setMathColorRekursiv(System.Drawing.Color _color)
		{
			if(this.mType.MathML_Type == enumType.m_glyph)
				return;
			if(this.styleAttributes == null)
				this.styleAttributes = new AM.CStyleAttributes();
			this.styleAttributes.bStyleRoot = true;
			this.styleAttributes.color		= _color;
			this.styleAttributes.bmathcolor	= true;
			if(this.hasChildNodes() == true)
			{
				CNodeList nodes		= this.getChildNodes();
				CNode theChild		= nodes.getNextNode();
				while(theChild != null)
				{
					theChild.setMathColorRekursiv(_color);
					theChild = nodes.getNextNode();
				}
			}
		}
		public void setMathBackgroundColorRekursiv(System.Drawing.Color _color)
		{
			if(this.mType.MathML_Type == enumType.m_glyph)
				return;
			if(this.styleAttributes == null)
				this.styleAttributes = new AM.CStyleAttributes();
			this.styleAttributes.bStyleRoot	= true;
			this.styleAttributes.bkgcolor	= _color;
			this.styleAttributes.bmathbackground	= true;

			if(this.hasChildNodes() == true)
			{
				CNodeList nodes		= this.getChildNodes();
				CNode theChild		= nodes.getNextNode();
				while(theChild != null)
				{
					if(theChild.mType.MathML_Type!=enumType.s4s_entity)
						theChild.setMathBackgroundColorRekursiv(_color);
					theChild = nodes.getNextNode();
				}
			}
		}
		/// <summary>
		/// For mi nodes and their direct children, bold interacts with the mi italic default.
		/// Turning bold on always sets bBold and clears bNormal, and sets bItalic too unless the
		/// node was marked bNormal. Turning it off sets bNormal when no italic or variant flag is
		/// set, clears italic, bold and bNormal when only italic is set, and otherwise clears bold
		/// and bNormal and keeps the variant. Other nodes just get bBold.
		/// </summary>
		public void setMathBoldRekursiv(bool bBold)
		{
			if(this.mType.MathML_Type == enumType.m_sym
				|| (this.parentNode != null
					&& this.parentNode.mType.MathML_Type==enumType.m_sym))
			{
				if (this.styleAttributes == null)
				{
					if(bBold == true)
					{
						this.styleAttributes = new AM.CStyleAttributes();
						this.styleAttributes.bStyleRoot		= true;
						this.styleAttributes.bBold				= true;
						this.styleAttributes.bItalic			= true;
						this.styleAttributes.bNormal			= false;
					}
				}
				else
				{
					if(bBold == true)
					{
						if(this.styleAttributes.bNormal==true)
						{
							this.styleAttributes.bStyleRoot		= true;
							this.styleAttributes.bBold				= true;
							this.styleAttributes.bNormal			= false;
						}
						else
						{
							this.styleAttributes.bStyleRoot		= true;
							this.styleAttributes.bBold				= true;
							this.styleAttributes.bItalic			= true;
							this.styleAttributes.bNormal			= false;
						}
					}
					else
					{
						if(this.styleAttributes.bItalic==false
							&& this.styleAttributes.bDoublestruck==false
							&& this.styleAttributes.bFraktur==false
							&& this.styleAttributes.bMonospace==false
							&& this.styleAttributes.bSansserif==false
							&& this.styleAttributes.bScript==false)
						{
							this.styleAttributes.bStyleRoot		= true;
							this.styleAttributes.bBold				= false;
							this.styleAttributes.bNormal			= true;
						}
						else if(this.styleAttributes.bItalic==true
							&& this.styleAttributes.bDoublestruck==false
							&& this.styleAttributes.bFraktur==false
							&& this.styleAttributes.bMonospace==false
							&& this.styleAttributes.bSansserif==false
							&& this.styleAttributes.bScript==false)
						{
							this.styleAttributes.bStyleRoot		= true;
							this.styleAttributes.bItalic			= false;
							this.styleAttributes.bBold				= false;
							this.styleAttributes.bNormal			= false;
						}
						else
						{
							this.styleAttributes.bStyleRoot		= true;
							this.styleAttributes.bBold				= false;
							this.styleAttributes.bNormal			= false;
						}
					}
				}
			}
			else
			{
				if (this.styleAttributes == null)
				{
					this.styleAttributes = new AM.CStyleAttributes();
				}
				this.styleAttributes.bStyleRoot	= true;
				this.styleAttributes.bBold			= bBold;
			}
			if(this.hasChildNodes() == true)
			{
				CNodeList nodes		= this.getChildNodes();
				CNode theChild		= nodes.getNextNode();
				while(theChild != null)
				{
					if(theChild.mType.MathML_Type!=enumType.s4s_entity)
						theChild.setMathBoldRekursiv(bBold);
					theChild = nodes.getNextNode();
				}
			}
		}
		/// <summary>
		/// True for an mi node that has children or exactly one character of text;
		/// resulting_textStyle and setMathItalicRekursiv give such nodes italic by default. For
		/// example "x" qualifies and "sin" does not.
		/// </summary>
		public bool isSingleChar_MI_Node()
		{
			bool bResult = false;
			if(this.mType.MathML_Type==enumType.m_sym
				&& this.mType.MathML_Type==enumType.m_sym)
			{
				if(this.hasChildNodes() == true)
				{
					// Im Moment sind alle Nodes, die ´default enherit Style set to italic
					// true haben, Blatter
					bResult = true;
				}
				else
				{
					if (this.text.Length == 1)
					{
						bResult = true;
					}
				}
			}
			return bResult;
		}
		/// <summary>
		/// Because a single-character mi is italic by default, italic on means clearing both
		/// bItalic and bNormal so the default applies again, and italic off means setting bNormal,
		/// which renders it upright; with no style object and italic on nothing is allocated.
		/// Longer mi nodes and all other nodes store bItalic explicitly. The walk stops at glyphs
		/// and skips entity children.
		/// </summary>
		public void setMathItalicRekursiv(bool bItalic)
		{
			if(this.mType.MathML_Type == enumType.m_glyph)
				return;
			if(this.mType.MathML_Type == enumType.m_sym)
			{
				bool bSinglechar = false;
				if(this.mType.MathML_Type==enumType.m_sym)
				{
					if(this.hasChildNodes() == true)
					{
						bSinglechar = true;
					}
					else
					{
						if (this.text.Length == 1)
						{
							bSinglechar = true;
						}
					}
				}
				if (this.styleAttributes == null)
				{
					if(bSinglechar == true)
					{
						if(bItalic == false)
						{
							this.styleAttributes				= new AM.CStyleAttributes();
							this.styleAttributes.bStyleRoot		= true;
							this.styleAttributes.bItalic		= false;
							this.styleAttributes.bNormal		= true;
						}
					}
					else if(bItalic == true)
					{
						this.styleAttributes				= new AM.CStyleAttributes();
						this.styleAttributes.bStyleRoot		= true;
						this.styleAttributes.bItalic		= true;
						this.styleAttributes.bNormal		= false;
					}
				}
				else
				{
					if(bSinglechar == true)
					{
						if(bItalic == true)
						{
							this.styleAttributes.bStyleRoot		= true;
							this.styleAttributes.bItalic		= false;
							this.styleAttributes.bNormal		= false;
						}
						else
						{
							this.styleAttributes.bStyleRoot		= true;
							this.styleAttributes.bItalic		= false;
							this.styleAttributes.bNormal		= true;
						}
					}
					else
					{
						if(bItalic == true)
						{
							this.styleAttributes.bStyleRoot		= true;
							this.styleAttributes.bItalic		= true;
							this.styleAttributes.bNormal		= false;
						}
						else
						{
							this.styleAttributes.bStyleRoot		= true;
							this.styleAttributes.bItalic		= false;
							this.styleAttributes.bNormal		= false;
						}
					}
				}
			}
			else
			{
				if(this.styleAttributes == null)
				{
					if(bItalic == true)
					{
						this.styleAttributes				= new AM.CStyleAttributes();
						this.styleAttributes.bStyleRoot		= true;
						this.styleAttributes.bItalic		= bItalic;
					}
				}
				else
				{
					this.styleAttributes.bNormal = false;
					this.styleAttributes.bStyleRoot	= true;
					this.styleAttributes.bItalic			= bItalic;
				}
			}
			if(this.hasChildNodes() == true)
			{
				CNodeList nodes		= this.getChildNodes();
				CNode theChild		= nodes.getNextNode();
				while(theChild != null)
				{
					if(theChild.mType.MathML_Type!=enumType.s4s_entity)
						theChild.setMathItalicRekursiv(bItalic);
					theChild = nodes.getNextNode();
				}
			}
		}
		/// <summary>
		/// Setzt das Style des gesamten aktuellen Teilbaums auf default zur¸ck
		/// </summary>
		public void setMathDefaultStyleRekursiv()
		{
			// Dropping the style restores the defaults described at styleAttributes; an exception
			// from one child is swallowed so the remaining siblings are still reset.
			this.styleAttributes = null;
			try
			{
				if(this.hasChildNodes() == true)
				{
					CNodeList nodes		= this.getChildNodes();
					CNode theChild		= nodes.getNextNode();
					while(theChild != null)
					{
						try
						{
							if(theChild.mType.MathML_Type!=enumType.s4s_entity)
								theChild.setMathDefaultStyleRekursiv();
						}
						catch
						{
						}
						theChild = nodes.getNextNode();
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// A factor of 1 clears the size flag and the size text; any other factor is stored
		/// together with a percentage string that always uses a dot as decimal separator. For
		/// example 1.5 gives "150%", and 1.125 gives "112.5%" even where the current culture would
		/// write "112,5".
		/// </summary>
		public void setMathSizeRekursiv(double dFaktor)
		{
			if(this.mType.MathML_Type == enumType.m_glyph)
				return;
			if(this.styleAttributes == null)
				this.styleAttributes = new AM.CStyleAttributes();
			if (dFaktor == 1)
			{
				this.styleAttributes.bmathsize			= false;
                this.styleAttributes.fontsize = "";
				this.styleAttributes.fontSizeFactor		= 1;
				this.styleAttributes.bStyleRoot			= true;
			}
			else
			{
				this.styleAttributes.bmathsize = true;
				this.styleAttributes.fontSizeFactor = dFaktor;
				double dVal = dFaktor*100;
				string sVal = dVal.ToString();
				sVal = sVal.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
				sVal += "%";
				this.styleAttributes.fontsize = sVal;
				this.styleAttributes.bStyleRoot			= true;
			}

			if(this.hasChildNodes() == true)
			{
				CNodeList nodes		= this.getChildNodes();
				CNode theChild		= nodes.getNextNode();
				while(theChild != null)
				{
					if(theChild.mType.MathML_Type!=enumType.s4s_entity)
						theChild.setMathSizeRekursiv(dFaktor);
					theChild = nodes.getNextNode();
				}
			}
		}

		#endregion
		#region C A R E T
		/// <summary>
		/// The getter clamps to caretMax because the text may have become shorter since the caret
		/// was set; the setter clamps to 0..caretMax. For text "abc", assigning 7 stores 3 and
		/// assigning -1 stores 0.
		/// </summary>
		public int caret
		{
			get
			{
				int iReturn = 0;
				try
				{
					iReturn = System.Math.Min(this._caret, this.caretMax);
				}
				catch
				{
					iReturn = 0;
				}
				return iReturn;
			}
			set
			{
				int iCaretPos = 0;
				iCaretPos = value;
				if(iCaretPos > this.caretMax)
					iCaretPos = this.caretMax ;
				if(iCaretPos < 0)
					iCaretPos = 0;
				
				this._caret = iCaretPos;
			}
		}

		/// <summary>
		/// Copies this node's fields into the target: child pointers and the layout and type
		/// references are shared, while the attribute list and the style get fresh copies; the
		/// target's parent and sibling links are left alone. Because caretRight is assigned after
		/// text, its setter finally puts the target's caret at 0 or at the end of the copied text.
		/// </summary>
		public void copyNode(CNode node)
		{
			if(node != null)
			{
				node.firstChild				= firstChild ;
				node.lastChild				= lastChild	 ;
				node.nodeName 				= nodeName 	;
				node.namespaceURI			= namespaceURI;
				node.index 					= index 	;
				node.level 					= level 	;
				node.childCount 			= childCount ;
				node.bVisible				= bVisible;
				node.bVirtualChild			= bVirtualChild;
				node.bSkip					= bSkip;

				node.caret					= caret 	;
				node.text 					= text 		;
				node.caretPix				= caretPix 	;
				node.caretRight				= caretRight;
				node.renderState			= this.renderState;
				node.behavior				= this.behavior;
				node.moveY					= this.moveY		;
				node.mathML_DisplayStyle	= mathML_DisplayStyle;
				node.mathML_Font			= mathML_Font;
				node.m_Entity				= m_Entity;
				node.mathML_mathMode		= mathML_mathMode;
				node.mathML_ScriptLevel		= mathML_ScriptLevel;
				node.HTML_HeaderLevel		= HTML_HeaderLevel;
				node.text 					= text;
				node.layout					= layout;
				node.mType					= this.mType;

				if(mAttributes != null)
				{
					node.mAttributes = new CAttributeList();
					mAttributes.copyTo(node.mAttributes);
				}

				// textStyle is assigned before the style copy below, so when this node has a style
				// its full copy replaces whatever the setter created; when it has none, the setter
				// only clears bold, italic and underline on a style the target already owns.
				node.textStyle				= textStyle;
				if(this.styleAttributes != null)
				{
					node.styleAttributes = new AM.CStyleAttributes();
					this.styleAttributes.copyTo(node.styleAttributes);
				}

			}
		}
		/// <summary>
		/// Gives the target its own copy of this node's style; when this node has no style the
		/// target keeps its existing one.
		/// </summary>
		public void copyStyle(CNode node)
		{
			if(this.styleAttributes != null)
			{
				node.styleAttributes = new AM.CStyleAttributes();
				this.styleAttributes.copyTo(node.styleAttributes);
			}
		}

		/// <summary>
		/// Copies type, attributes, math and visibility flags and style to the target, but no tree
		/// links, text, caret or layout, so a new node can take over the properties of an existing
		/// one.
		/// </summary>
		public void copyNodeProperties(CNode node)
		{
			if(node != null)
			{
				node.mType					= this.mType;
				if(mAttributes != null)
				{
					node.mAttributes = new CAttributeList();
					mAttributes.copyTo(node.mAttributes);
				}
				node.mathML_DisplayStyle	= mathML_DisplayStyle;
				node.mathML_Font			= mathML_Font;
				node.m_Entity				= m_Entity;
				node.mathML_mathMode		= mathML_mathMode;
				node.mathML_ScriptLevel		= mathML_ScriptLevel;
				node.HTML_HeaderLevel		= HTML_HeaderLevel;
				node.nodeName 				= nodeName ;
				node.namespaceURI			= namespaceURI;
				node.bSkip					= bSkip;
				node.bVirtualChild			= bVirtualChild;
				node.bVisible				= bVisible;
				node.textStyle				= textStyle;

				if(this.styleAttributes != null)
				{
					node.styleAttributes = new AM.CStyleAttributes();
					this.styleAttributes.copyTo(node.styleAttributes);
				}
			}
		}
		
		// if true, caret is placed behind the last character in the node
		// if false, caret is placed in front of the first character in the node
		public bool caretRight
		{
			// Reading derives the value from the caret, true only at caretMax; writing moves the
			// caret to caretMax or to 0.
			get
			{
				if(this.caret == this.caretMax)
					m_CaretRight = true;
				else
					m_CaretRight = false;
				return m_CaretRight;
			}
			set
			{
				m_CaretRight = value;
				if(m_CaretRight)
					this.caret = this.caretMax;
				else
					this.caret = 0;
			}
		}
		/// <summary>
		/// Never less than 1, so even an empty or one-character node has the caret positions 0 and
		/// 1. Examples: text "abc" gives 3, "a" gives 1, "" gives 1.
		/// </summary>
		public int caretMax
		{
			get
			{
				if(this.text==null)
					return 1;
				int iNodeLength = this.text.Length;
				if(iNodeLength > 1)
					return iNodeLength;
				else
					return 1;
			}
		}
		/// <summary>
		/// A stored value of 0 means unknown and the position is estimated from the character
		/// caret. For ms literals the width of the opening quote drawn by the layout is added, so
		/// the pixel position lines up with the text that follows the quote.
		/// </summary>
		public int caretPix
		{
			get
			{
				int iReturn = 0;
				if(this._caretPix == 0)
					iReturn = this.estimateCaretPos();
				else
					iReturn = this._caretPix;
				try
				{
					if(this.mType != null && this.mType.MathML_Type == enumType.m_literal)
					{
						iReturn += ((CStringLiteral) this.layout).lquote_w;
					}
				}
				catch
				{
				}
				return iReturn;
			}
			set
			{
				this._caretPix = value;
			}
		}

		/// <summary>
		/// Spreads the layout width evenly over caretMax characters. With width 30 and text "abc",
		/// caret 1 lies at 10 pixels and caret 2 at 20; caret 0 is 0 and caret 3 the full width 30.
		/// Any exception, such as a missing layout, leaves 0.
		/// </summary>
		private int estimateCaretPos()
		{
			int iResult = 0;
			try
			{
				if(this.caret == 0)
				{
					iResult = 0;
				}
				else if(this.caret == this.caretMax)
				{
					iResult = this.layout.w();
				}
				else
				{
					double dCharSize = 0;
					double dW = 0;
					double dCH = 0;

					dW = (double) this.layout.w();
					dCH = (double) this.caretMax;
					if(dW > 0 && dCH > 0)
					{
						dCharSize = dW / dCH;
						iResult = System.Math.Min(System.Convert.ToInt32(System.Math.Round(this.caret * dCharSize)),this.layout.w());
					}
				}
			}
			catch
			{
			}
			return iResult;
		}
		#endregion

		#region Struktur
		/// <summary>
		/// Links the child only when its type category bit is in this node's allowedChildCategory
		/// mask; otherwise it returns false and changes nothing, which is how loading drops
		/// elements not allowed at that place. On success the child gets level + 1 and the index
		/// after the former last child (0 for the first), childCount grows, and setParentChild
		/// fixes the parent pointers inside the child's own subtree.
		/// </summary>
		public bool appendChild(CNode ChildNode)
		{
			// Wenn Knoten-Typ, in XSD-defnition, als Child der Knoten zugelassen ist
			// dann linken, sonst no.
			bool bLinked = false;
			if(this.mType != null && ChildNode.mType != null)
			{
				if((this.mType.allowedChildCategory & (int)ChildNode.mType.Category) != 0)
				{
					bLinked = true;
				}
			}
			
			if(bLinked == false)
			{
				return false;
			}
			
			CNode compareNode = this.lastChild;
			ChildNode.level = this.level+1;
			if(compareNode != null)
			{
				ChildNode.index = compareNode.index + 1;
				ChildNode.previousSibling	= compareNode;
				ChildNode.nextSibling		= null;
				ChildNode.parentNode		= this;
				this.lastChild				= ChildNode;
				compareNode.nextSibling		= ChildNode;
			}
			else
			{
				ChildNode.index = 0;
				ChildNode.previousSibling	= null;
				ChildNode.nextSibling		= null;
				ChildNode.parentNode		= this;
				this.firstChild				= ChildNode;
				this.lastChild				= ChildNode;
			}
			this.childCount++;
			ChildNode.setParentChild();
		
			return true;
		}
		/// <summary>
		/// Inserts node directly before this node under the same parent, subject to the parent's
		/// category mask; without a parent it returns false. The new node takes the previous
		/// sibling's index plus one, or 0 at the front, and this node and every later sibling move
		/// up by one; inserting before the child with index 2 gives the new node 2 and the old one
		/// 3.
		/// </summary>
		public bool insertBefore(CNode node)
		{
			// Wenn der Element-Typ, der eingef¸gt werden soll, in der
			// XSD-definition als zul‰ssig definiert ist, dann einf¸gen
			bool bLinked = false;
			if(this.parentNode != null && this.parentNode.mType != null && node.mType != null)
			{
				if((this.parentNode.mType.allowedChildCategory & (int)node.mType.Category) != 0)
				{
					bLinked = true;
				}
			}
			
			if(bLinked == false)
			{
				return false;
			}
			
			CNode nextSibling	= this.nextSibling;
			CNode prevSibling	= this.previousSibling;
			CNode parent		= this.parentNode;

			node.level = parent.level+1;

            if (prevSibling == null)
			{
				node.index			= 0;
				node.previousSibling	= null;
				node.nextSibling		= this;
				node.parentNode		= parent;
				parent.firstChild	= node;
				this.previousSibling = node;
				this.index++;
				while(nextSibling != null)
				{
					nextSibling.index++;
					nextSibling = nextSibling.nextSibling;
				}
			}
			else
			{
				node.index					= prevSibling.index + 1;
				node.previousSibling		= prevSibling;
				node.nextSibling		= this;
				node.parentNode			= parent;
				prevSibling.nextSibling		= node;
				this.previousSibling		= node;
				this.index++;
				while(nextSibling != null)
				{
					nextSibling.index++;
					nextSibling = nextSibling.nextSibling;
				}
			}
			// A node inserted after a class span takes over that class, so it is written inside
			// the same class span when saved.
			if(prevSibling != null && prevSibling.isSpanClass())
			{
				if(prevSibling.Span_Class.Length > 0)
				{
					node.Span_Class = prevSibling.Span_Class;
				}
			}
			node.setParentChild();
            parent.childCount++;
			return true;
		}
		
		/// <summary>
		/// Inserts node directly after this node under the same parent, with the same category
		/// check as insertBefore: the new node gets this.index + 1 and every later sibling moves up
		/// by one.
		/// </summary>
		public bool insertAfter(CNode node)
		{
			// Wenn der Element-Typ, der eingef¸gt werden soll, in der
			// XSD-definition als zul‰ssig definiert ist, dann einf¸gen
			bool bLinked = false;
			if(this.parentNode != null && this.parentNode.mType != null && node.mType != null)
			{
				if((this.parentNode.mType.allowedChildCategory & (int)node.mType.Category) != 0)
				{
					bLinked = true;
				}
			}
			
			if(bLinked == false)
			{
				return false;
			}
			
			// case 1: new node is to be appended after this node and this is the last node in its parent node.
			CNode nextSibling	= this.nextSibling;
			CNode parent		= this.parentNode;
			node.level = parent.level+1;

			if(nextSibling == null)			
			{
				node.index						= this.index + 1;
				node.previousSibling			= this;
				node.nextSibling				= null;
				node.parentNode				= parent;
				parent.lastChild				= node;
				this.nextSibling						= node;
			}
			else
			{
				node.index						= this.index + 1;
				node.previousSibling			= this;
				nextSibling.previousSibling		= node;
				node.nextSibling				= nextSibling;
				node.parentNode					= parent;

				// index of new node is set. set index of next and all following nodes.
				this.nextSibling				= node;
				while(nextSibling != null)
				{
					nextSibling.index++;
					nextSibling = nextSibling.nextSibling;
				}
			}
			// Same class takeover as in insertBefore, here from this node.
			if(this.isSpanClass())
			{
				if(this.Span_Class.Length > 0)
				{
					node.Span_Class = this.Span_Class;
				}
			}
			node.setParentChild();
            parent.childCount++;
			return true;
		}

		/// <summary>
		/// Replaces the old child by the new child. 
		/// Adapt firstchild and lastchild if the new child is inserted at first or last position.
		/// Takes over level and index of the old child.
		/// Set parent node of all new children ( the new child itself and all its children)
		/// </summary>
		/// <param name="oldChild"></param>
		/// <param name="newChild"></param>
		public void replaceChild(CNode oldChild, CNode newChild)
		{
			// Take care of left and right children
			newChild.previousSibling	= oldChild.previousSibling;
			newChild.nextSibling			= oldChild.nextSibling;
			newChild.downNode				= oldChild.downNode;
			newChild.upNode				= oldChild.upNode;

			if(oldChild.previousSibling != null)
				oldChild.previousSibling.nextSibling	= newChild;
			if(oldChild.nextSibling != null)
				oldChild.nextSibling.previousSibling	= newChild;
			if(oldChild.upNode != null)
				oldChild.upNode.downNode				= newChild;
			if(oldChild.downNode != null)
				oldChild.downNode.upNode				= newChild;

			if(this.firstChild == oldChild)
				this.firstChild			= newChild;
			if(this.lastChild== oldChild)
				this.lastChild				= newChild;

			// Take care of parent/child relation
			newChild.level					= oldChild.level;
			newChild.index					= oldChild.index;
			newChild.mathML_DisplayStyle	= this.mathML_DisplayStyle;
			newChild.mathML_Font			= this.mathML_Font;
			newChild.m_Entity				= this.m_Entity;
			newChild.mathML_mathMode		= this.mathML_mathMode;
			newChild.mathML_ScriptLevel		= this.mathML_ScriptLevel;
			newChild.HTML_HeaderLevel		= this.HTML_HeaderLevel;
			newChild.parentNode				= this;
			newChild.setParentChild();
		}
		/// <summary>
		/// Returns the attribute value, or "" when the list or the attribute is missing, so an
		/// empty value and a missing attribute look the same to callers.
		/// </summary>
		public string getNamedAttribute(string name)
		{
			string retval = "";
			if(this.mAttributes != null)
			{
				CAttribute theAttribute		= null;
				theAttribute = this.mAttributes.getNamedAttribute(name);
				if(theAttribute != null)
				{
					retval = theAttribute.val;
				}
			}
			return retval;
		}
		/// <summary>
		/// returns true, if Node has Children.
		/// </summary>
		/// <returns></returns>
		public bool hasChildNodes()
		{
			if(this.firstChild != null)
				return true;
		
			return false;
		}
		/// <summary>
		/// returns all Node's Children
		/// </summary>
		/// <returns></returns>
		public CNodeList getChildNodes()
		{
			CNodeList nodes			= new CNodeList();

			if(this.hasChildNodes())
			{
				CNode theChild		= this.firstChild;
				CNode compareChild	= null;
				if(theChild != null)
				{
					compareChild	= theChild.nextSibling;
					nodes.appendItem(theChild);
				}
				while(compareChild != null)
				{
					nodes.appendItem(compareChild);
					compareChild = compareChild.nextSibling;
				}
			}
			return nodes;
		}

		/// <summary>
		/// html nodes outside section headings return their own style object unchanged. Otherwise
		/// the result starts as a copy of the inherited style: a node style that is not a style
		/// root is ignored, while a root overrides only flagged properties (colour with bmathcolor,
		/// background with bmathbackground, size with bmathsize, bold and italic with bmathVariant,
		/// script style and level when set) and can only switch the normal and variant-font flags
		/// on. Without an inherited style a copy of the node's style is returned, and with neither,
		/// null.
		/// </summary>
		public AM.CStyleAttributes getResulting_StyleAttributes(AM.CStyleAttributes enherit_styleAttributes)
		{
			AM.CStyleAttributes resultingStyle	= null;
			AM.CStyleAttributes nodeStyle		= null;
			if((this.mType != null) && (this.mType.Namespace == enumNamespace.html) && !this.IsParentSectionHeading())
			{
				resultingStyle = this.styleAttributes;
			}
			else
			{
				if(enherit_styleAttributes != null)
				{
					resultingStyle = new AM.CStyleAttributes();
					enherit_styleAttributes.copyTo(resultingStyle);
				}
				nodeStyle = this.styleAttributes;
				
				// Wenn das Style des Nodes nicht null ist, und das Parent-Style null ist,
				// dann das Style des Nodes ¸bernehmen
				if(nodeStyle != null)
				{
					if(resultingStyle == null)
					{
						resultingStyle = new AM.CStyleAttributes();
						nodeStyle.copyTo(resultingStyle);
					}
					else if(nodeStyle.bStyleRoot)
					{
						if(nodeStyle.ScriptStyle != AM.enumScriptStyle.not_set)
						{
							resultingStyle.ScriptStyle = nodeStyle.ScriptStyle;
						}
						if(nodeStyle.ScriptLevel != AM.enumScriptLevel.not_set)
						{
							resultingStyle.ScriptLevel = nodeStyle.ScriptLevel;
						}
						if(nodeStyle.bmathcolor)
						{
							resultingStyle.color		= nodeStyle.color;
							resultingStyle.bmathcolor	= true;
						}
						if(nodeStyle.bmathbackground)
						{
							resultingStyle.bkgcolor			= nodeStyle.bkgcolor;
							resultingStyle.bmathbackground	= true;
						}
						if(nodeStyle.bmathsize)
						{
							resultingStyle.fontSizeFactor	= nodeStyle.fontSizeFactor;
							resultingStyle.fontsize			= nodeStyle.fontsize;
							resultingStyle.bmathsize		= true;
						}
						if(nodeStyle.bmathVariant)
						{
							resultingStyle.bBold			= nodeStyle.bBold;
							resultingStyle.bItalic			= nodeStyle.bItalic;
						}
						// The result never carries underline over from the inherited style.
						resultingStyle.bUnderline		= false;
						if(nodeStyle.bNormal)
						{
							resultingStyle.bNormal			= true;
						}
						if(nodeStyle.bScript)
						{
							resultingStyle.bScript			= true;
						}
						if(nodeStyle.bSansserif)
						{
							resultingStyle.bSansserif		= true;
						}
						if(nodeStyle.bFraktur)
						{
							resultingStyle.bFraktur			= true;
						}
						if(nodeStyle.bDoublestruck)
						{
							resultingStyle.bDoublestruck	= true;
						}
						if(nodeStyle.bMonospace)
						{
							resultingStyle.bMonospace		= true;
						}
					}
				}
			}
			return resultingStyle;
		}
		//---------------------------------------
		// start: LaTeX-Export: Exportrelevante Methoden
		// a) remove redundant displaystyle attributes
		// b) add displaystyle attributes if required
		//---------------------------------------
		public static bool Is_mtable_EqnArray(CNode node)
		{
			// True for an mtable whose chain of ancestors is math, td, tr, tbody and finally an
			// html table with an equation-array class; every step up is checked for null and type
			// before going further.
			bool bResult = false;
			try
			{
				if
					(
					node != null
					&& node.mType != null
					&& node.mType.MathML_Type == enumType.m_table

					&& node.parentNode != null
					&& node.parentNode.mType.MathML_Type == enumType.m_window // math root child ?

					&& node.parentNode.parentNode != null
					&& node.parentNode.parentNode.mType.MathML_Type == enumType.h_td // td child ?

					&& node.parentNode.parentNode.parentNode != null
					&& node.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_tr // tr child ?

					&& node.parentNode.parentNode.parentNode.parentNode != null
					&& node.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_tbody // tbody child ?

					&& node.parentNode.parentNode.parentNode.parentNode.parentNode != null
					&& node.parentNode.parentNode.parentNode.parentNode.parentNode.mType.MathML_Type == enumType.h_table // h_table child ?
					)
				{
					if(IsEquationArrayBlock(node.parentNode.parentNode.parentNode.parentNode.parentNode)) // parent table has s4s_eqnarray class
						bResult = true;
				}
			}
			catch
			{
			}
			return bResult;
		}
		/// <summary>
		/// Removes all redundant css:displaystyle attributes, from the children of node 'node',
		/// stop recursion if new css:displaystyle attribute is detected
		/// </summary>
		/// <param name="node"></param>
		private static void Remove_redundant_mstyle_displaystyle(CNode node, bool bDisplaystyle)
		{
			try
			{
				if(node.styleAttributes != null && node.styleAttributes.ScriptStyle != 0)
				{
					AM.CStyleAttributes sa_dummy = new AM.CStyleAttributes();
					if(bDisplaystyle)
					{
						sa_dummy.ScriptStyle = AM.enumScriptStyle.display;
					}
					else
					{
						sa_dummy.ScriptStyle = AM.enumScriptStyle.inline;
					}
					if(node.styleAttributes.isSame(sa_dummy))
					{
						node.styleAttributes = null;
						CNodeList node_childNodes = node.getChildNodes();
						for(int i=0;i<node_childNodes.Length;i++)
						{
							Remove_redundant_mstyle_displaystyle(node_childNodes.getNodebyIndex(i),bDisplaystyle);
						}
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Calculates if the current node is to be calculated or rendered in 
		/// displaystyle (block) or inline mode (inline) and if the scripting level
		/// is to be set to default(0) or incremented/decremented
		/// </summary>
		private void Math_calcDisplayStyle()
		{
			if(this.mType != null)
			{
				if(this.mType.Namespace == enumNamespace.mathML)
				{
					// first initialize enherit/default values
					bool bDisplayStyleSet = false;
					bool bScriptLevelSet = false;
					bool bScriptLevelIncrement = false;
					bool bScriptLevelDecrement = false;
					int uiScriptLevelDecrement = 0;
					int uiScriptLevelIncrement = 0;

					// The math root restarts the script level at 0. It becomes display style when
					// it is the only child of a td inside tr, tbody and an equation or
					// equation-array table; otherwise it keeps its current value.
					if(this.mType.MathML_Type == enumType.m_window)
					{
						this.mathML_ScriptLevel = 0;
						if
							(
							this.parentNode != null
							&& this.parentNode.mType != null
							&& this.parentNode.mType.MathML_Type == enumType.h_td
							&& this.nextSibling == null
							&& this.previousSibling == null
							)
						{
							// also check the enclosing html table
							try
							{
								CNode theCellNode = null;
								CNode theRowNode = null;
								CNode theBodyNode = null;
								CNode theTableNode = null;
								theCellNode = this.parentNode;
								if(theCellNode.parentNode != null && theCellNode.parentNode.mType.MathML_Type == enumType.h_tr)
								{
									theRowNode = theCellNode.parentNode;
									if(theRowNode.parentNode != null && theRowNode.parentNode.mType.MathML_Type == enumType.h_tbody)
									{
										theBodyNode = theRowNode.parentNode;
										if(theBodyNode.parentNode != null && theBodyNode.parentNode.mType.MathML_Type == enumType.h_table)
										{
											theTableNode = theBodyNode.parentNode;
											// check if the table-node is an equation block or an equation array
											if(IsEquationArrayBlock(theTableNode) || IsEquationBlock(theTableNode))
												this.mathML_DisplayStyle = true;
										}
									}
								}
							}
							catch
							{
							}
						}
					}
					else if(this.styleAttributes != null)
					{
						AM.enumScriptStyle nodeScriptStyle = this.styleAttributes.ScriptStyle;
						AM.enumScriptStyle prntNodeScriptStyle = AM.enumScriptStyle.not_set;
						if(this.parentNode != null && this.parentNode.styleAttributes != null)
						{
							prntNodeScriptStyle = this.parentNode.styleAttributes.ScriptStyle;
						}
						// An explicit script style counts only when it differs from the parent's;
						// an equal or unset value falls back to the parent's display style.
						if(nodeScriptStyle != AM.enumScriptStyle.not_set && nodeScriptStyle != prntNodeScriptStyle)
						{
							if(this.styleAttributes.ScriptStyle == AM.enumScriptStyle.display)
							{
								this.mathML_DisplayStyle = true;
								bDisplayStyleSet = true;
							}
							else if(this.styleAttributes.ScriptStyle == AM.enumScriptStyle.inline)
							{
								this.mathML_DisplayStyle = false;
								bDisplayStyleSet = true;
							}
						}
						else
						{
							this.mathML_DisplayStyle = this.parentNode.mathML_DisplayStyle;
						}

						AM.enumScriptLevel nodeScriptLevel = this.styleAttributes.ScriptLevel;
						AM.enumScriptLevel prntNodeScriptLevel = AM.enumScriptLevel.not_set;
						if(this.parentNode != null && this.parentNode.styleAttributes != null)
						{
							prntNodeScriptLevel = this.parentNode.styleAttributes.ScriptLevel;
						}
						// Same rule for the script level: set0 to set2 fix the level, increments
						// and decrements are applied after inheritance further down, and an equal
						// or unset value copies the parent's level.
						if(nodeScriptLevel != AM.enumScriptLevel.not_set && nodeScriptLevel != prntNodeScriptLevel)
						{
							if(this.styleAttributes.ScriptLevel == AM.enumScriptLevel.set0)
							{
								this.mathML_ScriptLevel = 0;
								bScriptLevelSet = true;
							}
							else if(this.styleAttributes.ScriptLevel == AM.enumScriptLevel.set1)
							{
								this.mathML_ScriptLevel = 1;
								bScriptLevelSet = true;
							}
							else if(this.styleAttributes.ScriptLevel == AM.enumScriptLevel.set2)
							{
								this.mathML_ScriptLevel = 2;
								bScriptLevelSet = true;
							}
							else if(this.styleAttributes.ScriptLevel == AM.enumScriptLevel.incrementBy1)
							{
								bScriptLevelIncrement = true;
								uiScriptLevelIncrement = 1;
							}
							else if(this.styleAttributes.ScriptLevel == AM.enumScriptLevel.incrementBy2)
							{
								bScriptLevelIncrement = true;
								uiScriptLevelIncrement = 2;
							}
							else if(this.styleAttributes.ScriptLevel == AM.enumScriptLevel.decrementBy1)
							{
								bScriptLevelDecrement = true;
								uiScriptLevelDecrement = 1;
							}
							else if(this.styleAttributes.ScriptLevel == AM.enumScriptLevel.decrementBy2)
							{
								bScriptLevelDecrement = true;
								uiScriptLevelDecrement = 2;
							}
						}
						else
						{
							this.mathML_ScriptLevel = this.parentNode.mathML_ScriptLevel;
						}
					} // stop else if(this.styleAttributes != null) where style attributes are evaluated
					// Every node below the math root takes any value not set explicitly from its
					// parent; the parent's type may then adjust it.
					if
						(
						(this.mType.MathML_Type != enumType.m_window)
						&& (this.parentNode != null) && (this.parentNode.mType != null)
						)
					{

						// then update with local values, possibly override correctly set local values due to specialities of mathml definition.
						if(!bDisplayStyleSet)
						{
							this.mathML_DisplayStyle = this.parentNode.mathML_DisplayStyle;
						}
						if(!bScriptLevelSet)
						{
							this.mathML_ScriptLevel = this.parentNode.mathML_ScriptLevel;
						}
						// Inside an equation-array table, or for a "multiline" table under
						// display-style math, the mtable is forced to display style. Otherwise an
						// explicit style is stored back into the displaystyle attribute, or that
						// attribute is read, false when missing or unreadable, so the table's own
						// attribute decides.
						if(this.mType.MathML_Type == enumType.m_table)
						{
							try
							{
								if(
									// Wenn eine Tabelle im Eqn-Array-Block steht, dann wird displaystyle auf block gesetzt.
									Is_mtable_EqnArray(this)
									|| (this.Class=="multiline" && parentNode != null && parentNode.mathML_DisplayStyle == true)
									)
								{
									this.mathML_DisplayStyle = true;
								}
								else if(bDisplayStyleSet)
								{
									this.mAttributes.setAttribute("displaystyle" , System.Xml.XmlConvert.ToString(this.mathML_DisplayStyle));
								}
								else
								{
									bool bval_displaystyle = false;
									try
									{
										CAttribute aMathStyleDiplayAttribute = null;
										aMathStyleDiplayAttribute = this.mAttributes.getNamedAttribute("displaystyle");
										if(aMathStyleDiplayAttribute != null)
										{
											bval_displaystyle = System.Xml.XmlConvert.ToBoolean(aMathStyleDiplayAttribute.val);
										}
									}
									catch
									{
									}
									this.mathML_DisplayStyle = bval_displaystyle;
									bDisplayStyleSet = true;
								}

								// Once the table's style is known, nested style attributes that
								// only repeat it are removed.
								if(this.styleAttributes != null && this.styleAttributes.ScriptStyle != 0)
								{
									Remove_redundant_mstyle_displaystyle(this,this.mathML_DisplayStyle);
								}
							}
							catch
							{
							}
						}
						// Every argument after the base of a script element (index above 0) goes
						// one script level deeper and is inline unless set explicitly; the base
						// itself is unaffected.
						if
							(
							this.parentNode.mType.MathML_Type == enumType.m_over
							|| this.parentNode.mType.MathML_Type == enumType.m_under
							|| this.parentNode.mType.MathML_Type == enumType.m_underover
							|| this.parentNode.mType.MathML_Type == enumType.m_sub
							|| this.parentNode.mType.MathML_Type == enumType.m_sup
							|| this.parentNode.mType.MathML_Type == enumType.m_multiscripts
							|| this.parentNode.mType.MathML_Type == enumType.m_subsup
							)
						{
							if(this.index > 0)
							{
								if(!bScriptLevelSet)
									this.mathML_ScriptLevel = this.parentNode.mathML_ScriptLevel+1;
								if(!bDisplayStyleSet)
									this.mathML_DisplayStyle = false;
							}
						}
						else if(this.parentNode.mType.MathML_Type == enumType.m_root)
						{
							if(this.index > 0 && !bScriptLevelSet)
							{
								this.mathML_ScriptLevel = this.parentNode.mathML_ScriptLevel+2;
							}
						}
						else if(this.parentNode.mType.MathML_Type == enumType.m_frac)
						{
							if(this.parentNode.mathML_DisplayStyle == true)
							{
								if(!bScriptLevelSet)
									this.mathML_ScriptLevel = this.parentNode.mathML_ScriptLevel;
							}
							else
							{
								if(!bScriptLevelSet)
									this.mathML_ScriptLevel = this.parentNode.mathML_ScriptLevel+1;
							}
							if(!bDisplayStyleSet)
							{
								this.mathML_DisplayStyle = false;
							}
						}
					}
					// Relative changes apply after inheritance: parent level 1 with incrementBy2
					// gives 3, clamped to 2, and decrementBy2 from 1 gives -1, raised to 0.
					if(bScriptLevelIncrement)
					{
						this.mathML_ScriptLevel += uiScriptLevelIncrement;
						this.mathML_ScriptLevel = System.Math.Min(this.mathML_ScriptLevel,2);
					}
					if(bScriptLevelDecrement)
					{
						this.mathML_ScriptLevel -= uiScriptLevelDecrement;
						this.mathML_ScriptLevel = System.Math.Max(this.mathML_ScriptLevel,0);
					}
				}
			}
			this.mathML_ScriptLevel = System.Math.Min(this.mathML_ScriptLevel,2);
			this.mathML_ScriptLevel = System.Math.Max(this.mathML_ScriptLevel,0);
		}
		//---------------------------------------
		// ende: LaTeX-Export: Exportrelevante Methoden
		//---------------------------------------
		/// <summary>
		/// renderSize gets the right sizes for each node.
		/// </summary>
		/// <param name="rect">visible Area</param>
		/// <param name="g">graphics</param>
		/// <param name="mode">draw entire doc or only visible Area?</param>
		public void renderSize(System.Drawing.Rectangle rect, CGraphics g,CSciWriter_DocumentProperties DocumentProperties, enumRenderMode mode, enumApplicationMode ApplicationMode, int width, string path, bool bStyle_on_MathRoot_level)
		{
			this.RowNode = null;
			if(this.parentNode != null)
			{
				// The level is recomputed from the parent on every pass, so a subtree moved
				// elsewhere has correct depths before the level-based decisions below.
				this.level = this.parentNode.level+1;
				if(ApplicationMode == enumApplicationMode.DesignMode)
				{ 
					if(this.level == 3)
					{
						this.RowNode = this.parentNode;
					}
					else if(this.level > 3)
					{
						this.RowNode = this.parentNode.RowNode;
					}
				}
			}
			// A layout that already has a position and is not newly added keeps it across the
			// rebuild, so blocks not placed again in this pass stay where they were; the position
			// is restored after the layout work below.
			int x = 0;
			int y = 0;
			bool bOldPosSet = false;
			if(
				this.layout != null
				&& this.renderState != enumRenderState.added
				)
			{
				bOldPosSet = true;
				x = this.layout.x();
				y = this.layout.y();
			}
			//---------------------------------------
			// Start: LaTeX-Export MathML: Calculation of Displaystyle
			//---------------------------------------
			try
			{
				if(this.mType != null)
				{
					if(this.mType.Namespace == enumNamespace.mathML)
					{
						this.Math_calcDisplayStyle();
					}
				}
			}
			catch
			{
			}
			//---------------------------------------
			// End: LaTeX-Export MathML: Calculation of Displaystyle
			//---------------------------------------
			bool bCreateLayout = true;
			// A node without a layout always gets one. An existing layout is rebuilt for every
			// node deeper than level 2, for a level-2 block only when the mode selects it, and for
			// nodes at level 0 and 1 only in complete mode.
			if(
				this.layout != null
				&& (this.level >= 2 || mode != enumRenderMode.complete)
				)
			{
				if(
					this.level == 2
					&& (
					(mode==enumRenderMode.standard)
					|| (mode==enumRenderMode.complete)
					|| (mode==enumRenderMode.page && this.m_VisibleOnScreen >= 1)
					|| (mode==enumRenderMode.page_scrolled && this.m_VisibleOnScreen == 1)
					)
					)
				{
					bCreateLayout = true;
				}
				else if(
					this.level == 2
					&& mode==enumRenderMode.topFrame
					&& (
					this.renderState == enumRenderState.changed
					|| this.renderState == enumRenderState.added
					)
					)
				{
					bCreateLayout = true;
				}
				else if(this.level > 2)
				{
					bCreateLayout = true;
				}
				else
				{
					bCreateLayout = false;
				}
			}

			if(bCreateLayout)
			{
				if(this.mType != null)
				{
					// Block elements (p, h1 to h6, table, pre, hr) and body, tbody, caption and
					// img get the overload with the available width; only the block elements also
					// get margins, and only when document properties and a graphics object are
					// given.
					if(this.mType.MathML_Type == enumType.h_p
						|| this.mType.MathML_Type ==enumType.h_h1
						|| this.mType.MathML_Type ==enumType.h_h2
						|| this.mType.MathML_Type ==enumType.h_h3
						|| this.mType.MathML_Type ==enumType.h_h4
						|| this.mType.MathML_Type ==enumType.h_h5
						|| this.mType.MathML_Type ==enumType.h_h6
						|| this.mType.MathML_Type ==enumType.h_table
						|| this.mType.MathML_Type ==enumType.h_pre
						|| this.mType.MathML_Type ==enumType.h_hr)
					{
						CLayoutFactory.LayoutFactory(this, g,width,path);
						//---------------------------------------
						// LaTeX-Export Ermittlung der Absatz-Abst‰nde w‰hrend der Renderer-Laufzeit
						//---------------------------------------
						if(DocumentProperties != null)
						{
							if(g != null)
							{
								Calc_Margins(this,g,DocumentProperties);
							}
						}
					}
					else if(this.mType.MathML_Type == enumType.h_body
						|| this.mType.MathML_Type == enumType.h_tbody
						|| this.mType.MathML_Type == enumType.h_caption
						|| this.mType.MathML_Type == enumType.h_img
						)
					{
						CLayoutFactory.LayoutFactory(this, g,width,path);
					}
					else
					{
						CLayoutFactory.LayoutFactory(this, g,path);
					}
				}
				else
				{
					CLayoutFactory.LayoutFactory(this, g,path);
				}
			}
			//---------------------------------------
			// ermittle HTML_HeaderLevel f¸r heading nodes ( html:h1, html:h2, usw )
			//---------------------------------------
			try
			{
				if(this.mType != null)
				{
					if(this.mType.Namespace == enumNamespace.html)
					{
						if(this.level > 2)
						{
							try
							{
								this.HTML_HeaderLevel = this.parentNode.HTML_HeaderLevel;
							}
							catch
							{
							}
						}
						else if(this.level == 2)
						{
							try
							{
								if(this.mType.MathML_Type == enumType.h_h1)
								{
									this.HTML_HeaderLevel = 1;
								}
								else if(this.mType.MathML_Type == enumType.h_h2)
								{
									this.HTML_HeaderLevel = 2;
								}
								else if(this.mType.MathML_Type == enumType.h_h3)
								{
									this.HTML_HeaderLevel = 3;
								}
								else if(this.mType.MathML_Type == enumType.h_h4)
								{
									this.HTML_HeaderLevel = 4;
								}
								else if(this.mType.MathML_Type == enumType.h_h5)
								{
									this.HTML_HeaderLevel = 5;
								}
								else if(this.mType.MathML_Type == enumType.h_h6)
								{
									this.HTML_HeaderLevel = 6;
								}
								// Titel einer Theorem-Umgebung
								else if(this.isTheorem && this.Theorem != null && this.Theorem.Class == "s4s-environment-title")
								{
									if(CTheorem.isFirstTheorem(this))
									{
										this.HTML_HeaderLevel = 10;
									}
									else
									{
										this.HTML_HeaderLevel = 11;
									}
								}
								else
								{
									this.HTML_HeaderLevel = 0;
								}
							}
							catch
							{
							}
						}
					}
				}
			}
			catch
			{
			}
			if(this.layout != null)
			{
				if(bOldPosSet == true)
				{
					this.layout.x(x);
					this.layout.y(y);
				}
			}

			// Children are visited unless this is a level-2 block that the mode skips; nodes at
			// any other level always visit their children.
			if(mode == enumRenderMode.complete
				|| mode == enumRenderMode.standard
				|| (mode == enumRenderMode.topFrame && this.level == 2 && (this.renderState == enumRenderState.changed || this.renderState == enumRenderState.added))
				|| (mode == enumRenderMode.page && this.level == 2 && this.m_VisibleOnScreen > 0)
				|| (mode == enumRenderMode.page_scrolled && this.level == 2 && this.m_VisibleOnScreen == 1)
				|| (this.level > 2 || this.level < 2)
				)
			{
				CNode theChild = null;
				CNodeList nodes = null;
				try
				{
					nodes = this.getChildNodes();
					theChild = nodes.getNextNode();
					// The root's mathsize is read anew on each pass and converted below as an
					// mstyle's is. A root keeps its style, so a removed mathsize goes back to 1.
					if(this.parentNode == null && (this.styleAttributes != null || this.getNamedAttribute("mathsize").Length > 0))
					{
						if(this.styleAttributes == null)
							this.styleAttributes = new AM.CStyleAttributes();
						this.styleAttributes.fontSizeFactor = 1;
						this.styleAttributes.fontsize = this.getNamedAttribute("mathsize");
					}
					// A fontsize string, for example "150%", is turned once into a factor relative
					// to the base font size and then cleared, so the next pass does not convert it
					// again. The math root is marked as CSS level, and a math style root elsewhere
					// has that mark cleared.
					if(this.styleAttributes != null)
					{
						if(this.styleAttributes.fontsize.Length > 0)
						{
							try
							{
								Font theBasicFont = g.getFont(this,this.styleAttributes);
								CSS.CFontSize currFontSize = new CSS.CFontSize(this.styleAttributes.fontsize,theBasicFont.SizeInPoints);
								this.styleAttributes.fontSizeFactor = currFontSize.m_RelativeSize;
								this.styleAttributes.fontsize = "";
							}
							catch
							{
							}
						}
						if (this.mType.Namespace == enumNamespace.mathML)
						{
							if(this.mType.MathML_Type == enumType.m_window)
							{
								this.styleAttributes.bCSS_Level = true;
							}
							else
							{
								if (styleAttributes.bStyleRoot)
									styleAttributes.bCSS_Level = false;
							}
						}
					}
				}
				catch
				{
				}
				while(nodes != null && theChild != null)
				{
					try
					{
						// Children only receive styles when this node has one. A math style root
						// whose own math style differs is merged field by field with this node's
						// style; entity children lose any style; every other child gets a fresh
						// copy of getResulting_StyleAttributes, without font family and underline
						// directly below the math root, and stops being a style root when this
						// node is at CSS level.
						if(this.styleAttributes != null)
						{
							if(theChild.styleAttributes != null
								&& theChild.styleAttributes.bStyleRoot
								&& theChild.isMathStyle()
								)
							{
								theChild.Merge_StyleAttributes(theChild.styleAttributes,this.styleAttributes);
							}
							else if(theChild.mType.MathML_Type == enumType.s4s_entity)
							{
								// no style support for s4s_entity
								theChild.styleAttributes = null;
							}
							else
							{
								try
								{
									AM.CStyleAttributes enherit_styleAttributes = theChild.getResulting_StyleAttributes(this.styleAttributes);
									if(enherit_styleAttributes != null)
									{
										if(this.mType.MathML_Type == enumType.m_window)
										{
											enherit_styleAttributes.fontFamily = "";
											enherit_styleAttributes.bUnderline = false;
										}
										theChild.styleAttributes = new AM.CStyleAttributes();
										enherit_styleAttributes.copyTo(theChild.styleAttributes);
										if(this.styleAttributes.bCSS_Level == true)
										{
											theChild.styleAttributes.bStyleRoot = false;
										}
									}
								}
								catch
								{
								}
							}
						}
					}
					catch
					{
					}

					// The child is measured before setChildSize, so the layout receives the
					// child's final size.
					theChild.renderSize(rect, g,DocumentProperties, mode, ApplicationMode, width,path,bStyle_on_MathRoot_level);
					if(this.layout != null)
					{
						this.layout.setChildSize(theChild);
					}
					theChild = nodes.getNextNode();
				}
			}

			// Nodes deeper than level 2 are always sized, a level-2 block when the mode selects
			// it, and nodes at level 0 and 1 only in complete mode.
			bool bGetSize = true;
			if(
				this.level >= 2
				|| mode != enumRenderMode.complete
				)
			{
				if(this.level == 2 && (mode==enumRenderMode.standard || mode==enumRenderMode.complete))
				{
					bGetSize = true;
				}
				else if(this.level == 2 && mode == enumRenderMode.topFrame
					&& (this.renderState == enumRenderState.changed || this.renderState == enumRenderState.added))
				{
					bGetSize = true;
				}
				else if(this.level == 2 && mode == enumRenderMode.page && this.m_VisibleOnScreen > 0)
				{
					bGetSize = true;
				}
				else if(this.level == 2 && mode == enumRenderMode.page_scrolled && this.m_VisibleOnScreen == 1)
				{
					bGetSize = true;
				}
				else if(this.level > 2)
				{
					bGetSize = true;
				}
				else
				{
					bGetSize = false;
				}
			}
			if(bGetSize)
			{
				try
				{
					// getSize sets this layout's size from the children measured above; an
					// exception leaves the previous size.
					this.layout.getSize(this);
				}
				catch
				{
				}
			}

			// rendered marks nodes sized in full this pass: level-2 blocks in standard or complete
			// mode or marked changed or added, all deeper nodes, and levels 0 and 1 only in
			// complete mode; everything else gets rendered2, which renderPos treats as already
			// placed in topFrame mode.
			bool bRenderComplete = true;
			if(
				this.level >= 2
				|| mode != enumRenderMode.complete
				)
			{
				if(this.level == 2 && (mode==enumRenderMode.standard || mode==enumRenderMode.complete))
				{
					bRenderComplete = true;
				}
				else if(this.level == 2
					&& (this.renderState == enumRenderState.changed || this.renderState == enumRenderState.added))
				{
					bRenderComplete = true;
				}
				else if(this.level > 2)
				{
					bRenderComplete = true;
				}
				else
				{
					bRenderComplete = false;
				}
			}
			if(bRenderComplete)
				this.renderState = enumRenderState.rendered;
			else
				this.renderState = enumRenderState.rendered2;
		}

		/// <summary>
		/// Places the subtree after renderSize: the layout sets its own position, then for each
		/// child getChildPos gives that child its position before the child recurses, so each node
		/// is placed relative to a parent already placed. Level-2 blocks that the mode does not
		/// select return at once and keep their state.
		/// </summary>
		public void renderPos(enumRenderMode mode)
		{
			try
			{
				if(this.layout == null)
				{
					return;
				}
				if(
					this.level == 2
					&& mode == enumRenderMode.topFrame
					&& this.renderState == enumRenderState.rendered2
					)
				{
					return;
				}
				else if(
					this.level == 2
					&& mode == enumRenderMode.page
					&& this.m_VisibleOnScreen == 0
					)
				{
					return;
				}
				else if(
					this.level == 2
					&& mode == enumRenderMode.page_scrolled
					&& this.m_VisibleOnScreen != 1
					)
				{
					return;
				}
				// Inside math only the math element itself keeps a link; the link is removed from
				// the style of every other math node before it is placed.
				if(this.isLink() == true && this.mType.Namespace == enumNamespace.mathML)
				{
					if(this.mType.MathML_Type != enumType.m_window)
					{
						this.styleAttributes.link = null;
					}
				}
				this.layout.setPos(this);
				CNodeList nodes = this.getChildNodes();
				CNode theChild = nodes.getNextNode();
				while(theChild != null)
				{
					try
					{
						this.layout.getChildPos(theChild);
					}
					catch
					{
					}
					theChild.renderPos(mode);
					theChild = nodes.getNextNode();
				}
			}
			catch
			{
			}
			// Reached after normal placing and after an exception inside the try, but not after
			// the early returns: the block's pending shift is cleared, a block seen as visible (1)
			// is marked as placed (2), and the node becomes rendered2.
			if(this.level == 2)
				this.moveY	= 0;
			if(this.level == 2 && this.m_VisibleOnScreen == 1)
			{
				this.m_VisibleOnScreen = 2;
			}
			this.renderState	= enumRenderState.rendered2;
		}
		/// <summary>
		/// Writes into this node's style group by group and does nothing when it has none: colour,
		/// background, size and the variant flags (bold, italic, underline, normal, monospace,
		/// script, sans-serif, fraktur, double-struck) come from the first style with its flag kept
		/// when that group's flag is set there, otherwise from the second style with the flag
		/// cleared. renderSize passes the child's own style first and the parent's second, so
		/// explicit child values win.
		/// </summary>
		public void Merge_StyleAttributes(AM.CStyleAttributes firstPriority_styleAttributes, AM.CStyleAttributes secondPriority_styleAttributes)
		{
			try
			{
				if(styleAttributes != null)
				{
					// the node's own style attributes are always set. this function merges them with own or parent node attributes
					if(firstPriority_styleAttributes.bmathcolor)
					{
						styleAttributes.color = firstPriority_styleAttributes.color;
						styleAttributes.bmathcolor = true;
					}
					else
					{
						styleAttributes.color = secondPriority_styleAttributes.color;
						styleAttributes.bmathcolor = false;
					}
					if(firstPriority_styleAttributes.bmathbackground)
					{
						styleAttributes.bkgcolor = firstPriority_styleAttributes.bkgcolor;
						styleAttributes.bmathbackground = true;
					}
					else
					{
						styleAttributes.bkgcolor = secondPriority_styleAttributes.bkgcolor;
						styleAttributes.bmathbackground = false;
					}
					if(firstPriority_styleAttributes.bmathsize)
					{
						styleAttributes.fontSizeFactor = firstPriority_styleAttributes.fontSizeFactor;
						styleAttributes.fontsize = firstPriority_styleAttributes.fontsize;
						styleAttributes.bmathsize = true;
					}
					else
					{
						styleAttributes.fontSizeFactor = secondPriority_styleAttributes.fontSizeFactor;
						styleAttributes.fontsize = secondPriority_styleAttributes.fontsize;
						styleAttributes.bmathsize = false;
					}
					if(firstPriority_styleAttributes.bmathVariant)
					{
						styleAttributes.bBold			= firstPriority_styleAttributes.bBold;
						styleAttributes.bItalic			= firstPriority_styleAttributes.bItalic;
						styleAttributes.bUnderline		= firstPriority_styleAttributes.bUnderline;
						styleAttributes.bNormal			= firstPriority_styleAttributes.bNormal;
						styleAttributes.bMonospace		= firstPriority_styleAttributes.bMonospace;
						styleAttributes.bScript			= firstPriority_styleAttributes.bScript;
						styleAttributes.bSansserif		= firstPriority_styleAttributes.bSansserif;
						styleAttributes.bFraktur		= firstPriority_styleAttributes.bFraktur;
						styleAttributes.bDoublestruck	= firstPriority_styleAttributes.bDoublestruck;
					}
					else
					{
						styleAttributes.bBold			= secondPriority_styleAttributes.bBold;
						styleAttributes.bItalic			= secondPriority_styleAttributes.bItalic;
						styleAttributes.bUnderline		= secondPriority_styleAttributes.bUnderline;
						styleAttributes.bNormal			= secondPriority_styleAttributes.bNormal;
						styleAttributes.bMonospace		= secondPriority_styleAttributes.bMonospace;
						styleAttributes.bScript			= secondPriority_styleAttributes.bScript;
						styleAttributes.bSansserif		= secondPriority_styleAttributes.bSansserif;
						styleAttributes.bFraktur		= secondPriority_styleAttributes.bFraktur;
						styleAttributes.bDoublestruck	= secondPriority_styleAttributes.bDoublestruck;
					}
					// The math element drops font family and underline, as inherited styles
					// directly below it do in renderSize.
					if(this.mType.MathML_Type == enumType.m_window)
					{
						styleAttributes.fontFamily = "";
						styleAttributes.bUnderline = false;
					}
				}
			}
			catch
			{
			}
		}
		// Start: LaTeX_Support
		// Calculate Paragraph Space Up/Bottom
		private void Calc_Margins(CNode node, CGraphics g, CSciWriter_DocumentProperties DocumentProperties)
		{
			int iMargin_Top = 0;
			int iMargin_Bottom = 0;
			float fTextIndent = 0;
			iMargin_Top = _Margin_Top(node, g, DocumentProperties);
			if(node.previousSibling != null)
			{
				iMargin_Bottom = _Margin_Bottom(node.previousSibling, g, DocumentProperties);
				iMargin_Top = System.Math.Max(iMargin_Top,iMargin_Bottom);
			}
			fTextIndent = DocumentProperties.General_Text.Text_Indent;
			try
			{
				switch (node.mType.MathML_Type)
				{
					case enumType.h_h1:
					case enumType.h_h2:
					case enumType.h_h3:
					case enumType.h_h4:
					case enumType.h_h5:
					case enumType.h_h6:
						((CHTMLParagraph) node.layout).m_Margin_Top = iMargin_Top;
						break;
					case enumType.h_p:
						((CHTMLParagraph) node.layout).m_Margin_Top = iMargin_Top;
						((CHTMLParagraph) node.layout).m_TextIndent = fTextIndent;
						((CHTMLParagraph) node.layout).m_FirstIndent = DocumentProperties.General_Text.First_Indent;
						((CHTMLParagraph) node.layout).m_TheoremTag_Color = DocumentProperties.SciWriter_Options.TheoremTag_Color;
						if(node.isTheorem && CTheorem.isLastTheorem(node) && node.Theorem.Type.ToUpper() == "PROOF")
						{
							((CHTMLParagraph) node.layout).m_Margin_Bottom = 10;
						}
						break;
					case enumType.h_table:
						((CHTMLTableContainer) node.layout).m_Margin_Top = iMargin_Top;
						break;
					case enumType.h_pre:
						((CHTMLPre) node.layout).m_Margin_Top = iMargin_Top;
						break;
					case enumType.h_hr:
						((CHTMLHoricontalRule) node.layout).m_Margin_Top = iMargin_Top;
						break;
					case enumType.h_caption:
						break;
					case enumType.h_tbody:
						break;
						// no Margins for the following items
					case enumType.h_thead:
					case enumType.h_tfoot:
					case enumType.h_tr:
					case enumType.h_td:
						break;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Scales the configured top margin by 1.05 times the measured base size of "M" in the
		/// node's font, so margins follow the font size: a factor 0.5 with a measured 16 gives 0.5
		/// × 16.8 = 8.4, rounded to 8. Theorem titles get no paragraph margin, list items use the
		/// li value, a pre of class "s4s-latex" uses 20 plus the height of a fixed 12-point font,
		/// and the first paragraph of a theorem adds the theorem margin.
		/// </summary>
		private int _Margin_Top(CNode node, CGraphics g, CSciWriter_DocumentProperties DocumentProperties)
		{
			double dFontSizeAspectRatio = 1;
			dFontSizeAspectRatio = 1.05 * g.MeasureStringBase(node,null,"M");
			double dMargin = 0;
			int iMargin = 0;
			switch (node.mType.MathML_Type)
			{
				case enumType.h_p:
					if(node.isTheorem && node.Theorem != null && node.Theorem.Class == "s4s-environment-title")
					{
						try
						{
							dMargin = 0;
						}
						catch
						{
						}
					}
					else if(node.itemList > 0)
					{
						dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.li_Margin_Top);
					}
					else
					{
						dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.p_Margin_Top);
					}
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h1:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h1_Margin_Top);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h2:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h2_Margin_Top);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h3:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h3_Margin_Top);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h4:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h4_Margin_Top);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h5:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h5_Margin_Top);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h6:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h6_Margin_Top);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_table:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.table_Margin_Top);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_pre:
					if (node.Class == "s4s-latex")	// hardcoded
					{
						dMargin = 20 + g.MeasureStringHeight(new Font("Arial",12));
					}
					else
					{
						dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.pre_Margin_Top);
						dMargin = dMargin * dFontSizeAspectRatio;
					}
					break;
				case enumType.h_hr:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.hr_Margin_Top);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_caption:
					break;
				case enumType.h_tbody:
					break;
				case enumType.h_thead:
					break;
				case enumType.h_tfoot:
					break;
				case enumType.h_tr:
					break;
				case enumType.h_td:
					break;
			}
			if(node.isTheorem && CTheorem.isFirstTheorem(node) == true)
			{
				dMargin += dFontSizeAspectRatio * System.Convert.ToDouble(DocumentProperties.ParagraphMargins.theorem_Margin_Top);
			}
			iMargin = (int) (System.Math.Round(dMargin));
			return iMargin;
		}

		/// <summary>
		/// Mirror of _Margin_Top for the space under a block: the same scaling and rounding, the li
		/// value for list items, a flat 20 for "s4s-latex" pre, the h1 bottom margin for a theorem
		/// title only in the first theorem, and the theorem bottom margin added for the last
		/// paragraph of a theorem.
		/// </summary>
		private int _Margin_Bottom(CNode node, CGraphics g, CSciWriter_DocumentProperties DocumentProperties)
		{
			double dMargin = 0;
			int iMargin = 0;
			double dFontSizeAspectRatio = 1;
			dFontSizeAspectRatio = 1.05 * g.MeasureStringBase(node,null,"M");
			switch (node.mType.MathML_Type)
			{
				case enumType.h_p:
					if(node.isTheorem && node.Theorem != null && node.Theorem.Class == "s4s-environment-title")
					{
						try
						{
							if(CTheorem.isFirstTheorem(node))
								dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h1_Margin_Bottom);
							else
								dMargin = 0;
						}
						catch
						{
						}
					}
					else if(node.itemList > 0)
					{
						dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.li_Margin_Bottom);
					}
					else
					{
						dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.p_Margin_Bottom);
					}
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h1:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h1_Margin_Bottom);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h2:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h2_Margin_Bottom);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h3:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h3_Margin_Bottom);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h4:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h4_Margin_Bottom);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h5:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h5_Margin_Bottom);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_h6:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.h6_Margin_Bottom);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_table:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.table_Margin_Bottom);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_pre:
					if (node.Class == "s4s-latex")	// hardcoded
					{
						dMargin = 20;
					}
					else
					{
						dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.pre_Margin_Bottom);
						dMargin = dMargin * dFontSizeAspectRatio;
					}
					break;
				case enumType.h_hr:
					dMargin = System.Convert.ToDouble(DocumentProperties.ParagraphMargins.hr_Margin_Bottom);
					dMargin = dMargin * dFontSizeAspectRatio;
					break;
				case enumType.h_caption:
					break;
				case enumType.h_tbody:
					break;
				case enumType.h_thead:
					break;
				case enumType.h_tfoot:
					break;
				case enumType.h_tr:
					break;
				case enumType.h_td:
					break;
			}
			if(node.isTheorem && CTheorem.isLastTheorem(node) == true)
			{
				dMargin += dFontSizeAspectRatio * System.Convert.ToDouble(DocumentProperties.ParagraphMargins.theorem_Margin_Bottom);
			}
			iMargin = (int) (System.Math.Round(dMargin));
			return iMargin;
		}
		// End: LaTeX_Support
		public void Resolve_divY2(int nDIV)
		{
			if(this.level >= 2)
			{
				if(this.level>2)
				{
					try
					{
						this.layout.y(this.layout.y() + nDIV);
					}
					catch
					{
					}
				}
	
				CNodeList nodes		= this.getChildNodes();
				CNode theChild		= nodes.getNextNode();
				while(theChild != null)
				{
					theChild.Resolve_divY2(nDIV);
					theChild = nodes.getNextNode();
				}
				this.moveY		= 0;
			}
		}
		/// <summary>
		/// Calculates the item list numbering of an itemized list
		/// </summary>
		public void calcItemListNumbering()
		{
			if(this.itemList > 0 && this.itemListNum > 0)
			{
				int iItemListIndex = 0;
				try
				{
					CNode prevSiblingNode = this;
					while(prevSiblingNode.previousSibling != null && prevSiblingNode.previousSibling.mType != null && prevSiblingNode.previousSibling.itemList > this.itemList)
					{
						prevSiblingNode = prevSiblingNode.previousSibling;
					}
					if(prevSiblingNode.previousSibling != null && prevSiblingNode.previousSibling.mType != null && prevSiblingNode.previousSibling.itemList == this.itemList)
					{
						iItemListIndex  = prevSiblingNode.previousSibling.itemListNum;
					}
				}
				catch
				{
				}

				iItemListIndex += 1;
				if(iItemListIndex != this.itemListNum && this.renderState != enumRenderState.added)
				{
					this.renderState = enumRenderState.changed;
				}
				this.itemListNum = iItemListIndex;
			}

			CNodeList children = this.getChildNodes();
			CNode Child = children.getNextNode();
			while(Child != null)
			{
				// Recursion enters only children at level 2 or less and list items, not the
				// content of other blocks.
				if(Child.level <= 2 || Child.itemList > 0)
				{
					Child.calcItemListNumbering();
				}
				Child = children.getNextNode();
			}
		}
		#endregion

		#region rendern,drucken
		/// <summary>
		/// The method visits each node and prints it to the graphics object.
		/// </summary>
		/// <param name="mode">print entire or only visible area</param>
		/// <param name="rect">visible area, if print only visible area</param>
		/// <param name="printMode">print / rendering / translate to </param>
		public void print(enumRenderMode mode, System.Drawing.Rectangle rect, enumApplicationMode applicationMode, enum_printMode printMode, System.Drawing.Color CurrentColor , System.Drawing.Color HeadingColor, System.Drawing.Color MathColor, System.Drawing.Color TheoremTagColor , bool bShow_LinkAnchors, bool bShowImages)
		{
			try
			{ 
				// first check, if current node has a layout object, else quit
				if(this.layout == null)
				{
					return;
				}

				if(applicationMode == enumApplicationMode.MathML)
				{
					// render object, afterwards check for children nodes that differ from their parent's style.
					this.layout.print(this, printMode , MathColor);
					CNodeList nodes = this.getChildNodes();
					CNode Child = nodes.getNextNode();
					bool bChildIsBackColor = false;
					while(Child != null)
					{
						// Only math, mtd and mrow containers look for a child with a coloured
						// background; when one is found, the container's compound background is
						// painted after all children are drawn, in the background passes only.
						if(bChildIsBackColor == false && (this.mType.MathML_Type == enumType.m_window || this.mType.MathML_Type == enumType.m_td ||this.mType.MathML_Type == enumType.m_row))
							bChildIsBackColor = Child.isBackColor();
						if(Child.bVisible && Child.mType.MathML_Type!=enumType.m_phantom)
							Child.print(mode, rect,applicationMode, printMode , CurrentColor, Color.Black , MathColor, Color.Black, bShow_LinkAnchors, bShowImages);
						Child = nodes.getNextNode();
					}
					
					// paint over children again, if at least one child is back-coloured
					if(printMode == enum_printMode.background || printMode == enum_printMode.background_printer)
					{
						if(bChildIsBackColor == true && ( this.mType.MathML_Type == enumType.m_window || this.mType.MathML_Type == enumType.m_td ||this.mType.MathML_Type == enumType.m_row))
						{
							((BCLayout)this.layout).m_Graphics.DrawCompoundBackground(this);
						}
					}
				}
				else
				{
					bool bOn_Sight = false;
					int iVisibleOnScreenOld = this.m_VisibleOnScreen;

					// In these modes every block starts at 0, so one that does not overlap rect
					// ends this print as not visible; in standard mode the previous state stays
					// when the block is out of view.
					switch(mode)
					{
						case enumRenderMode.topFrame:
						case enumRenderMode.page_scrolled:
						case enumRenderMode.page:
						case enumRenderMode.complete:
							this.m_VisibleOnScreen = 0;
							break;
					}
					// Nodes at levels other than 2 count as visible; a level-2 block is visible
					// when its top or bottom edge lies within rect, when rect lies inside it, or
					// when any of its corners lies in rect.
					if(level < 2 || level > 2 || 
						(this.layout.y() >= rect.Y && this.layout.y() <= (rect.Y+rect.Height))
						||((this.layout.y()+this.layout.h()) >= rect.Y && (this.layout.y()+this.layout.h()) <= (rect.Y+rect.Height))
						||((this.layout.y()) >= rect.Y && (this.layout.y()) <= (rect.Y+rect.Height))
						||(rect.Y >= (this.layout.y()) && (rect.Y+rect.Height) <= (this.layout.y()+this.layout.h()))
						||(rect.Contains(new Point(this.layout.x()			,this.layout.y())))
						||(rect.Contains(new Point(this.layout.x()			,this.layout.y()+this.layout.h())))
						||(rect.Contains(new Point(this.layout.x()+this.layout.w()	,this.layout.y())))
						||(rect.Contains(new Point(this.layout.x()+this.layout.w()	,this.layout.y()+this.layout.h())))
						)
					{
						bOn_Sight =  true;
					}
					if(bOn_Sight && this.level == 2 && this.moveY != 0)
					{
						this.Resolve_divY2(this.moveY);
					}
					if(bOn_Sight == true)
					{

						// A block already placed while visible (2) keeps that state; otherwise it
						// becomes 1, which renderSize and renderPos in page_scrolled mode use to
						// handle only blocks not yet placed while visible.
						if(iVisibleOnScreenOld == 2)
						{
							this.m_VisibleOnScreen = 2;
						}
						else
						{
							this.m_VisibleOnScreen = 1;
						}

						// Images are always drawn in the background passes; in the other passes a
						// light grey box stands in for the image when bShowImages is false.
						if(this.mType.MathML_Type == enumType.h_img)
						{
							if((printMode == enum_printMode.background)||(printMode == enum_printMode.background_printer))
							{
								this.layout.print(this, printMode , CurrentColor);
							}
							else
							{
								if(bShowImages == true)
								{
									this.layout.print(this, printMode , CurrentColor);
								}
								else
								{
									// draw placeholder
									try
									{
										((BCLayout)this.layout).m_Graphics.DrawBackground(this,Color.LightGray);
									}
									catch
									{
									}
								}
							}

						}
						else
						{
							// Heading levels 1 to 6 and 10, the first theorem title, use the
							// heading colour; spans whose class starts with "s4s-environment" use
							// the theorem tag colour; a math element below the root uses the math
							// colour.
							if((this.HTML_HeaderLevel > 0 && this.HTML_HeaderLevel <= 6) || (this.HTML_HeaderLevel == 10)) // 10 - the first theorem note/title
							{
								CurrentColor = HeadingColor;
							}
							else if(this.isSpanClass() && this.Span_Class.Length > 15 && (this.Span_Class.Substring(0,15) == "s4s-environment"))
							{
								CurrentColor = TheoremTagColor;
							}
							else if(this.mType.MathML_Type == enumType.m_window && this.parentNode != null)
							{
								CurrentColor = MathColor;
							}
							this.layout.print(this, printMode , CurrentColor);
						}

						try
						{
							if((printMode == enum_printMode.background)||(printMode == enum_printMode.background_printer))
							{
								if(bShow_LinkAnchors == true)
								{
									if(this.isLink_Anchor() == true)
									{
										((BCLayout)this.layout).m_Graphics.DrawRectangle(this,Color.Black);
										((BCLayout)this.layout).m_Graphics.DrawBackground(this,Color.LightGray);
									}
								}
							}
						}
						catch
						{
						}

						CNodeList nodes = null;
						nodes = this.getChildNodes();
						if(nodes != null)
						{
							CNode Child = null;
							// For math containers the background check consumes the child
							// enumerator, so reset is called before the same list is walked again
							// to draw the children.
							if((printMode == enum_printMode.background)||(printMode == enum_printMode.background_printer))
							{
								try
								{
									if(this.mType.MathML_Type == enumType.m_window || this.mType.MathML_Type == enumType.m_td ||this.mType.MathML_Type == enumType.m_row)
									{
										try
										{
											// check for backgroundcolour and draw it
											Child = nodes.getNextNode();
											bool bChildIsBackColor = false;
											while((bChildIsBackColor == false) && (Child != null))
											{
												bChildIsBackColor = Child.isBackColor();
												Child = nodes.getNextNode();
											}
											if(bChildIsBackColor == true)
											{
												((BCLayout)this.layout).m_Graphics.DrawCompoundBackground(this);
											}
										}
										catch
										{
										}
										// reset children enumerator !
										nodes.reset();
									}
								}
								catch
								{
								}
							}
							// print children
							Child = nodes.getNextNode();
							while(Child != null)
							{
								if(Child.bVisible && Child.mType.MathML_Type!=enumType.m_phantom)
									Child.print(mode, rect,applicationMode, printMode, CurrentColor, HeadingColor, MathColor, TheoremTagColor, bShow_LinkAnchors, bShowImages);
								Child = nodes.getNextNode();
							}
						}
					}
				}
			}
			catch
			{
			}
		}
		#endregion

		#region loading
		//-----------------------------------------------------------------
		// load from file/program
		//-----------------------------------------------------------------
		/// <summary>
		/// method for parsing a XmlNode into this document structure including attributes
		/// </summary>
		/// <param name="XMLNode"></param>
		/// <returns></returns>
		public CNode loadFromXMLNode(System.Xml.XmlNode XMLNode, CMathTypeCollection mTypes,CIDList IDList, CMathMLEntityManager mEntities, bool bAll, AM.CStyleAttributes styleAttributes)
		{
			// Loads without allowing a leading blank in paragraph-like nodes that have no children
			// yet.
			return loadFromXMLNode(XMLNode, mTypes, IDList, mEntities, bAll, styleAttributes, false);
		}
		/// <summary>
		/// Passes one local string for both the stylesheet link and the style text, so both are
		/// collected into a value that is discarded when the call returns.
		/// </summary>
		public CNode loadFromXMLNode(System.Xml.XmlNode XMLNode, CMathTypeCollection mTypes,CIDList IDList, CMathMLEntityManager mEntities, bool bAll, AM.CStyleAttributes styleAttributes, bool bAllowPrecedingWhiteSpace)
		{
			string sCSS = "";
			return loadFromXMLNode(XMLNode, mTypes, IDList, mEntities, bAll, styleAttributes, false , ref sCSS, ref sCSS, 0, false, false, false, bAllowPrecedingWhiteSpace);
		}
		/// <summary>
		/// Same as the full overload with leading blanks allowed only in paragraph-like nodes that
		/// already have children.
		/// </summary>
		public CNode loadFromXMLNode(System.Xml.XmlNode XMLNode, CMathTypeCollection mTypes,CIDList IDList, CMathMLEntityManager mEntities, bool bAll, AM.CStyleAttributes styleAttributes, bool bParentShift, ref string sCSS, ref string sSTYLE, int nItemList, bool bNumberedItemList, bool tableCenter, bool tableRight)
		{
			return loadFromXMLNode(XMLNode, mTypes, IDList, mEntities, bAll, styleAttributes, bParentShift , ref sCSS, ref sSTYLE, nItemList, bNumberedItemList, tableCenter, tableRight, false);
		}
		/// <summary>
		/// Fills this node from XMLNode and returns the node marked by a select or selectRight
		/// attribute, or the last such node returned from the children, or null. With bParentShift
		/// true the element itself is not turned into a node and its children are loaded straight
		/// into this node, which is how ul, ol, a, span, b, strong, em, i, div, blockquote and
		/// mstyle become styles and list depths. sCSS and sSTYLE collect a stylesheet link target
		/// and style element text for the caller.
		/// </summary>
		public CNode loadFromXMLNode(System.Xml.XmlNode XMLNode, CMathTypeCollection mTypes,CIDList IDList, CMathMLEntityManager mEntities, bool bAll, AM.CStyleAttributes styleAttributes, bool bParentShift, ref string sCSS, ref string sSTYLE, int nItemList, bool bNumberedItemList, bool tableCenter, bool tableRight, bool bAllowPrecedingWhiteSpace)
		{
			bool bSelect = false;
			bool bSelectRight = false;
			
			CNode select = null;

			if(!bParentShift)
			{
				nodeName		= XMLNode.Name;
				namespaceURI		= XMLNode.NamespaceURI;
			}

			int attributesCount = 0;

			// Style attributes are parsed first because parseStyleAttributes removes mathvariant,
			// mathcolor, mathbackground and mathsize from the XmlNode, so the attribute loop below
			// does not store them in mAttributes as well.
			if(XMLNode.Attributes != null && !bParentShift)
			{
				if(bAll)
				{
					// CSS-Inheritance-Model
					AM.CStyleAttributes outerStyleAttributes = this.parseStyleAttributes(XMLNode,this.styleAttributes);
					if(outerStyleAttributes != null)
					{
						if(this.styleAttributes == null)
						{
							this.styleAttributes = new AM.CStyleAttributes();
						}
						outerStyleAttributes.copyTo(this.styleAttributes);
					}
				}
			}

			if(XMLNode.Attributes != null && !bParentShift)
			{
				if(bAll)
				{
					attributesCount = XMLNode.Attributes.Count;
					if(attributesCount>0)
					{
						int i = 0;
						if(mAttributes == null)
							mAttributes = new CAttributeList();
						bool bHasMathDisplayStyle = false;
						// Some class values, empty ids and ids already in IDList are dropped, and
						// each new id is registered with this node, so a second element with
						// id="a" loses that attribute. "moveablelimits" is stored as
						// "movablelimits", and select, selectRight, renderState, display and mode
						// set node state instead of being stored.
						for(i = 0; i < attributesCount; i++)
						{
							bool bobeMergen = true;
							
							if(XMLNode.Attributes[i].Name.ToUpper()== "CLASS"
								&& (
								XMLNode.Attributes[i].Value == "s4s-empty-paragraph"
								|| XMLNode.Attributes[i].Value == "s4s-environment-title-title"
								|| XMLNode.Attributes[i].Value == "s4s-noindent"
								))
							{
								bobeMergen = false;
							}
							else if(XMLNode.Attributes[i].Name.ToUpper()== "CLASS"
								&& XMLNode.Attributes[i].Value == "s4s-environment-proof-end"
								)
							{
								bobeMergen = false;
							}
							else if(XMLNode.Attributes[i].Name.ToUpper() == "ID")
							{
								try
								{
									string tmp_node_id = "";
									tmp_node_id = XMLNode.Attributes[i].Value;
									if(tmp_node_id.Length > 0)
									{
										if(IDList.exists(tmp_node_id))
										{
											bobeMergen = false;
										}
										else
										{
											// save node-ids
											IDList.add(tmp_node_id, this);
										}
									}
									else
									{
										bobeMergen = false;
									}
								}
								catch
								{
								}
							}
							if(bobeMergen == true)
							{
								string sAttributeName = XMLNode.Attributes[i].Name;
								try
								{
									if(sAttributeName == "moveablelimits")
										sAttributeName = "movablelimits";
								}
								catch
								{
								}
								CAttribute theAttribute = new CAttribute(sAttributeName,XMLNode.Attributes[i].Value,XMLNode.Attributes[i].NamespaceURI);
								if(sAttributeName == "select")
								{
									select = this;
									bSelect = true;
								}
								else if(sAttributeName == "selectRight")
								{
									select = this;
									select.caretRight = true;
									bSelectRight = true;
								}
								else if(sAttributeName == "renderState")
								{
									if(XMLNode.Attributes[i].Value == "added")
									{
										this.renderState = enumRenderState.added;
									}
									else if( XMLNode.Attributes[i].Value == "changed")
									{
										this.renderState = enumRenderState.changed;									
									}
									else if( XMLNode.Attributes[i].Value == "created")
									{
										this.renderState = enumRenderState.created;									
									}
								}
								else if(sAttributeName == "display")
								{
									if(XMLNode.Attributes[i].Value.ToString() == "block")
										this.mathML_DisplayStyle = true;
									else
										this.mathML_DisplayStyle = false;
									bHasMathDisplayStyle		= true;
								}
								else if(sAttributeName == "mode")
								{
									if(XMLNode.Attributes[i].Value.ToString() == "display")
										this.mathML_DisplayStyle = true;
									else
										this.mathML_DisplayStyle = false;
									bHasMathDisplayStyle		= true;
								}
								else
								{
									mAttributes.appendItem(theAttribute);
								}
							}
						}
						if(bSelect == true)
						{
							XMLNode.Attributes.RemoveNamedItem("select");
						}
						else if(bSelectRight == true)
						{
							XMLNode.Attributes.RemoveNamedItem("selectRight");
						}
						else if(bHasMathDisplayStyle == true)
						{
							XMLNode.Attributes.RemoveNamedItem("mode");
						}
					}

					// The body of a table-of-contents table gets the system attribute s4s_show set
					// to "False".
					if(this.mType != null && this.mType.MathML_Type==enumType.h_tbody)
					{
						if(this.parentNode != null)
						{
							if(this.parentNode.Class == "s4s-toc-table" || this.parentNode.Class == "s4s_toc_table")
							{
								if(this.mAttributes == null)
									this.mAttributes = new CAttributeList();
								this.mAttributes.setSystemAttribute("s4s_show","False");
							}
						}
					}
					// Alignment from an enclosing table-center or table-right div becomes the
					// system attribute s4s_align, which saveToXML turns back into that div; the
					// flag is then cleared so tables loaded from the children of this one do not
					// inherit it.
					if(this.mType != null && this.mType.MathML_Type==enumType.h_table)
					{
						if(tableCenter == true)
						{
							if(this.mAttributes == null)
								this.mAttributes = new CAttributeList();
							this.mAttributes.setSystemAttribute("s4s_align","center");
							tableCenter = false;
						}
						else
						{
							if(tableRight == true)
							{
								if(this.mAttributes == null)
									this.mAttributes = new CAttributeList();
								this.mAttributes.setSystemAttribute("s4s_align","right");
								tableRight = false;
							}
						}
					}
				} // end if(bAll)
			} // end if(XMLNode.Attributes != null)

			if(XMLNode.NodeType == XmlNodeType.Element && !bParentShift)
			{
				// Nodes created for li and for split mi or mo already carry a type; all others get
				// it from the tag name here.
				if (this.mType == null)
				{
					this.mType = mTypes.getTypeByXMLTag(this.nodeName);
				}
				if(bSelect == true && this.mType.MathML_Type==enumType.m_sym)
				{
					if(this.text != null)
					{
						this.caret = this.text.Length;
					}
				}
			}

			// process children recursivly
			if(XMLNode.HasChildNodes == true && bAll == true)
			{
				bool bProcessNode = true;
				try
				{
					if(XMLNode.NodeType == XmlNodeType.Element)
					{
						// A td whose only content is a single no-break space (character 160, the
						// placeholder saveToXML writes into empty cells) is loaded as an empty
						// cell.
						if(XMLNode.Name == "td" && XMLNode.ChildNodes.Count == 1)
						{
							if(XMLNode.ChildNodes[0].NodeType == XmlNodeType.Text && XMLNode.ChildNodes[0].Value.Length == 1)
							{
								if(System.Convert.ToInt32(XMLNode.ChildNodes[0].Value[0]) == 160)
								{
									// leere Tabellenzelle wird ignoriert
									bProcessNode = false;
								}
							}
						}
					}
				}
				catch
				{
				}

				if(bProcessNode)
				{
					System.Xml.XmlNodeList children = XMLNode.ChildNodes;
					for(int i=0;i<children.Count; i++)
					{
						// Text handling depends on this node's type: mtext and ms keep it as is,
						// mn trims it, mi and mo may turn a single character into an entity node,
						// pre keeps every whitespace character as its own node, and all other
						// nodes split it into word and whitespace children.
						if(children[i].NodeType == XmlNodeType.Text)
						{
							// Zeichen, die nicht in Entities umgewandelt werden
							const string sValidRestCRWhiteSpaceChars = "abcdefghijklmnopqrstABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890";

							if(this.mType.MathML_Type==enumType.m_text || this.mType.MathML_Type==enumType.m_literal)
							{
								string sText = "";
								sText = children[i].Value;
								this.text += sText;
							}
							else if(this.mType.MathML_Type==enumType.m_num)
							{
								string sText = "";
								sText = children[i].Value.Trim();
								this.text += sText;
							}
							else if(this.mType.MathML_Type==enumType.m_sym)
							{
								string sText = "";
								sText = children[i].Value.Trim();
								bool bConvert = false;
								//---------------------------------------
								// turn a single symbol char into an entity node
								//---------------------------------------
								if(!CApplicationMode.EditMode
									&& this.text.Length == 0
									&& this.childCount == 0
									&& sText.Length == 1
									&& sValidRestCRWhiteSpaceChars.IndexOf(sText[0]) == -1)
								{
									try
									{
										string sEntityCharUnicode_Ref = string.Format("{0:X5}",System.Convert.ToInt32(sText[0]));
										CMathMLEntity aSpecialEntity = null;
										aSpecialEntity = mEntities.getEntity_ByUnicode(sEntityCharUnicode_Ref);
										if (aSpecialEntity != null && aSpecialEntity.Visible == true && aSpecialEntity.FontFamily.Length > 0)
										{
											CNode aCNode			= new CNode();
											aCNode.mType			= mTypes.getTypeByXMLTag("entity");
											aCNode.text				= "";
											aCNode.text				+= aSpecialEntity.Char;
											aCNode.fontName			= aSpecialEntity.FontFamily;
											aCNode.m_Entity			= aSpecialEntity;
											aCNode.nodeName			= aSpecialEntity.Name;
											this.appendChild(aCNode);
											bConvert = true;
										}
									}
									catch
									{
									}
								}
								if(bConvert == false)
								{
									this.text += sText;
								}
							}
							else if(this.mType.MathML_Type==enumType.m_op)
							{
								string sText = "";
								sText = children[i].Value.Trim();
								bool bConvert = false;
								try
								{
									// Brackets, bars and the plain operators + - = / in an mo are
									// replaced by named entities, "(" by lpar and so on; if that
									// name is not found, the code-point lookup used for mi is
									// tried, and the text is kept only when neither yields an
									// entity.
									if(sText == "(" ||
										sText == ")" ||
										sText == "[" ||
										sText == "]" ||
										sText == "{" ||
										sText == "}" ||
										sText == "|" ||
										sText == "||" ||
										sText == "+" ||
										sText == "-" ||
										sText == "=" ||
										sText == "/")
									{
										string sEntityName = "";

										switch(sText)
										{
											case "(":
												sEntityName = "lpar";
												break;
											case ")":
												sEntityName = "rpar";
												break;
											case "[":
												sEntityName = "lbrack";
												break;
											case "]":
												sEntityName = "rbrack";
												break;
											case "{":
												sEntityName = "lbrace";
												break;
											case "}":
												sEntityName = "rbrace";
												break;
											case "|":
												sEntityName = "verbar";
												break;
											case "||":
												sEntityName = "Verbar";
												break;
											case "+":
												sEntityName = "plus";
												break;
											case "-":
												sEntityName = "minus";
												break;
											case "=":
												sEntityName = "equals";
												break;
											case "/":
												sEntityName = "sol";
												break;
										}
										CMathMLEntity aEnt = null;
										aEnt = mEntities.getEntity_ByEntityName(sEntityName);
										if(aEnt != null)
										{
											CNode aCNode			= new CNode();
											aCNode.mType			= mTypes.getTypeByXMLTag("entity");
											aCNode.text				= "";
											aCNode.text				+= aEnt.Char;
											aCNode.fontName			= aEnt.FontFamily;
											aCNode.m_Entity			= aEnt;
											aCNode.nodeName			= aEnt.Name;
											this.appendChild(aCNode);
											bConvert = true;
										}
									}
								}
								catch
								{
								}
								if(bConvert == false
									&& !CApplicationMode.EditMode
									&& this.text.Length == 0
									&& this.childCount == 0
									&& sText.Length == 1
									&& sValidRestCRWhiteSpaceChars.IndexOf(sText[0]) == -1)
								{
									try
									{
										// Check if received operator char has an Entity Node. if it does, use it instead of the char
										string sEntityCharUnicode_Ref = string.Format("{0:X5}",System.Convert.ToInt32(sText[0]));
										CMathMLEntity aSpecialEntity = null;
										aSpecialEntity = mEntities.getEntity_ByUnicode(sEntityCharUnicode_Ref);
										if (aSpecialEntity != null && aSpecialEntity.Visible == true && aSpecialEntity.FontFamily.Length > 0)
										{
											CNode aCNode			= new CNode();
											aCNode.mType			= mTypes.getTypeByXMLTag("entity");
											aCNode.text				= "";
											aCNode.text				+= aSpecialEntity.Char;
											aCNode.fontName			= aSpecialEntity.FontFamily;
											aCNode.m_Entity			= aSpecialEntity;
											aCNode.nodeName			= aSpecialEntity.Name;
											this.appendChild(aCNode);
											bConvert = true;
										}
									}
									catch
									{
									}
								}
								if(bConvert == false)
								{
									this.text += sText;
								}
							}
							else if(this.mType.MathML_Type==enumType.h_pre)
							{
								// code preformatted: newLines are preserved, as well as whitespaces
								string sText		= children[i].Value;
								if(sText.Length > 0)
								{
									int iChar = 0;
									while(iChar<sText.Length)
									{
										// if char is white-space node, create str:space
										if(char.IsWhiteSpace(sText,iChar) == true)
										{
											if(sText[iChar] == '\n')
											{
												CNode aCWhitespaceHTML		= null;
												aCWhitespaceHTML			= new CNode(this.styleAttributes);
												aCWhitespaceHTML.mType		= mTypes.getTypeByXMLTag("newLine");
												this.appendChild(aCWhitespaceHTML);
											}
											else
											{
												CNode aCWhitespaceHTML		= null;
												aCWhitespaceHTML			= new CNode(this.styleAttributes);
												aCWhitespaceHTML.mType		= mTypes.getTypeByXMLTag("whiteSpace");
												this.appendChild(aCWhitespaceHTML);
											}
											iChar ++;
										}
										//else create str:word
										else
										{
											int iStart			= iChar;
											int iLast			= iChar;
											while (iChar<sText.Length
												&& 	char.IsWhiteSpace(sText,iChar) != true)
											{
												iChar++;
											}
											iLast		= iChar;
											if(iLast > iStart)
											{
												CNode aWordCNode	= null;
												aWordCNode			= new CNode(this.styleAttributes);
												aWordCNode.mType	= mTypes.getTypeByXMLTag("word");
												aWordCNode.text		= sText.Substring(iStart, iLast-iStart);
												this.appendChild(aWordCNode);
											}
										}
									}
								}
							}
							else
							{
								string sText = "";
								sText = children[i].Value;

								// Tabs, vertical tab, form feed and DEL become blanks; carriage
								// returns and line feeds are removed, so text split over source
								// lines is joined without a blank.
								bool bAddTrailingWhiteSpace = false;
								sText = sText.Replace('\t',' ');
								sText = sText.Replace('\x7F',' ');
								sText = sText.Replace("\n","");
								sText = sText.Replace('\x0B',' ');
								sText = sText.Replace('\x0C',' ');
								sText = sText.Replace("\r","");
								sText = sText.Replace('\n',' ');
								// The lone text of a td turns no-break spaces into blanks.
								if(this.mType.MathML_Type==enumType.h_td
									&& children[i].NextSibling==null
									&& children[i].PreviousSibling==null)
								{
									sText = sText.Replace(System.Convert.ToChar(160),' ');
								}
								char [] aSplitSpace = new char[1];
								aSplitSpace[0] = ' ';
								// A trailing whitespace node is added after the words when the
								// text ends in a blank after some content: a two-character text
								// like "a " in a paragraph-like node, or any longer text ending in
								// a blank.
								if(
									this.IsHTMLParagraphLikeNode()
									&&
									sText.Length == 2
									&&
									sText[0] != ' '
									&&
									sText[1] == ' '
									)
								{
									bAddTrailingWhiteSpace = true;
								}
								else if(sText.Length > 2
									&& sText[sText.Length-1] == ' '
									&& sText.Trim(' ').Length > 0
									)
								{
									bAddTrailingWhiteSpace = true;
								}
								//---------------------------------------
								// Leading white-spaces
								//---------------------------------------
								if(
									this.IsHTMLParagraphLikeNode() && sText.Length > 0 && sText[0] == ' '
									)
								{
									if(this.childCount > 0 || bAllowPrecedingWhiteSpace != false)
									{
										if(this.mType.Namespace == enumNamespace.html)
										{
											CNode aCWS				= null;
											aCWS					= new CNode(this.styleAttributes);
											aCWS.mType				= mTypes.getTypeByXMLTag("whiteSpace");
											this.appendChild(aCWS);
										}
										//else suppress WhiteSpace because
										//it would be mathematically erroneous
									}
								}
								// Outer blanks are trimmed and inner runs collapsed, then the text
								// is split at blanks; each piece after the first gets a whiteSpace
								// node before it unless the last child already is whitespace.
								// Inside a piece, no-break spaces become whiteSpace_nbsp nodes and
								// the characters between them word nodes. For example " foo bar "
								// in a p that already has children gives whiteSpace, word "foo",
								// whiteSpace, word "bar", whiteSpace.
								string sTextTrim = sText;
								sTextTrim = sTextTrim.Trim(' ');
								sTextTrim = TrimWhitespace(sTextTrim);
								if(sTextTrim.Length > 0)
								{
									string[] saResult = sTextTrim.Split(aSplitSpace);
									int iTmp2 = saResult.Length;
									for(int i2=0;i2<iTmp2;i2++)
									{
										string sTmp1 = "";
										string sTmp2 = "";
										sTmp1 = saResult[i2];
										if(sTmp1.Length > 0 && sTmp1[0] != ' ')
										{
											// white space between the words
											if (i2 > 0 && !(this.lastChild != null && this.lastChild.isWhiteSpace()))
											{
												CNode aCWhitespaceHTML		= null;
												aCWhitespaceHTML			= new CNode(this.styleAttributes);
												aCWhitespaceHTML.mType		= mTypes.getTypeByXMLTag("whiteSpace");
												this.appendChild(aCWhitespaceHTML);
											}
											while (sTmp1.Length > 0)
											{
												// nbsp
												while (sTmp1.Length > 0 && sTmp1[0] == System.Convert.ToChar(160))
												{
													CNode aCWhitespaceHTML_NoBreak		= null;
													aCWhitespaceHTML_NoBreak			= new CNode(this.styleAttributes);
													aCWhitespaceHTML_NoBreak.mType		= mTypes.getTypeByXMLTag("whiteSpace_nbsp");
													this.appendChild(aCWhitespaceHTML_NoBreak);
													sTmp1 = sTmp1.Substring(1,sTmp1.Length-1);
												}
												sTmp2 = "";
												// create word
												while (sTmp1.Length > 0 && sTmp1[0] != System.Convert.ToChar(160))
												{
													sTmp2 += sTmp1[0];
													sTmp1 = sTmp1.Substring(1,sTmp1.Length-1);
												}
												if(sTmp2.Length > 0)
												{
													CNode aCWordHTML		= null;
													aCWordHTML				= new CNode(this.styleAttributes);
													aCWordHTML.mType		= mTypes.getTypeByXMLTag("word");
													aCWordHTML.text			= sTmp2;
													this.appendChild(aCWordHTML);
												}
											}
										}
									}
								}
								//---------------------------------------
								// Trailing white-spaces
								//---------------------------------------
								try
								{
									if(
										bAddTrailingWhiteSpace == true
										&& this.IsHTMLParagraphLikeNode()
										)
									{
										CNode aCWS				= null;
										aCWS					= new CNode(this.styleAttributes);
										aCWS.mType				= mTypes.getTypeByXMLTag("whiteSpace");
										this.appendChild(aCWS);
									}
								}
								catch
								{
								}
							}
						}
						else if(children[i].NodeType == XmlNodeType.Whitespace)
						{
							// A whitespace-only XmlNode gives one blank in mtext and ms; in
							// paragraph-like nodes other than pre it gives one whiteSpace node
							// when it does not start with a carriage return and either lies
							// between two siblings or is the only child.
							if(this.mType.MathML_Type==enumType.m_text
								|| this.mType.MathML_Type==enumType.m_literal)
							{
								this.text += " ";
							}
							else if(this.IsHTMLParagraphLikeNode() && this.mType.MathML_Type != enumType.h_pre) // no white space text nodes in html:pre allowed.
							{
								string sText					= "";
								sText = children[i].Value.ToString();
								int iCharAsciiCode				= 0;
								if(sText.Length > 0)
								{
									iCharAsciiCode				= System.Convert.ToInt32(sText[0]);
									if(iCharAsciiCode != 13
										&& children[i].PreviousSibling != null
										&& children[i].NextSibling != null)
									{
										CNode aCWhitespaceHTML				= null;
										aCWhitespaceHTML					= new CNode(styleAttributes);
										aCWhitespaceHTML.mType				= mTypes.getTypeByXMLTag("whiteSpace");
										this.appendChild(aCWhitespaceHTML);
									}
									else if(iCharAsciiCode != 13
										&& children[i].PreviousSibling == null
										&& children[i].NextSibling == null)	// single whitespace
									{
										CNode aCWhitespaceHTML				= null;
										aCWhitespaceHTML					= new CNode(styleAttributes);
										aCWhitespaceHTML.mType				= mTypes.getTypeByXMLTag("whiteSpace");
										this.appendChild(aCWhitespaceHTML);
									}
								}
							}
						}
						else if(children[i].NodeType == XmlNodeType.CDATA)
						{
							CNode aCDATA			= new CNode("CDATA",null);
							aCDATA.mType			= mTypes.getTypeByXMLTag("CDATA");
							aCDATA.text				= children[i].InnerText;
							this.appendChild(aCDATA);
						}
						else if(children[i].NodeType == XmlNodeType.Comment)
						{
							CNode aComment			= new CNode("COMMENT",null);
							aComment.mType			= mTypes.getTypeByXMLTag("COMMENT");
							aComment.text			= children[i].InnerText;
							this.appendChild(aComment);
						}
						else if(children[i].NodeType == XmlNodeType.Element)
						{
							bool bProcessElement = true;
							CNode childnode = null;
							// A stylesheet link contributes its href to sCSS and a style element
							// its CDATA, comment or inner XML text to sSTYLE; neither becomes a
							// node.
							if(children[i].NamespaceURI=="http://www.w3.org/1999/xhtml" && children[i].Name=="link")
							{
								try
								{
									//parse css-link and store it to be imported
									if (children[i].Attributes != null)
									{
										string sRel = "";
										string sType = "";
										XmlNode theAttribute = null;
										theAttribute = children[i].Attributes.GetNamedItem("rel","");
										if(theAttribute != null)
										{
											sRel = theAttribute.Value;
										}
										theAttribute = children[i].Attributes.GetNamedItem("type","");
										if(theAttribute != null)
										{
											sType = theAttribute.Value;
										}
										if(sRel.Trim().ToUpper() == "STYLESHEET" && sType.Trim().ToUpper() == "TEXT/CSS")
										{
											theAttribute = children[i].Attributes.GetNamedItem("href","");
											if(theAttribute != null)
											{
												sCSS = theAttribute.Value;
												bProcessElement = false;
											}
										}
									}
								}
								catch
								{
								}
							}
							else if(children[i].NamespaceURI=="http://www.w3.org/1999/xhtml" && children[i].Name=="style")
							{
								try
								{
									if(children[i].HasChildNodes == true)
									{
										int iChildNodeCount = children[i].ChildNodes.Count;
										XmlNodeList aChildNodeCDATA = children[i].ChildNodes;
										for(int iChildNode=0;iChildNode < iChildNodeCount ; iChildNode++)
										{
											if(aChildNodeCDATA.Item(iChildNode).NodeType == XmlNodeType.CDATA)
											{
												sSTYLE = aChildNodeCDATA.Item(iChildNode).Value;
												bProcessElement = false;
											}
											else if(aChildNodeCDATA.Item(iChildNode).NodeType == XmlNodeType.Comment)
											{
												sSTYLE = aChildNodeCDATA.Item(iChildNode).Value;
												bProcessElement = false;
											}
										}
									}
									else
									{
										sSTYLE = children[i].InnerXml;
										bProcessElement = false;
									}
								}
								catch
								{
								}
							}
							if(bProcessElement)
							{
								// Lists are not kept as nodes: nested lists are first moved out of
								// their li elements, then the list's children are loaded into this
								// node one depth deeper, with ol marking the items as numbered.
								if(children[i].NamespaceURI=="http://www.w3.org/1999/xhtml" && children[i].Name=="ul")
								{
									NestedItemLists_OnLoad(children[i]);
									childnode = this.loadFromXMLNode(children[i] , mTypes,IDList, mEntities, bAll, styleAttributes, true , ref sCSS, ref sSTYLE,nItemList+1, false, false, false, bAllowPrecedingWhiteSpace);
									if(childnode != null)
									{
										select = childnode;
									}
								}
								else if(children[i].NamespaceURI=="http://www.w3.org/1999/xhtml" && children[i].Name=="ol")
								{
									NestedItemLists_OnLoad(children[i]);
									childnode = this.loadFromXMLNode(children[i] , mTypes, IDList, mEntities, bAll, styleAttributes, true  , ref sCSS, ref sSTYLE,nItemList+1,true, false, false, bAllowPrecedingWhiteSpace);
									if(childnode != null)
									{
										select = childnode;
									}
								}
								else if(children[i].NamespaceURI=="http://www.w3.org/1998/Math/MathML" && children[i].Name=="mstyle")
								{
									// mstyle is handled like the inline html elements: its style
									// is merged into a copy that its children receive.
									childnode = this.loadFromXMLNode_mStyle(children[i] , mTypes, IDList, mEntities, bAll, styleAttributes, ref sCSS, ref sSTYLE , nItemList);
									if(childnode != null)
									{
										select = childnode;
									}
								}
								else if(children[i].NamespaceURI=="http://www.w3.org/1999/xhtml" && children[i].Name=="br")
								{
									CNode newLine		= null;
									newLine				= new CNode(styleAttributes);
									newLine.mType		= mTypes.getTypeByXMLTag("newLine");
									this.appendChild(newLine);
								}
								else if(children[i].NamespaceURI=="http://www.w3.org/1999/xhtml" && children[i].Name=="a")
								{
									// A link is loaded as a copy of the inherited style carrying a
									// CHTML_Link object, so every node inside the anchor holds the
									// link and saveToXML can group neighbours with the same link
									// into one a element again. An anchor whose id is empty or
									// already used keeps the inherited style without a link.
									bool bAppendStyledNode = true;
									if(children[i].Attributes != null && children[i].Attributes.Count > 0)
									{
										try
										{
											XmlNode theAttribute = null;
											theAttribute = children[i].Attributes.GetNamedItem("id","");
											if(theAttribute != null)
											{
												string tmp_node_id = "";
												tmp_node_id = theAttribute.Value;
												if(tmp_node_id.Length > 0)
												{
													if(IDList.exists(tmp_node_id))
													{
														bAppendStyledNode = false;
													}
													else
													{
														// save node-ids
														IDList.add(tmp_node_id, this);
													}
												}
												else
												{
													bAppendStyledNode = false;
												}
											}
										}
										catch
										{
										}
									}
									//---------------------------------------
									// Start Link-Handling
									//---------------------------------------
									if(bAppendStyledNode)
									{
										AM.CStyleAttributes tmpStyleAttributes = null;
										tmpStyleAttributes = new AM.CStyleAttributes();
										if(styleAttributes != null)
										{
											styleAttributes.copyTo(tmpStyleAttributes);
										}
										CHTML_Link HTML_LinkStyle = null;
										HTML_LinkStyle = new CHTML_Link(children[i]);
										tmpStyleAttributes.link = HTML_LinkStyle;
										childnode = this.loadFromXMLNode(children[i] , mTypes,IDList, mEntities, bAll, tmpStyleAttributes, true , ref sCSS, ref sSTYLE,nItemList, false, false, false, bAllowPrecedingWhiteSpace);
									}
									else
									{
										childnode = this.loadFromXMLNode(children[i] , mTypes,IDList, mEntities, bAll, styleAttributes, true , ref sCSS, ref sSTYLE,nItemList, false, false, false, bAllowPrecedingWhiteSpace);
									}
									//---------------------------------------
									// End Link-Handling
									//---------------------------------------
									if(childnode != null)
									{
										select = childnode;
									}
								}
								else if(children[i].NamespaceURI=="http://www.w3.org/1999/xhtml" && children[i].Name=="span")
								{
									// Nummern-Spans (section-number usw.) werden nicht geladen
									CSS.SPAN_StyleAttribute_Parser mCSS_StyleAttribute_Span	= null;
									AM.CStyleAttributes tmpStyleAttributes = null;
									bool bSectionLable		= false;
									bool bTableLable		= false;
									bool bFigureLable		= false;
									bool bEquationLable		= false;
									bool bAppendClassNode	= false;
									string sClass			= "";
									// Numbering spans are skipped with their content, since
									// saveToXML recreates them from numbering attributes. Other
									// spans pass on a copy of the inherited style with colour,
									// background, font family, size and underline from their style
									// attribute and any class as sClass; a style attribute, once
									// read, clears all attributes of the span from the XmlNode.
									if(children[i].Attributes != null)
									{
										try
										{
											XmlNode aAttribNode										= null;
											aAttribNode												= children[i].Attributes.GetNamedItem("class","");
											if(aAttribNode != null)
											{
												if(aAttribNode.Value == "s4s-section-number")
												{
													bSectionLable				= true;
												}
												else if(aAttribNode.Value == "s4s_section_number")
												{
													bSectionLable				= true;
												}
												else if(aAttribNode.Value == "s4s-figure-number")
												{
													bFigureLable				= true;
												}
												else if(aAttribNode.Value == "s4s_figure_number")
												{
													bFigureLable				= true;
												}
												else if(aAttribNode.Value == "s4s-table-number")
												{
													bTableLable					= true;
												}
												else if(aAttribNode.Value == "s4s_table_number")
												{
													bTableLable					= true;
												}
												else if(aAttribNode.Value == "s4s-equation-number")
												{
													bEquationLable				= true;
												}
												else if(aAttribNode.Value == "s4s_equation_number")
												{
													bEquationLable				= true;
												}
												else if(aAttribNode.Value.Length > 0)
												{
													bAppendClassNode			= true;
													sClass						= aAttribNode.Value;
												}
											}
										}
										catch
										{
										}
										if(bSectionLable == false
											&& bTableLable == false
											&& bFigureLable == false
											&& bEquationLable == false)
										{
											tmpStyleAttributes = new AM.CStyleAttributes();
											if(styleAttributes != null)
											{
												styleAttributes.copyTo(tmpStyleAttributes);
											}
											XmlNode aStyleNode								= null;
											aStyleNode										= children[i].Attributes.GetNamedItem("style","");
											if(aStyleNode != null)
											{
												string sInnerHTML = aStyleNode.Value.ToString().Trim();
												mCSS_StyleAttribute_Span = new CSS.SPAN_StyleAttribute_Parser(sInnerHTML);
												if(mCSS_StyleAttribute_Span.bColor == true)
												{
													tmpStyleAttributes.color	= mCSS_StyleAttribute_Span.getColor();
													tmpStyleAttributes.bStyleRoot = true;
												}
												if(mCSS_StyleAttribute_Span.bBackColor == true)
												{
													tmpStyleAttributes.bkgcolor	= mCSS_StyleAttribute_Span.getBackColor();
													tmpStyleAttributes.bStyleRoot = true;
												}
												if(mCSS_StyleAttribute_Span.bFontFamily == true)
												{
													tmpStyleAttributes.fontFamily = mCSS_StyleAttribute_Span.getFontFamily();
													tmpStyleAttributes.bStyleRoot = true;
												}
												if(mCSS_StyleAttribute_Span.bFontSize == true)
												{
													tmpStyleAttributes.fontsize	= mCSS_StyleAttribute_Span.getFontSize();
													tmpStyleAttributes.bStyleRoot = true;
												}
												if(mCSS_StyleAttribute_Span.bUnderline == true)
												{
													tmpStyleAttributes.bUnderline	= true;
													tmpStyleAttributes.bStyleRoot = true;
												}
												
												children[i].Attributes.RemoveAll();
											}
											if(bAppendClassNode == true)
											{
												tmpStyleAttributes.sClass	= sClass;
											}
										}
									}
									if(bSectionLable == false
										&& bTableLable == false
										&& bFigureLable == false
										&& bEquationLable == false)
									{
										childnode = this.loadFromXMLNode(children[i] , mTypes,IDList, mEntities, bAll, tmpStyleAttributes, true , ref sCSS, ref sSTYLE,nItemList, false, false, false, bAllowPrecedingWhiteSpace);
										if(childnode != null)
										{
											select = childnode;
										}
									}
								}
								else if(children[i].NamespaceURI=="http://www.w3.org/1999/xhtml"
									&& (
									(children[i].Name=="b") || (children[i].Name=="strong")
									)
									)
								{
									// b and strong, and em and i below, set their flag on a copy
									// of the inherited style and mark it a style root, so the text
									// inside keeps it when renderSize passes styles down.
									AM.CStyleAttributes tmpStyleAttributes = null;
									tmpStyleAttributes = new AM.CStyleAttributes();
									if(styleAttributes != null)
									{
										styleAttributes.copyTo(tmpStyleAttributes);
									}
									tmpStyleAttributes.bBold = true;
									tmpStyleAttributes.bStyleRoot	= true;
									childnode = this.loadFromXMLNode(children[i] , mTypes,IDList, mEntities, bAll, tmpStyleAttributes , true , ref sCSS, ref sSTYLE,nItemList, false, false, false, bAllowPrecedingWhiteSpace);
									if(childnode != null)
									{
										select = childnode;
									}
								}
								else if(children[i].NamespaceURI=="http://www.w3.org/1999/xhtml"
									&& (
									(children[i].Name=="em") || (children[i].Name=="i")
									)
									)
								{
									AM.CStyleAttributes tmpStyleAttributes = null;
									tmpStyleAttributes = new AM.CStyleAttributes();
									if(styleAttributes != null)
									{
										styleAttributes.copyTo(tmpStyleAttributes);
									}
									tmpStyleAttributes.bItalic = true;
									tmpStyleAttributes.bStyleRoot	= true;
									childnode = this.loadFromXMLNode(children[i] , mTypes,IDList, mEntities, bAll, tmpStyleAttributes , true , ref sCSS, ref sSTYLE,nItemList, false, false, false, bAllowPrecedingWhiteSpace);
									if(childnode != null)
									{
										select = childnode;
									}
								}
								else if(children[i].NamespaceURI=="http://www.w3.org/1999/xhtml" && children[i].Name=="div")
								{
									// A div whose class is table-center or table-right, with
									// underscore or hyphen and in any case, passes that alignment
									// to the table loaded inside it, where it becomes the
									// s4s_align attribute.
									bool bIsTable_Center_Div = false;
									bool bIsTable_Right_Div = false;
									if(children[i].Attributes != null)
									{
										XmlNode aAttribNode = children[i].Attributes.GetNamedItem("class");
										string sAttribValue = "";
										if(aAttribNode != null)
										{
											sAttribValue = aAttribNode.Value.ToString();
											sAttribValue=sAttribValue.Trim().ToUpper();
											if(sAttribValue=="S4S_TABLE_CENTER" || sAttribValue=="S4S-TABLE-CENTER")
											{
												bIsTable_Center_Div = true;
											}
											else if(sAttribValue=="S4S_TABLE_RIGHT" || sAttribValue=="S4S-TABLE-RIGHT")
											{
												bIsTable_Right_Div = true;
											}
										}
									}
									childnode = this.loadFromXMLNode(children[i] , mTypes,IDList, mEntities, bAll, styleAttributes , true , ref sCSS, ref sSTYLE,nItemList, false, bIsTable_Center_Div, bIsTable_Right_Div, bAllowPrecedingWhiteSpace);
									if(childnode != null)
									{
										select = childnode;
									}
								}
								else if(children[i].NamespaceURI=="http://www.w3.org/1999/xhtml" && children[i].Name=="blockquote")
								{
									childnode = this.loadFromXMLNode(children[i] , mTypes,IDList, mEntities, bAll, styleAttributes , true , ref sCSS, ref sSTYLE,nItemList, false, false, false, bAllowPrecedingWhiteSpace);
									if(childnode != null)
									{
										select = childnode;
									}
								}
								else
								{
									//regular processing of children
									bool bIsMathIdentEntityString = false;
									// An mi or mo with more than one child, at least one of them
									// an entity reference, is split below.
									try
									{
										if(children[i] != null)
										{
											if(children[i].Name == "mo" || children[i].Name == "mi")
											{
												if(children[i].ChildNodes != null && children[i].ChildNodes.Count > 1)
												{
													for(int iSubC = 0; iSubC < children[i].ChildNodes.Count; iSubC++)
													{
														if(children[i].ChildNodes[iSubC].NodeType == System.Xml.XmlNodeType.EntityReference)
														{
															bIsMathIdentEntityString = true;
														}
													}
												}
											}
										}
									}
									catch
									{
									}
									if(bIsMathIdentEntityString == true)
									{
										// The XmlNode's children are cloned, removed and appended
										// back one at a time; whenever the appended part ends
										// before an entity, is an entity, or is the last, it is
										// loaded as its own mi or mo inside a new mrow and removed
										// again. So <mi>ab&alpha;c</mi> becomes an mrow of mi
										// "ab", mi alpha and mi "c". Pieces of an mi are upright,
										// pieces of an mo get very thin spacing on the sides
										// touching other pieces, and the source XmlNode ends up
										// empty.
										try
										{
											//---------------------------------------
											// split a mi/mo containing entities into an mrow of single mi/mo nodes
											//---------------------------------------
											XmlNode anEquivNode2Object			= null;
											anEquivNode2Object					= children[i].Clone();
											if(anEquivNode2Object != null)
											{
												while(children[i].FirstChild != null)
												{
													children[i].RemoveChild(children[i].FirstChild);
												}
												CNode anEquivNode_parent			= null;
												anEquivNode_parent					= new CNode("mrow",styleAttributes);
												anEquivNode_parent.mType			= mTypes.getTypeByXMLTag("mrow");
												anEquivNode_parent.namespaceURI		= XMLNode.NamespaceURI;
												if (anEquivNode_parent != null && this.appendChild(anEquivNode_parent) == true)
												{
													AM.CStyleAttributes enherit_styleAttributes	= null;
													if(children[i].Name == "mi")
													{
														try
														{
															enherit_styleAttributes					= new AM.CStyleAttributes();
															if(styleAttributes != null)
															{
																styleAttributes.copyTo(enherit_styleAttributes);
															}
															enherit_styleAttributes.bNormal			= true;
															enherit_styleAttributes.bStyleRoot		= true;
														}
														catch
														{
														}
													}
													childnode							= anEquivNode_parent;
													for(int iChildren = 0; iChildren < anEquivNode2Object.ChildNodes.Count; iChildren++)
													{
														children[i].AppendChild(anEquivNode2Object.ChildNodes[iChildren].Clone());
														if
															(
															iChildren + 1 == anEquivNode2Object.ChildNodes.Count
															|| anEquivNode2Object.ChildNodes[iChildren+1].NodeType == System.Xml.XmlNodeType.EntityReference
															|| anEquivNode2Object.ChildNodes[iChildren].NodeType == System.Xml.XmlNodeType.EntityReference
															)
														{
															if(children[i].ChildNodes.Count > 0)
															{
																CNode anEquivNode				= null;
																if(enherit_styleAttributes != null)
																{
																	anEquivNode					= new CNode(children[i].Name,enherit_styleAttributes);
																}
																else
																{
																	anEquivNode					= new CNode(children[i].Name,styleAttributes);
																}
																anEquivNode.mType				= mTypes.getTypeByXMLTag(children[i].Name);
																if(children[i].Name == "mo")
																{
																	try
																	{
																		if(anEquivNode.mAttributes == null)
																			anEquivNode.mAttributes = new CAttributeList();
																		if(iChildren == 0)
																		{
																			CAttribute aVThinAttribute;
																			aVThinAttribute	= new CAttribute("rspace","verythinmathspace","");
																			anEquivNode.mAttributes.appendItem(aVThinAttribute);
																		}
																		else if(iChildren == anEquivNode2Object.ChildNodes.Count-1)
																		{
																			CAttribute aVThinAttribute;
																			aVThinAttribute	= new CAttribute("lspace","verythinmathspace","");
																			anEquivNode.mAttributes.appendItem(aVThinAttribute);
																		}
																		else
																		{
																			CAttribute aVThinAttribute;
																			CAttribute aVThinAttribute2;
																			aVThinAttribute	= new CAttribute("lspace","verythinmathspace","");
																			aVThinAttribute2= new CAttribute("rspace","verythinmathspace","");
																			anEquivNode.mAttributes.appendItem(aVThinAttribute);
																			anEquivNode.mAttributes.appendItem(aVThinAttribute2);
																		}
																	}
																	catch
																	{
																	}
																}
																if (anEquivNode_parent.appendChild(anEquivNode) == true)
																{
																	if(enherit_styleAttributes != null)
																	{
																		childnode = anEquivNode.loadFromXMLNode(children[i] , mTypes,IDList, mEntities, bAll, enherit_styleAttributes, false , ref sCSS, ref sSTYLE,nItemList, false, tableCenter, tableRight, bAllowPrecedingWhiteSpace);
																	}
																	else
																	{
																		childnode = anEquivNode.loadFromXMLNode(children[i] , mTypes,IDList, mEntities, bAll, styleAttributes, false , ref sCSS, ref sSTYLE,nItemList, false, tableCenter, tableRight, bAllowPrecedingWhiteSpace);
																	}
																	if(childnode != null)
																	{
																		select = childnode;
																	}
																}
																while(children[i].FirstChild != null)
																{
																	children[i].RemoveChild(children[i].FirstChild);
																}
															}
														}
													}
												}
											}
										}
										catch
										{
										}
									}
									else
									{
										// An li becomes a p carrying the list depth; in a numbered
										// list its number is the previous same-depth sibling's
										// number plus one, found by skipping back over deeper
										// items, so after item 2 and a nested item below it the
										// next item gets 3. Other elements get their type from the
										// tag, and when appendChild refuses that type, the element
										// and its content are not loaded.
										CNode tmpnode = new CNode(children[i].Name, styleAttributes);
										if(children[i].Name == "li")
										{
											tmpnode.mType			= mTypes.getTypeByXMLTag("p"); //<li/> <=> new Struct: <p/>
											tmpnode.itemList		= nItemList;
											if(bNumberedItemList == true)
											{
												int iItemListIndex = 0;
												try
												{
													CNode prevSiblingNode = this.lastChild;
													while(prevSiblingNode != null && prevSiblingNode.mType != null && prevSiblingNode.itemList > nItemList)
													{
														prevSiblingNode = prevSiblingNode.previousSibling;
													}
													if(prevSiblingNode != null && prevSiblingNode.mType != null && prevSiblingNode.itemList == nItemList)
													{
														iItemListIndex  = prevSiblingNode.itemListNum;
													}
												}
												catch
												{
												}
												iItemListIndex += 1;
												tmpnode.itemListNum	= iItemListIndex;
											}
										}
										else
										{
											tmpnode.mType		= mTypes.getTypeByXMLTag(children[i].Name);
										}
										if(this.appendChild(tmpnode) == true)
										{
											childnode = tmpnode.loadFromXMLNode(children[i] , mTypes,IDList, mEntities, bAll, styleAttributes, false , ref sCSS, ref sSTYLE,nItemList, false, tableCenter, tableRight, bAllowPrecedingWhiteSpace);
											if(childnode != null)
											{
												select = childnode;
											}
										}
									}
								}
							}
						}
						//entities have to be resolved into something
						else if(children[i].NodeType == XmlNodeType.EntityReference)
						{
							CNode anEntityChild			= new CNode();
							anEntityChild.mType			= mTypes.getTypeByXMLTag("entity");
							if(this.mType.MathML_Type==enumType.m_text
								|| this.mType.MathML_Type==enumType.m_literal)
							{
								CMathMLEntity mEnt = null;
								mEnt = mEntities.getEntity_ByEntityName(children[i].Name);
								if(mEnt != null)
								{
									char cChar = '\0';
									cChar = System.Convert.ToChar(System.Convert.ToUInt32(mEnt.Unicode, 16));
									if(System.Char.IsWhiteSpace(cChar) || System.Char.IsControl(cChar))
									{
										this.text += " ";
									}
									else
									{
										this.text += cChar;
									}
								}
							}
							else
							{
								try
								{
									CMathMLEntity mEnt = null;
									mEnt = mEntities.getEntity_ByEntityName(children[i].Name);
									if(mEnt != null)
									{
										anEntityChild.text	 = "";
										anEntityChild.text	 += mEnt.Char;
										anEntityChild.fontName = mEnt.FontFamily;
										anEntityChild.m_Entity = mEnt;
										anEntityChild.nodeName = children[i].Name;
									}
									else
									{
										anEntityChild.text		= "?";
										anEntityChild.nodeName	= children[i].Name;
									}
									this.appendChild(anEntityChild);
								}
								catch
								{
									anEntityChild.text		= "?";
									anEntityChild.nodeName	= children[i].Name;
									this.appendChild(anEntityChild);
								}
							}
						}
					}
				}

				// selectRight was first applied while the text was still empty; with text and
				// children now loaded, the caret is put at the end again.
				try 
				{
					if(bSelectRight && select == this)
					{
						select.caretRight = true;
					}
				} 
				catch
				{
				}
			}

			return select;
		}
		/// <summary>
		/// Moves every ul or ol found directly inside an li of this list out to follow that li,
		/// keeping their order, so each li holds only its own content and the nested lists load as
		/// following items one depth deeper. For example
		/// &lt;ul&gt;&lt;li&gt;A&lt;ul&gt;&lt;li&gt;B&lt;/li&gt;&lt;/ul&gt;&lt;/li&gt;&lt;li&gt;C&lt;/li&gt;&lt;/ul&gt;
		/// becomes
		/// &lt;ul&gt;&lt;li&gt;A&lt;/li&gt;&lt;ul&gt;&lt;li&gt;B&lt;/li&gt;&lt;/ul&gt;&lt;li&gt;C&lt;/li&gt;&lt;/ul&gt;.
		/// The next sibling is saved before each step because the current node may be removed.
		/// </summary>
		private void NestedItemLists_OnLoad(XmlNode XMLNode)
		{
			string sNewNodeName = "";
			try
			{
				sNewNodeName = XMLNode.Name;
				if(sNewNodeName=="ul" || sNewNodeName=="ol")
				{
					if(XMLNode.HasChildNodes == true)
					{
						XmlNode aNextXMLNode = null;
						for(XmlNode aXMLNode= XMLNode.FirstChild ; aXMLNode != null; aXMLNode=aNextXMLNode)
						{
							aNextXMLNode = aXMLNode.NextSibling;
							// < li > - container
							if(aXMLNode != null && aXMLNode.NodeType == XmlNodeType.Element && aXMLNode.Name == "li")
							{
								XmlNode aChildXMLNode			= aXMLNode;
								XmlNode aSplitXMLNode			= aChildXMLNode;
								if(aChildXMLNode.HasChildNodes == true)
								{
									// content node
									XmlNode aNextChildXMLNode2 = null;
									for(XmlNode aChildXMLNode2			= aChildXMLNode.FirstChild ; aChildXMLNode2 != null; aChildXMLNode2=aNextChildXMLNode2)
									{
										aNextChildXMLNode2 = aChildXMLNode2.NextSibling;
										if(aChildXMLNode2 != null && aChildXMLNode2.NodeType == XmlNodeType.Element)
										{
											if(aChildXMLNode2.Name == "ul" || aChildXMLNode2.Name == "ol")
											{
												XmlNode aClone			= aChildXMLNode2.Clone();
												if(aSplitXMLNode != null)
												{
													aSplitXMLNode		= XMLNode.InsertAfter(aClone, aSplitXMLNode);
												}
												aChildXMLNode.RemoveChild(aChildXMLNode2);
											}
										}
									}	
								}
							}
						}	
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Loads an mstyle element: its style attributes are merged with the inherited style
		/// and passed on to its children; the mstyle element itself is not kept as a node.
		/// </summary>
		/// <param name="XMLNode"></param>
		/// <returns></returns>
		public CNode loadFromXMLNode_mStyle(System.Xml.XmlNode XMLNode, CMathTypeCollection mTypes,CIDList IDList, CMathMLEntityManager mEntities, bool bAll, AM.CStyleAttributes styleAttributes, ref string sCSS, ref string sSTYLE, int nItemList)
		{
			if(XMLNode.Attributes != null && XMLNode.Attributes.Count > 0)
			{
				CNode aMstyleNode				= new CNode();
				aMstyleNode.mType				= mTypes.getTypeByXMLTag("mstyle");
				aMstyleNode.mAttributes			= new CAttributeList();
				// get attributes from xmlnode
				int iAttribIndex				= 0;
				for(iAttribIndex=0; iAttribIndex<XMLNode.Attributes.Count; iAttribIndex++)
				{
					CAttribute aMathStyleAttribute	= new CAttribute(XMLNode.Attributes[iAttribIndex].Name,
					XMLNode.Attributes[iAttribIndex].Value,							
					"");
					aMstyleNode.mAttributes.appendItem(aMathStyleAttribute);
				}

				AM.CStyleAttributes aOldStyleAttributes = null;
				AM.CStyleAttributes aElementStyle = new AM.CStyleAttributes();

				// Styling-Informationen aus den Attributen des Knotens holen.
				aOldStyleAttributes	= AM.CAttributeManager.readStyleAttributes(aMstyleNode,true);
				
				if(aOldStyleAttributes != null)
				{
					if(styleAttributes != null)
					{
						// the mstyleElement is a styleRoot by definition.
						aMstyleNode.styleAttributes = new AM.CStyleAttributes();
						aOldStyleAttributes.copyTo(aMstyleNode.styleAttributes);
						aMstyleNode.styleAttributes.bStyleRoot = true;
						
						aElementStyle = aMstyleNode.getResulting_StyleAttributes(styleAttributes);
					}
					else
					{
						aOldStyleAttributes.copyTo(aElementStyle);
					}
				}
				else
				{
					if(styleAttributes != null)
						styleAttributes.copyTo(aElementStyle);
				}
				aElementStyle.bStyleRoot			= true;
				XMLNode.Attributes.RemoveAll();
				return loadFromXMLNode(XMLNode, mTypes, IDList, mEntities, bAll, aElementStyle, true
					,ref sCSS, ref sSTYLE,nItemList, false, false, false);
			}

			return loadFromXMLNode(XMLNode, mTypes, IDList, mEntities, bAll, styleAttributes, true
				,ref sCSS, ref sSTYLE,nItemList, false, false, false);

		}
		/// <summary>
		/// Looks only at the token elements mi, mo, mn, ms and mtext, and only when they carry
		/// mathvariant, mathcolor, mathbackground or mathsize. Their attributes are copied to a
		/// temporary node, converted by readStyleAttributes and merged over the given style as a
		/// style root; those four attributes are then removed from the XmlNode. Null means no such
		/// attribute was found.
		/// </summary>
		public AM.CStyleAttributes parseStyleAttributes(System.Xml.XmlNode XMLNode, AM.CStyleAttributes styleAttributes)
		{
			bool bSomethingSet = false;
			int attributesCount = 0;

			bool bMathVariantAttribute = false;
			bool bMathColorAttribute = false;
			bool bMathBackgroundAttribute = false;
			bool bMathSizeAttribute = false;
			
			AM.CStyleAttributes aOuterStyleAttributes = null;
			
			bool bCorrectNamed_BasicElement = true;
			if(XMLNode != null)
			{
				// nur Token elements haben Styling-Informationen ueber Style-Attribute
				if(
					XMLNode.Name == "mi"
					|| XMLNode.Name == "mo"
					|| XMLNode.Name == "mn"
					|| XMLNode.Name == "ms"
					|| XMLNode.Name == "mtext")
				{
					if(XMLNode.Attributes != null )
					{
						try
						{
							attributesCount = XMLNode.Attributes.Count;
							if(attributesCount>0)
							{
								int i;
								for(i=0;i<attributesCount;i++)
								{
									string sStyleAttribName = "";
									sStyleAttribName = XMLNode.Attributes[i].Name.Trim().ToUpper();
									if(
										sStyleAttribName == "MATHVARIANT"
										|| sStyleAttribName == "MATHCOLOR"
										|| sStyleAttribName == "MATHBACKGROUND"
										|| sStyleAttribName == "MATHSIZE"
										)
									{
										bSomethingSet = true;
									}
									if(sStyleAttribName == "MATHVARIANT")
										bMathVariantAttribute = true;
									if(sStyleAttribName == "MATHCOLOR")
										bMathColorAttribute = true;
									if(sStyleAttribName == "MATHBACKGROUND")
										bMathBackgroundAttribute = true;
									if(sStyleAttribName == "MATHSIZE")
										bMathSizeAttribute = true;
								}
							}
						}
						catch
						{
							bCorrectNamed_BasicElement = false;
						}
					}
				}
			}

			// if declaration has no style informations, stop
			if(bSomethingSet == true)
			{
				if(bCorrectNamed_BasicElement == true)
				{
					try
					{
						CNode aAttributeOwner = new CNode();
						aAttributeOwner.mAttributes = new CAttributeList();
						int iAtts = 0;
						for(iAtts=0; iAtts<attributesCount; iAtts++)
						{
							CAttribute theAttribute = new CAttribute(XMLNode.Attributes[iAtts].Name,
								XMLNode.Attributes[iAtts].Value,
								"");
							aAttributeOwner.mAttributes.appendItem(theAttribute);
						}

						AM.CStyleAttributes toProcess_tmpStyleAttributes = AM.CAttributeManager.readStyleAttributes(aAttributeOwner);
						if(toProcess_tmpStyleAttributes != null)
						{
							toProcess_tmpStyleAttributes.bStyleRoot = true;
							aOuterStyleAttributes = new AM.CStyleAttributes();
							// die ¸bergeordneten Styles werden hier mit den Style-Attributen des aktuellen Tags vereinigt
							if(styleAttributes != null)
							{
								aAttributeOwner.styleAttributes = new AM.CStyleAttributes();
								toProcess_tmpStyleAttributes.copyTo(aAttributeOwner.styleAttributes);

								aOuterStyleAttributes			= aAttributeOwner.getResulting_StyleAttributes(styleAttributes);
							}
							else
							{
								toProcess_tmpStyleAttributes.copyTo(aOuterStyleAttributes);
							}
							aOuterStyleAttributes.bStyleRoot				= true;
						}
						if(bMathSizeAttribute)
						{
							XMLNode.Attributes.RemoveNamedItem("mathsize","");
						}
						if(bMathVariantAttribute)
						{
							XMLNode.Attributes.RemoveNamedItem("mathvariant","");
						}
						if(bMathColorAttribute)
						{
							XMLNode.Attributes.RemoveNamedItem("mathcolor","");
						}
						if(bMathBackgroundAttribute)
						{
							XMLNode.Attributes.RemoveNamedItem("mathbackground","");
						}
					}
					catch
					{
					}
				}
			}
			return aOuterStyleAttributes;
		}
		/// <summary>
		/// Reduces each run of blanks to a single blank.
		/// </summary>
		private string TrimWhitespace(string sText)
		{
			string sResult = "";
			int iLength = 0;
			iLength = sText.Length;
			int iChar = 0;
			while(iChar < iLength)
			{
				sResult += sText[iChar];
				if(sText[iChar] == ' ')
				{
					iChar++;
					while(sText[iChar] == ' ' && iChar < iLength)
					{
						iChar++;
					}
				}
				else
				{
					iChar++;
				}
			}
			return sResult;
		}
		/// <summary>
		/// True for the html blocks that hold running text: p, pre, h1 to h6, li, td and caption.
		/// Loading creates whitespace nodes only in these, and saving wraps style elements around
		/// children only in these.
		/// </summary>
		public bool IsHTMLParagraphLikeNode()
		{
			if(this.mType.Namespace == enumNamespace.html)
			{
				if(this.mType.MathML_Type == enumType.h_p
					|| this.mType.MathML_Type == enumType.h_pre
					|| this.mType.MathML_Type == enumType.h_h1
					|| this.mType.MathML_Type == enumType.h_h2
					|| this.mType.MathML_Type == enumType.h_h3
					|| this.mType.MathML_Type == enumType.h_h4
					|| this.mType.MathML_Type == enumType.h_h5
					|| this.mType.MathML_Type == enumType.h_h6
					|| this.mType.MathML_Type == enumType.h_li
					|| this.mType.MathML_Type == enumType.h_td
					|| this.mType.MathML_Type == enumType.h_caption)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// True when the parent is an h1 to h6 whose HTML_HeaderLevel has been set, which happens
		/// in renderSize, so before the first render it gives false. isSpan and
		/// getResulting_StyleAttributes use it to treat text inside headings relative to the
		/// heading's own style.
		/// </summary>
		public bool IsParentSectionHeading()
		{
			if(this.parentNode != null
				&& this.parentNode.mType.Namespace == enumNamespace.html
				&& this.parentNode.HTML_HeaderLevel > 0)
			{
				if(this.parentNode.mType.MathML_Type == enumType.h_h1
					|| this.parentNode.mType.MathML_Type == enumType.h_h2
					|| this.parentNode.mType.MathML_Type == enumType.h_h3
					|| this.parentNode.mType.MathML_Type == enumType.h_h4
					|| this.parentNode.mType.MathML_Type == enumType.h_h5
					|| this.parentNode.mType.MathML_Type == enumType.h_h6)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region saving
		//-----------------------------------------------------------------
		// save to xml
		//-----------------------------------------------------------------
		public void saveToXML(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode XMLNode, CMathEntityCollection mEntities, string sXMLEncoding, string sStylesheet, CNode selectedNode, CNode multiSelectNode, ref System.Xml.XmlNode selectionStartNode, ref System.Xml.XmlNode selectionEndNode, bool bLaTeX_Export, ref bool bVirtualEntity)
		{
			// Forwards with no selection collections, so the whole subtree is written, while still
			// recording the XML nodes for selectedNode and multiSelectNode and passing the LaTeX
			// flag on.
			saveToXML(xmlDoc, XMLNode, mEntities, sXMLEncoding, sStylesheet, (CSelection_Collection)null, (CMultiBlockSelection_Collection)null, (CMultiLineSelection_Collection)null, selectedNode, multiSelectNode, ref selectionStartNode, ref selectionEndNode, bLaTeX_Export, ref bVirtualEntity);
		}
		/// <summary>
		/// Writes the whole subtree without selection, LaTeX export or selection tracking.
		/// </summary>
		public void saveToXML(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode XMLNode, CMathEntityCollection mEntities, string sXMLEncoding, string sStylesheet, ref bool bVirtualEntity)
		{
			saveToXML(xmlDoc, XMLNode, mEntities, sXMLEncoding, sStylesheet, (CSelection_Collection)null, (CMultiBlockSelection_Collection)null, (CMultiLineSelection_Collection)null, ref bVirtualEntity);
		}
		public void saveToXML(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode XMLNode, CMathEntityCollection mEntities, string sXMLEncoding, string sStylesheet, CSelection_Collection Selection_Collection, CMultiBlockSelection_Collection MultiBlockSelection_Collection, ref bool bVirtualEntity)
		{
			saveToXML(xmlDoc, XMLNode, mEntities, sXMLEncoding, sStylesheet, Selection_Collection, MultiBlockSelection_Collection, (CMultiLineSelection_Collection)null, ref bVirtualEntity);
		}
		public void saveToXML(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode XMLNode, CMathEntityCollection mEntities, string sXMLEncoding, string sStylesheet, CSelection_Collection Selection_Collection, CMultiLineSelection_Collection MultiLineSelection_Collection, ref bool bVirtualEntity)
		{
			saveToXML(xmlDoc, XMLNode, mEntities, sXMLEncoding, sStylesheet, Selection_Collection, (CMultiBlockSelection_Collection)null, MultiLineSelection_Collection, ref bVirtualEntity);
		}
		public void saveToXML(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode XMLNode, CMathEntityCollection mEntities, string sXMLEncoding, string sStylesheet, CSelection_Collection Selection_Collection, CMultiBlockSelection_Collection MultiBlockSelection_Collection, CMultiLineSelection_Collection MultiLineSelection_Collection, ref bool bVirtualEntity)
		{
			System.Xml.XmlNode selectionStartNode = null;
			System.Xml.XmlNode selectionEndNode = null;
			saveToXML(xmlDoc, XMLNode, mEntities, sXMLEncoding, sStylesheet, Selection_Collection, MultiBlockSelection_Collection, MultiLineSelection_Collection, (CNode)null, (CNode)null, ref selectionStartNode, ref selectionEndNode, ref bVirtualEntity);
		}
		/// <summary>
		/// Writes without the LaTeX export additions.
		/// </summary>
		public void saveToXML(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode XMLNode, CMathEntityCollection mEntities, string sXMLEncoding, string sStylesheet, CSelection_Collection Selection_Collection, CMultiBlockSelection_Collection MultiBlockSelection_Collection, CMultiLineSelection_Collection MultiLineSelection_Collection, CNode selectedNode, CNode multiSelectNode, ref System.Xml.XmlNode selectionStartNode, ref System.Xml.XmlNode selectionEndNode, ref bool bVirtualEntity)
		{
			saveToXML(xmlDoc, XMLNode, mEntities, sXMLEncoding, sStylesheet, Selection_Collection, MultiBlockSelection_Collection, MultiLineSelection_Collection, selectedNode, multiSelectNode, ref selectionStartNode, ref selectionEndNode, false, ref bVirtualEntity);
		}
		/// <summary>
		/// Appends the XML for this node and its subtree to XMLNode, or makes it the document
		/// element of xmlDoc when XMLNode is null. When this node is the parent of a selection, the
		/// body of a block selection or the table of a line selection, no element is created for it
		/// and only the selected children go into XMLNode. bVirtualEntity is set when an entity
		/// marked virtual is written; selectionStartNode and selectionEndNode receive the nodes
		/// created for selectedNode and multiSelectNode.
		/// </summary>
		public void saveToXML(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode XMLNode, CMathEntityCollection mEntities, string sXMLEncoding, string sStylesheet, CSelection_Collection Selection_Collection, CMultiBlockSelection_Collection MultiBlockSelection_Collection, CMultiLineSelection_Collection MultiLineSelection_Collection, CNode selectedNode, CNode multiSelectNode, ref System.Xml.XmlNode selectionStartNode, ref System.Xml.XmlNode selectionEndNode, bool bLaTeX_Export, ref bool bVirtualEntity)
		{
			if(this.mType.MathML_Type == enumType.h_CDATA)
			{
				XmlCDataSection aCDATA = xmlDoc.CreateCDataSection(this.text);
				XMLNode.AppendChild(aCDATA);
				return;
			}
			if(this.mType.MathML_Type == enumType.h_COMMENT)
			{
				XmlComment aComment = xmlDoc.CreateComment(this.text);
				XMLNode.AppendChild(aComment);
				return;
			}
			XmlNode newNode = null;
			XmlNode textNode = null;
			bool bSelectionRoot = false;
			bool bMultiBlockRoot = false;
			bool bMultiLineRoot = false;
			if(Selection_Collection != null && this == Selection_Collection.m_parentNode)
			{
				bSelectionRoot = true;
				newNode = XMLNode;
			}
			else if(MultiBlockSelection_Collection != null && this == MultiBlockSelection_Collection.bodyNode)
			{
				bMultiBlockRoot = true;
				newNode = XMLNode;
			}
			else if(MultiLineSelection_Collection != null && this == MultiLineSelection_Collection.TABLE_Node)
			{
				bMultiLineRoot = true;
				newNode = XMLNode;
			}
			if(this.mType == null)
				return;

			if(!bSelectionRoot && !bMultiBlockRoot && !bMultiLineRoot)
			{
				// Entities become entity references by name, whitespace nodes a blank (a no-break
				// space when alone in a td), nbsp nodes a no-break space, newLine a br inside p,
				// caption and headings and a line feed elsewhere, and words their text cut to the
				// selection. Everything else becomes an element, li for list items, with its text
				// as a child unless it is a glyph.
				if(this.mType.MathML_Type == enumType.s4s_entity)
				{
					try
					{
						if(this.m_Entity != null && this.m_Entity.VirtualEntity)
						{
							bVirtualEntity = true;
						}
					}
					catch
					{
					}
					newNode = xmlDoc.CreateNode(XmlNodeType.EntityReference, this.nodeName, this.namespaceURI);
				}
				else if(this.mType.xmlTag != null && this.mType.xmlTag.Length > 0)
				{
					if(this.mType.MathML_Type == enumType.s4s_whiteSpace)
					{
						if(this.parentNode != null && this.parentNode.mType.MathML_Type == enumType.h_td && this.parentNode.childCount == 1)
						{
							newNode = CreateNonBreakingSpace(xmlDoc);
						}
						else
						{
							newNode = xmlDoc.CreateTextNode(" ");
						}
					}
					else if(this.mType.MathML_Type == enumType.s4s_whiteSpace_nbsp)
					{
						string sNbsp = "";
						sNbsp += System.Convert.ToChar(160);
						newNode = xmlDoc.CreateTextNode(sNbsp);
					}
					else if(this.mType.MathML_Type == enumType.s4s_newLine)
					{
						if(this.parentNode != null
							&& (this.parentNode.mType.MathML_Type == enumType.h_p
							|| this.parentNode.mType.MathML_Type == enumType.h_caption
							|| this.parentNode.mType.MathML_Type == enumType.h_h1
							|| this.parentNode.mType.MathML_Type == enumType.h_h2
							|| this.parentNode.mType.MathML_Type == enumType.h_h3
							|| this.parentNode.mType.MathML_Type == enumType.h_h4
							|| this.parentNode.mType.MathML_Type == enumType.h_h5
							|| this.parentNode.mType.MathML_Type == enumType.h_h6))
						{
							newNode = xmlDoc.CreateNode(XmlNodeType.Element, "br", "http://www.w3.org/1999/xhtml");
						}
						else
						{
							newNode = xmlDoc.CreateTextNode("\n");
						}
					}
					else if(this.mType.MathML_Type == enumType.s4s_word)
					{
						string sWord = this.text;
						if(sWord.Length > 0)
						{
							sWord = getSelectedText(sWord, Selection_Collection);
							newNode = xmlDoc.CreateTextNode(sWord);
						}
						else
						{
							newNode = null;
						}
					}
					else
					{
						if(this.itemList > 0)
						{
							newNode = xmlDoc.CreateNode(XmlNodeType.Element, "li", this.namespaceURI);
						}
						else
						{
							newNode = xmlDoc.CreateNode(XmlNodeType.Element, this.mType.xmlTag, this.namespaceURI);
						}
						if((this.mType.MathML_Type == enumType.m_literal || this.mType.MathML_Type == enumType.m_text)
							&& newNode != null && this.text != null && this.text.Length > 0)
						{
							textNode = xmlDoc.CreateTextNode(getSelectedText(this.text, Selection_Collection));
							newNode.AppendChild(textNode);
						}
						else if(this.mType.MathML_Type != enumType.m_glyph && newNode != null && this.text != null && this.text.Length > 0)
						{
							textNode = xmlDoc.CreateTextNode(getSelectedText(this.text, Selection_Collection));
							newNode.AppendChild(textNode);
						}
					}
				}
			}

			// Empty words and types without a tag produce no XML node, and nothing below them is
			// written.
			if(newNode == null)
				return;

			try
			{
				if(selectedNode != null && this == selectedNode)
				{
					selectionStartNode = newNode;
				}
				if(multiSelectNode != null && this == multiSelectNode)
				{
					selectionEndNode = newNode;
				}
			}
			catch
			{
			}

			// For the root, a document with the requested encoding declaration and a placeholder
			// root element is loaded, and the placeholder is replaced by the new node. "UTF-16"
			// and "UTF-8" give fixed declarations, any other non-empty name is inserted as given,
			// and an empty one gives a declaration without encoding.
			if(XMLNode == null)
			{
				// root node: create the document
				string sXmlDeclaration = "";
				if(sXMLEncoding == "UTF-16")
				{
					sXmlDeclaration = "<?xml version='1.0' encoding='UTF-16'?>";
				}
				else if(sXMLEncoding == "UTF-8")
				{
					sXmlDeclaration = "<?xml version='1.0' encoding='UTF-8'?>";
				}
				else if(sXMLEncoding.Length > 0)
				{
					sXmlDeclaration = "<?xml version='1.0' encoding='" + sXMLEncoding + "'?>";
				}
				else
				{
					sXmlDeclaration = "<?xml version='1.0'?>";
				}
				sXmlDeclaration += "<root/>";
				xmlDoc.LoadXml(sXmlDeclaration);
				if(this.mType.MathML_Type == enumType.m_window && this.mathML_DisplayStyle)
				{
					XmlAttribute aDisplayAttribute = xmlDoc.CreateAttribute("", "display", "");
					aDisplayAttribute.Value = "block";
					newNode.Attributes.Append(aDisplayAttribute);
				}
				if(this.mAttributes != null)
				{
					this.mAttributes.reset();
					CAttribute theAttribute = this.mAttributes.getNextAttribute();
					while(theAttribute != null)
					{
						// The xmlns attribute, system attributes and any attribute whose name
						// starts with "s4s" are internal and are not written.
						if(theAttribute.name != "xmlns" && !theAttribute.bSystem)
						{
							bool bSystemAttribute = false;
							if(theAttribute.name.Length >= 3 && theAttribute.name.Substring(0,3) == "s4s")
							{
								bSystemAttribute = true;
							}
							if(!bSystemAttribute)
							{
								try
								{
									XmlAttribute aXmlAttribute = xmlDoc.CreateAttribute("", theAttribute.name, theAttribute.ns);
									aXmlAttribute.Value = theAttribute.val;
									newNode.Attributes.Append(aXmlAttribute);
								}
								catch
								{
								}
							}
						}
						theAttribute = this.mAttributes.getNextAttribute();
					}
				}
				xmlDoc.ReplaceChild(newNode, xmlDoc.DocumentElement);
			}
			else if(!bSelectionRoot && !bMultiBlockRoot && !bMultiLineRoot)
			{
				// Every mtable is written with its computed displaystyle, for example
				// displaystyle="true" inside a display equation.
				if(this.mType != null && this.mType.MathML_Type == enumType.m_table)
				{
					try
					{
						XmlAttribute aDisplayStyleAttribute = xmlDoc.CreateAttribute("displaystyle");
						aDisplayStyleAttribute.Value = System.Xml.XmlConvert.ToString(this.mathML_DisplayStyle);
						newNode.Attributes.Append(aDisplayStyleAttribute);
					}
					catch
					{
					}
				}
				if(this.mAttributes != null)
				{
					this.mAttributes.reset();
					CAttribute theAttribute = this.mAttributes.getNextAttribute();
					while(theAttribute != null)
					{
						bool bSystemAttribute = false;
						// On headings, td and caption, numbering attributes are written as a span
						// before the content: its class is the attribute name with underscores
						// turned into hyphens, and its text the number followed by two no-break
						// spaces except for equation numbers. So s4s_section_number "2.1" becomes
						// a span of class "s4s-section-number" holding "2.1" and two no-break
						// spaces.
						if(this.mType.MathML_Type == enumType.h_h1
							|| this.mType.MathML_Type == enumType.h_h2
							|| this.mType.MathML_Type == enumType.h_h3
							|| this.mType.MathML_Type == enumType.h_h4
							|| this.mType.MathML_Type == enumType.h_h5
							|| this.mType.MathML_Type == enumType.h_h6
							|| this.mType.MathML_Type == enumType.h_td
							|| this.mType.MathML_Type == enumType.h_caption)
						{
							if(theAttribute.name == "s4s_section_number"
								|| theAttribute.name == "s4s_figure_number"
								|| theAttribute.name == "s4s_equation_number"
								|| theAttribute.name == "s4s_table_number")
							{
								// numbering is written as span
								try
								{
									XmlNode aNumberSpan = xmlDoc.CreateNode(XmlNodeType.Element, "span", this.namespaceURI);
									XmlAttribute aClassAttribute = xmlDoc.CreateAttribute("", "class", "");
									aClassAttribute.Value = theAttribute.name.Replace("_", "-");
									aNumberSpan.Attributes.Append(aClassAttribute);
									string sNumber = theAttribute.val;
									if(theAttribute.name != "s4s_equation_number")
									{
										sNumber += System.Convert.ToChar(160);
										sNumber += System.Convert.ToChar(160);
									}
									XmlText aNumberText = xmlDoc.CreateTextNode(sNumber);
									aNumberSpan.AppendChild(aNumberText);
									newNode.AppendChild(aNumberSpan);
								}
								catch
								{
								}
							}
						}
						if(theAttribute.name != "xmlns" && !theAttribute.bSystem)
						{
							if(theAttribute.name.Length >= 3 && theAttribute.name.Substring(0,3) == "s4s")
							{
								bSystemAttribute = true;
							}
							if(!bSystemAttribute)
							{
								bool bWriteAttribute = true;
								try
								{
									// The class "multiline" is written only for an mtable at level
									// 1 that has no siblings and whose first child is an mtr with
									// exactly one cell.
									if(theAttribute.name == "class" && theAttribute.val == "multiline")
									{
										if(this.level != 1
											|| this.mType.MathML_Type != enumType.m_table
											|| this.firstChild == null
											|| this.firstChild.mType.MathML_Type != enumType.m_tr
											|| this.firstChild.childCount != 1
											|| this.nextSibling != null
											|| this.previousSibling != null)
										{
											bWriteAttribute = false;
										}
									}
								}
								catch
								{
								}
								if(bWriteAttribute)
								{
									// A theorem title on a list item goes onto the ancestor of
									// XMLNode that sits directly under body, the outermost list
									// element, rather than onto the li.
									if(newNode.NodeType == XmlNodeType.Element
										&& newNode.Name == "li"
										&& theAttribute.name == "title"
										&& theAttribute.val.Length > 15
										&& theAttribute.val.Substring(0,15) == "s4s-environment")
									{
										// theorem title of a list item goes to the list block below the body
										try
										{
											XmlNode aBlockNode = XMLNode;
											while(aBlockNode.ParentNode != null
												&& (aBlockNode.ParentNode.NodeType != XmlNodeType.Element || aBlockNode.ParentNode.Name != "body"))
											{
												aBlockNode = aBlockNode.ParentNode;
											}
											if(aBlockNode.ParentNode.NodeType == XmlNodeType.Element && aBlockNode.ParentNode.Name == "body")
											{
												XmlAttribute aTitleAttribute = xmlDoc.CreateAttribute("", theAttribute.name, theAttribute.ns);
												aTitleAttribute.Value = theAttribute.val;
												aBlockNode.Attributes.Append(aTitleAttribute);
											}
										}
										catch
										{
										}
									}
									else
									{
										XmlAttribute aXmlAttribute = xmlDoc.CreateAttribute("", theAttribute.name, theAttribute.ns);
										aXmlAttribute.Value = theAttribute.val;
										newNode.Attributes.Append(aXmlAttribute);
									}
								}
							}
						}
						theAttribute = this.mAttributes.getNextAttribute();
					}
				}
				//---------------------------------------
				// LaTeX-Export: column definition of tables
				//---------------------------------------
				try
				{
					// For LaTeX export, the body of a top-level html table that is not an equation
					// block, an equation array or a figure gets a column description in its class,
					// built from the table matrix of the layout. Each column adds "@" and then "X"
					// for a flexible column, "l" for a narrow one, or a p{...} width; a wide first
					// column and a narrow second one give "s4s-tabularx-@X@l".
					if(bLaTeX_Export
						&& this.mType != null
						&& this.layout != null
						&& this.mType.MathML_Type == enumType.h_tbody
						&& this.parentNode != null
						&& this.parentNode.mType != null
						&& this.parentNode.mType.MathML_Type == enumType.h_table
						&& this.parentNode.level == 2)
					{
						if(this.parentNode.Class == ""
							|| (!IsEquationArrayBlock(this.parentNode) && !IsEquationBlock(this.parentNode) && this.parentNode.Class != "s4s-figure"))
						{
							HTMLMatrix.CHTMLMatrix aMat = null;
							aMat = ((CHTMLTable) this.layout).m_Matrix;
							if(aMat != null)
							{
								// The widest column without a defined width is always flexible;
								// any other column without a width is flexible when it reaches 80
								// percent of that widest width or of the width sum, or twice its
								// own column width, and "l" otherwise.
								int iWidestCol = 0;
								int iMaxColWidth = 0;
								for(int iCol = 0; iCol < aMat.colCount; iCol++)
								{
									if(!aMat.m_bColDefWidth[iCol] && aMat.m_ColMaxWidth[iCol] > iMaxColWidth)
									{
										iWidestCol = iCol;
										iMaxColWidth = aMat.m_ColMaxWidth[iCol];
									}
								}
								string sColDef = "";
								bool bOnlyPercentageCols = true;
								for(int iCol = 0; iCol < aMat.colCount; iCol++)
								{
									sColDef += "@";
									try
									{
										// A percentage column is flexible when it is the last of
										// several columns that all had percentages, or below 1
										// percent; 100 percent or more fills the text width in a
										// single-column table. A pixel width, or one without unit,
										// is converted to inches at 96 pixels per inch, so 192 px
										// gives p{2in}; other units are copied as written. An
										// exception for a column gives "X".
										if(aMat.m_TableWidth.m_cols[iCol].percentage > 0)
										{
											if(iCol == aMat.colCount-1 && bOnlyPercentageCols && aMat.colCount > 1)
											{
												sColDef += "X";
											}
											else
											{
												int iPercentage = 0;
												int iColCount = 0;
												iColCount = aMat.m_ColMaxWidth.Length;
												iPercentage = aMat.m_TableWidth.m_cols[iCol].percentage;
												if(iPercentage >= 100)
												{
													if(aMat.colCount == 1)
													{
														sColDef = sColDef + "p{\\textwidth-" + iColCount.ToString() + "\\tabcolsep}";
													}
													else
													{
														sColDef += "X";
														bOnlyPercentageCols = false;
													}
												}
												else if(iPercentage < 1)
												{
													sColDef += "X";
													bOnlyPercentageCols = false;
												}
												else
												{
													decimal dPercentage = (decimal) iPercentage;
													dPercentage /= new decimal(100);
													string sPercentage = dPercentage.ToString("");
													sPercentage = sPercentage.Replace(",", ".");
													sColDef = sColDef + "p{" + sPercentage + "%}";
												}
											}
										}
										else if(aMat.m_TableWidth.m_cols[iCol].fixedWidth > 0)
										{
											bOnlyPercentageCols = false;
											if(aMat.m_TableWidth.m_cols[iCol].Unit == "px" || aMat.m_TableWidth.m_cols[iCol].Unit == "")
											{
												double dPixel = 0;
												double dInch = 0;
												double dDpi = 96;
												string sInch = "";
												try
												{
													string sAmount = aMat.m_TableWidth.m_cols[iCol].Unit_Amount;
													sAmount = sAmount.Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
													sAmount = sAmount.Replace(",", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
													dPixel = System.Convert.ToDouble(sAmount);
												}
												catch
												{
												}
												try
												{
													dInch = dPixel / dDpi;
												}
												catch
												{
												}
												try
												{
													sInch = dInch.ToString();
													sInch = sInch.Replace(",", ".");
												}
												catch
												{
												}
												sColDef = sColDef + "p{" + sInch + "in}";
											}
											else
											{
												sColDef = sColDef + "p{" + aMat.m_TableWidth.m_cols[iCol].Unit_Amount + aMat.m_TableWidth.m_cols[iCol].Unit + "}";
											}
										}
										else if(iCol == iWidestCol
											|| aMat.m_ColMaxWidth[iCol] >= iMaxColWidth * 0.8
											|| aMat.m_ColMaxWidth[iCol] >= aMat.m_ColWidthSum * 0.8
											|| aMat.m_ColMaxWidth[iCol] >= 2 * aMat.m_ColWidth[iCol])
										{
											bOnlyPercentageCols = false;
											sColDef += "X";
										}
										else
										{
											bOnlyPercentageCols = false;
											sColDef += "l";
										}
									}
									catch
									{
										sColDef += "X";
									}
								}
								XmlAttribute aTabularxAttribute = xmlDoc.CreateAttribute("", "class", "");
								aTabularxAttribute.Value = "s4s-tabularx-" + sColDef;
								if(newNode.NodeType == XmlNodeType.Element && newNode.Name == "tbody")
								{
									newNode.Attributes.Append(aTabularxAttribute);
								}
							}
						}
					}
				}
				catch
				{
				}
				// A math element in display style is marked display="block".
				if(this.mType.MathML_Type == enumType.m_window && this.mathML_DisplayStyle)
				{
					XmlAttribute aDisplayAttribute = xmlDoc.CreateAttribute("", "display", "");
					aDisplayAttribute.Value = "block";
					newNode.Attributes.Append(aDisplayAttribute);
				}
				try
				{
					// When the layout of munder, mover or munderover is not the matching under or
					// over layout class, the element gets the class "movelimits" for LaTeX export.
					if(bLaTeX_Export && this.layout != null)
					{
						if((this.mType.MathML_Type == enumType.m_under && this.layout.GetType() != typeof(CUnder))
							|| (this.mType.MathML_Type == enumType.m_over && this.layout.GetType() != typeof(COver))
							|| (this.mType.MathML_Type == enumType.m_underover && this.layout.GetType() != typeof(CUnderOver)))
						{
							XmlAttribute aMoveLimitsAttribute = xmlDoc.CreateAttribute("", "class", "");
							aMoveLimitsAttribute.Value = "movelimits";
							newNode.Attributes.Append(aMoveLimitsAttribute);
						}
					}
				}
				catch
				{
				}
				// An empty script element gets an empty comment child so it is not written as a
				// self-closing tag.
				if(this.mType.MathML_Type == enumType.h_script)
				{
					try
					{
						if(this.firstChild == null)
						{
							XmlComment aEmptyComment = xmlDoc.CreateComment("");
							newNode.AppendChild(aEmptyComment);
						}
					}
					catch
					{
					}
				}
				// A table aligned centre or right through s4s_align is wrapped in a div with the
				// matching class, and a title starting with "s4s-" moves from the table to that
				// div, the same form loading reads back.
				if(this.mType.MathML_Type == enumType.h_table)
				{
					string sAlign = "";
					if(this.mAttributes != null)
					{
						CAttribute aAlignAttribute = this.mAttributes.getNamedAttribute("s4s_align");
						if(aAlignAttribute != null)
						{
							sAlign = aAlignAttribute.val;
						}
						sAlign = sAlign.Trim().ToUpper();
					}
					if(sAlign == "CENTER" || sAlign == "RIGHT")
					{
						XmlNode aDivNode = xmlDoc.CreateNode(XmlNodeType.Element, "div", this.namespaceURI);
						XmlAttribute aDivClassAttribute = xmlDoc.CreateAttribute("", "class", "");
						if(sAlign == "CENTER")
							aDivClassAttribute.Value = "s4s-table-center";
						else
							aDivClassAttribute.Value = "s4s-table-right";
						aDivNode.Attributes.Append(aDivClassAttribute);
						aDivNode.AppendChild(newNode);
						XmlNode aTitleAttribute = null;
						aTitleAttribute = newNode.Attributes.GetNamedItem("title", "");
						if(aTitleAttribute != null && aTitleAttribute.Value.Length > 4 && aTitleAttribute.Value.Substring(0,4) == "s4s-")
						{
							aDivNode.Attributes.SetNamedItem(aTitleAttribute.Clone());
							newNode.Attributes.RemoveNamedItem("title");
						}
						XMLNode.AppendChild(aDivNode);
					}
					else
					{
						XMLNode.AppendChild(newNode);
					}
				}
				else
				{
					XMLNode.AppendChild(newNode);
				}
			}

			// Children are written when the node has any, or when it takes part in a selection, in
			// which case the list comes from the selection collections instead of getChildNodes; a
			// partly selected first or last block whose selection is empty writes no children.
			if((Selection_Collection != null && this == Selection_Collection.m_parentNode)
				|| (MultiBlockSelection_Collection != null && this == MultiBlockSelection_Collection.bodyNode)
				|| (MultiBlockSelection_Collection != null && MultiBlockSelection_Collection.first_SelectionCollection != null && this == MultiBlockSelection_Collection.first_SelectionCollection.m_parentNode)
				|| (MultiBlockSelection_Collection != null && MultiBlockSelection_Collection.last_SelectionCollection != null && this == MultiBlockSelection_Collection.last_SelectionCollection.m_parentNode)
				|| (MultiLineSelection_Collection != null && this == MultiLineSelection_Collection.TABLE_Node)
				|| (MultiLineSelection_Collection != null && this.parentNode != null && this.parentNode == MultiLineSelection_Collection.TABLE_Node)
				|| (MultiLineSelection_Collection != null && MultiLineSelection_Collection.first_SelectionCollection != null && this == MultiLineSelection_Collection.first_SelectionCollection.m_parentNode)
				|| (MultiLineSelection_Collection != null && MultiLineSelection_Collection.last_SelectionCollection != null && this == MultiLineSelection_Collection.last_SelectionCollection.m_parentNode)
				|| this.hasChildNodes())
			{
				CNodeList nodes = null;
				if(Selection_Collection != null && this == Selection_Collection.m_parentNode)
				{
					nodes = Selection_Collection.m_nodes;
				}
				else if(MultiBlockSelection_Collection != null && this == MultiBlockSelection_Collection.bodyNode)
				{
					nodes = MultiBlockSelection_Collection.GetBlockNodeList();
				}
				else if(MultiBlockSelection_Collection != null && this == MultiBlockSelection_Collection.first_blockNode)
				{
					if(MultiBlockSelection_Collection.first_SelectionCollection != null && MultiBlockSelection_Collection.first_SelectionCollection.m_nodes.Length > 0)
					{
						nodes = MultiBlockSelection_Collection.first_SelectionCollection.m_nodes;
						Selection_Collection = MultiBlockSelection_Collection.first_SelectionCollection;
					}
					else
					{
						return;
					}
				}
				else if(MultiBlockSelection_Collection != null && this == MultiBlockSelection_Collection.last_blockNode)
				{
					if(MultiBlockSelection_Collection.last_SelectionCollection != null && MultiBlockSelection_Collection.last_SelectionCollection.m_nodes.Length > 0)
					{
						nodes = MultiBlockSelection_Collection.last_SelectionCollection.m_nodes;
						Selection_Collection = MultiBlockSelection_Collection.last_SelectionCollection;
					}
					else
					{
						return;
					}
				}
				else if(MultiLineSelection_Collection != null && this == MultiLineSelection_Collection.TABLE_Node)
				{
					nodes = MultiLineSelection_Collection.Get_TR_BlockNodeList();
				}
				else if(MultiLineSelection_Collection != null && this == MultiLineSelection_Collection.first_TR_blockNode)
				{
					if(MultiLineSelection_Collection.first_SelectionCollection != null && MultiLineSelection_Collection.first_SelectionCollection.m_nodes.Length > 0)
					{
						nodes = this.getChildNodes();
					}
					else
					{
						return;
					}
				}
				else if(MultiLineSelection_Collection != null && this.parentNode != null && this.parentNode == MultiLineSelection_Collection.first_TR_blockNode)
				{
					if(MultiLineSelection_Collection.first_SelectionCollection != null && MultiLineSelection_Collection.first_SelectionCollection.m_nodes.Length > 0)
					{
						nodes = MultiLineSelection_Collection.first_SelectionCollection.m_nodes;
						Selection_Collection = MultiLineSelection_Collection.first_SelectionCollection;
					}
					else
					{
						return;
					}
				}
				else if(MultiLineSelection_Collection != null && this == MultiLineSelection_Collection.last_TR_blockNode)
				{
					if(MultiLineSelection_Collection.last_SelectionCollection != null && MultiLineSelection_Collection.last_SelectionCollection.m_nodes.Length > 0)
					{
						nodes = this.getChildNodes();
					}
					else
					{
						return;
					}
				}
				else if(MultiLineSelection_Collection != null && this.parentNode == MultiLineSelection_Collection.last_TR_blockNode)
				{
					if(MultiLineSelection_Collection.last_SelectionCollection != null && MultiLineSelection_Collection.last_SelectionCollection.m_nodes.Length > 0)
					{
						nodes = MultiLineSelection_Collection.last_SelectionCollection.m_nodes;
						Selection_Collection = MultiLineSelection_Collection.last_SelectionCollection;
					}
					else
					{
						return;
					}
				}
				else
				{
					nodes = this.getChildNodes();
				}

				// currentParent is where the next child goes; list elements and style wrappers are
				// opened below newNode by openNode and closed by closeNode, each kind with its own
				// depth counter, so closeNode only leaves elements of the kind it counts.
				nodes.reset();
				CNode theChild = nodes.getNextNode();
				int iStyleDepth = 0;
				bool bOpenStyle = false;
				bool bCloseStyle = false;
				bool bChangeStyle = false;
				XmlNode currentParent = newNode;
				XmlNode aStyleNode = null;
				int iListDepth = 0;
				bool bContinue = true;
				while(theChild != null && bContinue)
				{
					bOpenStyle = false;
					bCloseStyle = false;
					bChangeStyle = false;
					//---------------------------------------
					// item lists
					//---------------------------------------
					if((theChild.itemList > 0 && bMultiBlockRoot && MultiBlockSelection_Collection != null && MultiBlockSelection_Collection.parentNodes != null && theChild == MultiBlockSelection_Collection.parentNodes.getNodebyIndex(0))
						|| (theChild.itemList > 0 && bSelectionRoot && Selection_Collection != null && Selection_Collection.m_nodes != null && theChild == Selection_Collection.m_nodes.getNodebyIndex(0)))
					{
						iListDepth = 0;
						for(int iList = 0; iList < theChild.itemList; iList++)
						{
							openNode(ref currentParent, createListNode(xmlDoc, theChild.itemListNum > 0, theChild.namespaceURI), ref iListDepth);
						}
					}
					else if(theChild.itemList > 0 || (theChild.previousSibling != null && theChild.previousSibling.itemList > 0))
					{
						try
						{
							if(theChild.previousSibling == null)
							{
								if(theChild.itemList > 0)
								{
									for(int iList = 0; iList < theChild.itemList; iList++)
									{
										openNode(ref currentParent, createListNode(xmlDoc, theChild.itemListNum > 0, theChild.namespaceURI), ref iListDepth);
									}
								}
							}
							else if(theChild.itemList > theChild.previousSibling.itemList)
							{
								for(int iList = 0; iList < theChild.itemList - theChild.previousSibling.itemList; iList++)
								{
									openNode(ref currentParent, createListNode(xmlDoc, theChild.itemListNum > 0, theChild.namespaceURI), ref iListDepth);
								}
							}
							else if(theChild.itemList < theChild.previousSibling.itemList)
							{
								// Closing stops below the html element; after closing, the
								// previous item of the same depth decides whether the current list
								// must be swapped for the other kind.
								for(int iList = 0; iList < theChild.previousSibling.itemList - theChild.itemList && canCloseList(currentParent); iList++)
								{
									closeNode(ref currentParent, ref iListDepth);
								}
								CNode prevSameLevelNode = theChild.previousSibling;
								while(prevSameLevelNode != null && prevSameLevelNode.itemList > theChild.itemList)
								{
									prevSameLevelNode = prevSameLevelNode.previousSibling;
								}
								if(prevSameLevelNode != null && prevSameLevelNode != theChild && prevSameLevelNode.itemList == theChild.itemList)
								{
									if(prevSameLevelNode.itemListNum > 0 && theChild.itemListNum == 0)
									{
										if(canCloseList(currentParent))
										{
											closeNode(ref currentParent, ref iListDepth);
											openNode(ref currentParent, createListNode(xmlDoc, false, theChild.namespaceURI), ref iListDepth);
										}
									}
									else if(prevSameLevelNode.itemListNum == 0 && theChild.itemListNum > 0 && canCloseList(currentParent))
									{
										closeNode(ref currentParent, ref iListDepth);
										openNode(ref currentParent, createListNode(xmlDoc, true, theChild.namespaceURI), ref iListDepth);
									}
								}
								else if(currentParent.Name == "ul" && theChild.itemListNum > 0)
								{
									if(canCloseList(currentParent))
									{
										closeNode(ref currentParent, ref iListDepth);
										openNode(ref currentParent, createListNode(xmlDoc, true, theChild.namespaceURI), ref iListDepth);
									}
								}
								else if(currentParent.Name == "ol" && theChild.itemListNum == 0 && canCloseList(currentParent))
								{
									closeNode(ref currentParent, ref iListDepth);
									openNode(ref currentParent, createListNode(xmlDoc, false, theChild.namespaceURI), ref iListDepth);
								}
							}
							else if(theChild.itemList > 0
								&& theChild.itemList == theChild.previousSibling.itemList
								&& theChild.previousSibling.itemListNum == 0
								&& theChild.itemListNum > 0)
							{
								if(canCloseList(currentParent))
								{
									closeNode(ref currentParent, ref iListDepth);
									openNode(ref currentParent, createListNode(xmlDoc, true, theChild.namespaceURI), ref iListDepth);
								}
							}
							else if(theChild.itemList > 0
								&& theChild.itemList == theChild.previousSibling.itemList
								&& theChild.previousSibling.itemListNum > 0
								&& theChild.itemListNum == 0
								&& canCloseList(currentParent))
							{
								closeNode(ref currentParent, ref iListDepth);
								openNode(ref currentParent, createListNode(xmlDoc, false, theChild.namespaceURI), ref iListDepth);
							}
						}
						catch
						{
						}
					}
					//---------------------------------------
					// text styles
					//---------------------------------------
					if(this.IsHTMLParagraphLikeNode())
					{
						if(Selection_Collection != null && theChild == Selection_Collection.firstNode)
						{
							if(theChild.isStyle())
								bOpenStyle = true;
						}
						else if(theChild.previousSibling == null)
						{
							if(theChild.isStyle())
								bOpenStyle = true;
						}
						else if(!theChild.isSameStyle(theChild.previousSibling))
						{
							if(theChild.isStyle() && theChild.previousSibling.isStyle())
							{
								bChangeStyle = true;
							}
							else
							{
								if(theChild.previousSibling.isStyle())
									bCloseStyle = true;
								if(theChild.isStyle())
									bOpenStyle = true;
							}
						}
						// On a change the link and class span are closed first, then em and strong
						// are adjusted, then the style span; reopenSharedStyles closes the
						// wrappers inside the old span and reopens those that continue.
						if(bChangeStyle)
						{
							CNode prevNode = theChild.previousSibling;
							if(prevNode.isLink())
								closeNode(ref currentParent, ref iStyleDepth);
							if(prevNode.isSpanClass())
								closeNode(ref currentParent, ref iStyleDepth);
							if(!theChild.isItalic() && prevNode.isItalic())
								closeNode(ref currentParent, ref iStyleDepth);
							if(theChild.isItalic() && !prevNode.isItalic())
								openNode(ref currentParent, xmlDoc.CreateNode(XmlNodeType.Element, "em", this.namespaceURI), ref iStyleDepth);
							if(!theChild.isBold() && prevNode.isBold())
							{
								if(theChild.isItalic() && prevNode.isItalic())
								{
									closeNode(ref currentParent, ref iStyleDepth);
									closeNode(ref currentParent, ref iStyleDepth);
									openNode(ref currentParent, xmlDoc.CreateNode(XmlNodeType.Element, "em", this.namespaceURI), ref iStyleDepth);
								}
								else
								{
									closeNode(ref currentParent, ref iStyleDepth);
								}
							}
							if(theChild.isBold() && !prevNode.isBold())
								openNode(ref currentParent, xmlDoc.CreateNode(XmlNodeType.Element, "strong", this.namespaceURI), ref iStyleDepth);
							if(!theChild.isSpan() && prevNode.isSpan())
							{
								reopenSharedStyles(xmlDoc, ref currentParent, ref iStyleDepth, theChild);
							}
							else if(theChild.isSpan() && !prevNode.isSpan())
							{
								openNode(ref currentParent, CreateSpan(xmlDoc, theChild), ref iStyleDepth);
							}
							else if(theChild.isSpan() && prevNode.isSpan() && !theChild.isSameSpan(prevNode))
							{
								reopenSharedStyles(xmlDoc, ref currentParent, ref iStyleDepth, theChild);
								openNode(ref currentParent, CreateSpan(xmlDoc, theChild), ref iStyleDepth);
							}
							if(theChild.isLink())
								openNode(ref currentParent, createLinkNode(xmlDoc, theChild), ref iStyleDepth);
							if(theChild.isSpanClass())
								openNode(ref currentParent, createSpanClassNode(xmlDoc, theChild), ref iStyleDepth);
						}
						if(bOpenStyle)
						{
							if(theChild.isSpan())
							{
								aStyleNode = xmlDoc.CreateNode(XmlNodeType.Element, "span", this.namespaceURI);
								XmlAttribute aStyleAttribute = xmlDoc.CreateAttribute("", "style", "");
								string sStyle = "";
								int iStyleCount = 0;
								if(theChild.ForeColor != System.Drawing.Color.Black)
								{
									sStyle += "color:";
									sStyle += System.Drawing.ColorTranslator.ToHtml(theChild.ForeColor);
									iStyleCount++;
								}
								if(theChild.fontFamily.Length > 0)
								{
									if(iStyleCount > 0)
										sStyle += ";";
									sStyle += "font-family:";
									sStyle += theChild.fontFamily;
									iStyleCount++;
								}
								if(theChild.fontFaktor != 1)
								{
									if(iStyleCount > 0)
										sStyle += ";";
									try
									{
										sStyle += "font-size:";
										double dSize = theChild.fontFaktor * 100;
										string sSize = dSize.ToString();
										sSize = sSize.Replace(NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator, ".");
										sStyle = sStyle + sSize + "%";
									}
									catch
									{
										sStyle += "font-size:100%";
									}
									iStyleCount++;
								}
								if(theChild.isUnderline())
								{
									if(iStyleCount > 0)
										sStyle += ";";
									sStyle += "text-decoration:underline";
									iStyleCount++;
								}
								if(theChild.bgkcolor != System.Drawing.Color.White)
								{
									if(iStyleCount > 0)
										sStyle += ";";
									sStyle += "background-color:";
									sStyle += System.Drawing.ColorTranslator.ToHtml(theChild.bgkcolor);
								}
								if(sStyle.Length > 0)
								{
									aStyleAttribute.Value = sStyle;
									aStyleNode.Attributes.Append(aStyleAttribute);
								}
								openNode(ref currentParent, aStyleNode, ref iStyleDepth);
							}
							if(theChild.isBold())
								openNode(ref currentParent, xmlDoc.CreateNode(XmlNodeType.Element, "strong", this.namespaceURI), ref iStyleDepth);
							if(theChild.isItalic())
								openNode(ref currentParent, xmlDoc.CreateNode(XmlNodeType.Element, "em", this.namespaceURI), ref iStyleDepth);
							if(theChild.isSpanClass())
								openNode(ref currentParent, createSpanClassNode(xmlDoc, theChild), ref iStyleDepth);
							if(theChild.isLink())
								openNode(ref currentParent, createLinkNode(xmlDoc, theChild), ref iStyleDepth);
						}
						if(bCloseStyle)
						{
							// Counts the wrappers the previous sibling had opened, one each for
							// class span, bold, link, italic and style span, and closes that many.
							int iCloseCount = 0;
							if(theChild.previousSibling.isSpanClass())
								iCloseCount++;
							if(theChild.previousSibling.isBold())
								iCloseCount++;
							if(theChild.previousSibling.isLink())
								iCloseCount++;
							if(theChild.previousSibling.isItalic())
								iCloseCount++;
							if(theChild.previousSibling.isSpan())
								iCloseCount++;
							for(int iClose = 0; iClose < iCloseCount; iClose++)
							{
								closeNode(ref currentParent, ref iStyleDepth);
							}
						}
					}
					else if(this.mType.Namespace == enumNamespace.mathML)
					{
						if(theChild.mType.MathML_Type != enumType.s4s_entity)
						{
							if(Selection_Collection != null && theChild == Selection_Collection.firstNode)
							{
								if(theChild.isMathStyle())
									bOpenStyle = true;
							}
							else if(theChild.previousSibling == null)
							{
								if(theChild.isMathStyle())
									bOpenStyle = true;
							}
							else if(!theChild.isSameMathStyle(theChild.previousSibling))
							{
								if(theChild.isMathStyle() && theChild.previousSibling.isMathStyle())
								{
									bChangeStyle = true;
								}
								else
								{
									if(theChild.previousSibling.isMathStyle())
										bCloseStyle = true;
									if(theChild.isMathStyle())
										bOpenStyle = true;
								}
							}
						}
						if(bChangeStyle)
						{
							if(theChild.previousSibling.isMathStyle())
								closeNode(ref currentParent, ref iStyleDepth);
							bOpenStyle = true;
						}
						if(bOpenStyle && theChild.isMathStyle())
						{
							if(theChild.styleAttributes == null)
							{
								theChild.styleAttributes = new AM.CStyleAttributes();
							}
							CNode aStyleOwner = null;
							if(theChild.parentNode != null && theChild.parentNode.styleAttributes != null)
							{
								aStyleOwner = new CNode(theChild.parentNode.styleAttributes);
							}
							else
							{
								aStyleOwner = new CNode(new AM.CStyleAttributes());
							}
							XmlNode aMStyleNode = xmlDoc.CreateNode(XmlNodeType.Element, "mstyle", this.namespaceURI);
							AM.CAttributeManager.saveAttributes_Style(theChild.parentNode, aStyleOwner, theChild.styleAttributes);
							if(aStyleOwner.mAttributes != null)
							{
								aStyleOwner.mAttributes.reset();
								CAttribute aMStyleAttribute = aStyleOwner.mAttributes.getNextAttribute();
								while(aMStyleAttribute != null)
								{
									XmlAttribute aXmlAttribute = xmlDoc.CreateAttribute("", aMStyleAttribute.name, "");
									aXmlAttribute.Value = aMStyleAttribute.val;
									aMStyleNode.Attributes.Append(aXmlAttribute);
									aMStyleAttribute = aStyleOwner.mAttributes.getNextAttribute();
								}
								aStyleOwner.mAttributes.reset();
							}
							openNode(ref currentParent, aMStyleNode, ref iStyleDepth);
						}
						if(bCloseStyle && theChild.previousSibling.isMathStyle())
						{
							currentParent = currentParent.ParentNode;
							iStyleDepth--;
						}
					}
					theChild.saveToXML(xmlDoc, currentParent, mEntities, sXMLEncoding, "", Selection_Collection, MultiBlockSelection_Collection, MultiLineSelection_Collection, selectedNode, multiSelectNode, ref selectionStartNode, ref selectionEndNode, bLaTeX_Export, ref bVirtualEntity);
					theChild = nodes.getNextNode();
					// The loop stops before the last selected node when the selection ends at its
					// caret position 0, so that node contributes no text.
					if(Selection_Collection != null
						&& Selection_Collection.lastNode != null
						&& theChild == Selection_Collection.lastNode
						&& Selection_Collection.m_CaretPos_End == 0)
					{
						bContinue = false;
					}
				}
			}
			else if(this.mType.MathML_Type == enumType.h_td && this.childCount == 0)
			{
				// empty table cells get a nbsp
				try
				{
					if(newNode.NodeType == XmlNodeType.Element && newNode.Name == "td")
					{
						XmlNode aNbspNode = null;
						aNbspNode = CreateNonBreakingSpace(xmlDoc);
						if(aNbspNode != null)
						{
							newNode.AppendChild(aNbspNode);
						}
					}
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Returns the part of the text that lies in the selection.
		/// </summary>
		private string getSelectedText(string sText, CSelection_Collection Selection_Collection)
		{
			if(Selection_Collection != null)
			{
				if(Selection_Collection.firstNode != null && Selection_Collection.firstNode == this)
				{
					if(Selection_Collection.lastNode != null && Selection_Collection.lastNode == this)
					{
						sText = sText.Substring(Selection_Collection.m_CaretPos_Start, Selection_Collection.m_CaretPos_End - Selection_Collection.m_CaretPos_Start);
					}
					else
					{
						sText = sText.Substring(Selection_Collection.m_CaretPos_Start, sText.Length - Selection_Collection.m_CaretPos_Start);
					}
				}
				else if(Selection_Collection.lastNode != null && Selection_Collection.lastNode == this && Selection_Collection.firstNode != this)
				{
					sText = sText.Substring(0, Selection_Collection.m_CaretPos_End);
				}
			}
			return sText;
		}
		/// <summary>
		/// Appends the new element under the current one and descends into it, counting the depth
		/// so that matching closeNode calls can return.
		/// </summary>
		private static void openNode(ref XmlNode currentNode, XmlNode newNode, ref int iDepth)
		{
			currentNode.AppendChild(newNode);
			currentNode = newNode;
			iDepth++;
		}
		/// <summary>
		/// Goes up one element only while the counter shows an element opened with it, so extra
		/// closes have no effect.
		/// </summary>
		private static void closeNode(ref XmlNode currentNode, ref int iDepth)
		{
			if(iDepth > 0)
			{
				currentNode = currentNode.ParentNode;
				iDepth--;
			}
		}
		/// <summary>
		/// A list may be closed only when its parent exists and is not the html element.
		/// </summary>
		private static bool canCloseList(XmlNode currentNode)
		{
			return currentNode.ParentNode != null && currentNode.ParentNode.Name != "html";
		}
		private static XmlNode createListNode(XmlDocument xmlDoc, bool bOrdered, string sNamespaceURI)
		{
			if(bOrdered)
				return xmlDoc.CreateNode(XmlNodeType.Element, "ol", sNamespaceURI);
			return xmlDoc.CreateNode(XmlNodeType.Element, "ul", sNamespaceURI);
		}
		/// <summary>
		/// Closes the span and the bold/italic elements shared with the previous sibling and opens the shared ones again.
		/// </summary>
		private void reopenSharedStyles(XmlDocument xmlDoc, ref XmlNode currentNode, ref int iDepth, CNode child)
		{
			CNode prevNode = child.previousSibling;
			if(child.isBold() && prevNode.isBold() && child.isItalic() && prevNode.isItalic())
			{
				closeNode(ref currentNode, ref iDepth);
				closeNode(ref currentNode, ref iDepth);
				closeNode(ref currentNode, ref iDepth);
				openNode(ref currentNode, xmlDoc.CreateNode(XmlNodeType.Element, "strong", this.namespaceURI), ref iDepth);
				openNode(ref currentNode, xmlDoc.CreateNode(XmlNodeType.Element, "em", this.namespaceURI), ref iDepth);
			}
			else if(child.isItalic() && prevNode.isItalic())
			{
				closeNode(ref currentNode, ref iDepth);
				closeNode(ref currentNode, ref iDepth);
				openNode(ref currentNode, xmlDoc.CreateNode(XmlNodeType.Element, "em", this.namespaceURI), ref iDepth);
			}
			else if(child.isBold() && prevNode.isBold())
			{
				closeNode(ref currentNode, ref iDepth);
				closeNode(ref currentNode, ref iDepth);
				openNode(ref currentNode, xmlDoc.CreateNode(XmlNodeType.Element, "strong", this.namespaceURI), ref iDepth);
			}
			else
			{
				closeNode(ref currentNode, ref iDepth);
			}
		}
		/// <summary>
		/// Copies every attribute stored on the child's link into a new a element.
		/// </summary>
		private XmlNode createLinkNode(XmlDocument xmlDoc, CNode child)
		{
			XmlNode aLinkNode = xmlDoc.CreateNode(XmlNodeType.Element, "a", this.namespaceURI);
			try
			{
				if(child.styleAttributes != null && child.styleAttributes.link != null && child.styleAttributes.link.m_attributes != null)
				{
					child.styleAttributes.link.m_attributes.reset();
					CAttribute aLinkAttribute = child.styleAttributes.link.m_attributes.getNextAttribute();
					while(aLinkAttribute != null)
					{
						XmlAttribute aXmlAttribute = xmlDoc.CreateAttribute(aLinkAttribute.name);
						aXmlAttribute.Value = aLinkAttribute.val;
						aLinkNode.Attributes.Append(aXmlAttribute);
						aLinkAttribute = child.styleAttributes.link.m_attributes.getNextAttribute();
					}
					child.styleAttributes.link.m_attributes.reset();
				}
			}
			catch
			{
			}
			return aLinkNode;
		}
		private XmlNode createSpanClassNode(XmlDocument xmlDoc, CNode child)
		{
			XmlNode aSpanNode = xmlDoc.CreateNode(XmlNodeType.Element, "span", this.namespaceURI);
			XmlAttribute aClassAttribute = xmlDoc.CreateAttribute("", "class", "");
			aClassAttribute.Value = child.Span_Class;
			aSpanNode.Attributes.Append(aClassAttribute);
			return aSpanNode;
		}
		/// <summary>
		/// Returns a text node holding one no-break space (character 160), or null if creating it
		/// fails.
		/// </summary>
		private System.Xml.XmlNode CreateNonBreakingSpace(System.Xml.XmlDocument xmlDoc)
		{
			System.Xml.XmlNode aNbspNode = null;
			try
			{
				string sNbsp = "";
				char[] aNbsp = new char[1];
				aNbsp[0] = System.Convert.ToChar(160);
				sNbsp = new string(aNbsp);
				aNbspNode = xmlDoc.CreateTextNode(sNbsp);
			}
			catch
			{
			}
			return aNbspNode;
		}
		/// <summary>
		/// Builds a span whose style attribute lists only non-default properties joined by ";":
		/// colour, size, font family, underline and background. A colour of Color.FromArgb(255, 0,
		/// 0) with underline gives "color:#FF0000;text-decoration:underline", and a size factor 1.5
		/// adds "font-size:150%". The inline style built in saveToXML lists font family before
		/// size.
		/// </summary>
		private System.Xml.XmlNode CreateSpan(System.Xml.XmlDocument xmlDoc, CNode child)
		{
			System.Xml.XmlNode aSpanNode = xmlDoc.CreateNode(XmlNodeType.Element, "span", this.namespaceURI);
			System.Xml.XmlAttribute aStyleAttribute = xmlDoc.CreateAttribute("", "style", "");
			string sStyle = "";
			int iStyleCount = 0;
			if(child.ForeColor != System.Drawing.Color.Black)
			{
				sStyle += "color:";
				sStyle += System.Drawing.ColorTranslator.ToHtml(child.ForeColor);
				iStyleCount++;
			}
			if(child.fontFaktor != 1)
			{
				if(iStyleCount > 0)
					sStyle += ";";
				try
				{
					sStyle += "font-size:";
					double dSize = child.fontFaktor * 100;
					string sSize = dSize.ToString();
					sSize = sSize.Replace(NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator, ".");
					sStyle = sStyle + sSize + "%";
				}
				catch
				{
					sStyle += "font-size:100%";
				}
				iStyleCount++;
			}
			if(child.fontFamily.Length > 0)
			{
				if(iStyleCount > 0)
					sStyle += ";";
				sStyle += "font-family:";
				sStyle += child.fontFamily;
				iStyleCount++;
			}
			if(child.isUnderline())
			{
				if(iStyleCount > 0)
					sStyle += ";";
				sStyle += "text-decoration:underline";
				iStyleCount++;
			}
			if(child.bgkcolor != System.Drawing.Color.White)
			{
				if(iStyleCount > 0)
					sStyle += ";";
				sStyle += "background-color:";
				sStyle += System.Drawing.ColorTranslator.ToHtml(child.bgkcolor);
			}
			if(sStyle.Length > 0)
			{
				aStyleAttribute.Value = sStyle;
				aSpanNode.Attributes.Append(aStyleAttribute);
			}
			return aSpanNode;
		}
		#endregion

		#region style-functions
		/// <summary>
		/// True when the node's math-relevant style differs from its parent's, so saveToXML needs
		/// an mstyle around it. A missing style counts as the default; directly under the math
		/// element a child whose style equals the default counts as unchanged; glyphs never count.
		/// </summary>
		public bool isMathStyle()
		{
			if(this.mType != null && this.mType.MathML_Type == enumType.m_glyph)
				return false;
			if(this.parentNode != null)
			{
				if(this.styleAttributes != null && this.parentNode.styleAttributes == null)
				{
					AM.CStyleAttributes defaultStyle = new AM.CStyleAttributes();
					if(!defaultStyle.isSameMath(this.styleAttributes))
						return true;
				}
				else if(this.styleAttributes == null && this.parentNode.styleAttributes != null)
				{
					AM.CStyleAttributes defaultStyle = new AM.CStyleAttributes();
					if(!defaultStyle.isSameMath(this.parentNode.styleAttributes))
						return true;
				}
				else if(this.styleAttributes != null && this.parentNode.styleAttributes != null
					&& !this.parentNode.styleAttributes.isSameMath(this.styleAttributes))
				{
					if(this.parentNode.mType.MathML_Type == enumType.m_window)
					{
						AM.CStyleAttributes defaultStyle = new AM.CStyleAttributes();
						if(defaultStyle.isSameMath(this.styleAttributes))
							return false;
					}
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Missing styles count as the default, so a null style equals any style that isSameMath
		/// finds equal to a new default style.
		/// </summary>
		public bool isSameMathStyle(CNode node)
		{
			if(this.styleAttributes == null && node.styleAttributes == null)
				return true;
			if(this.styleAttributes != null && node.styleAttributes == null)
			{
				AM.CStyleAttributes defaultStyle = new AM.CStyleAttributes();
				if(defaultStyle.isSameMath(this.styleAttributes))
					return true;
			}
			else if(this.styleAttributes == null && node.styleAttributes != null)
			{
				AM.CStyleAttributes defaultStyle = new AM.CStyleAttributes();
				if(defaultStyle.isSameMath(node.styleAttributes))
					return true;
			}
			else if(this.styleAttributes != null && node.styleAttributes != null && this.styleAttributes.isSameMath(node.styleAttributes))
			{
				return true;
			}
			return false;
		}
		public bool isFont()
		{
			if(this.fontFamily.Length > 0)
				return true;
			return false;
		}
		public bool isFontSize()
		{
			if(this.fontFaktor != 1)
				return true;
			return false;
		}
		/// <summary>
		/// Inside a section heading a span is needed only when the node's span properties differ
		/// from the heading's; elsewhere any non-black colour, non-white background, underline,
		/// font family or size factor other than 1 needs one.
		/// </summary>
		public bool isSpan()
		{
			if(this.IsParentSectionHeading())
			{
				if(this.styleAttributes != null && !this.isSameSpan(this.parentNode))
					return true;
			}
			else if(this.ForeColor != System.Drawing.Color.Black
				|| this.bgkcolor != System.Drawing.Color.White
				|| this.isUnderline()
				|| this.isFont()
				|| this.isFontSize())
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Equal when colour, background, underline, font family and size factor all match.
		/// </summary>
		public bool isSameSpan(CNode node)
		{
			if(this.ForeColor == node.ForeColor && this.bgkcolor == node.bgkcolor)
			{
				if((this.isUnderline() && node.isUnderline()) || (!this.isUnderline() && !node.isUnderline()))
				{
					if(this.fontFamily == node.fontFamily && this.fontFaktor == node.fontFaktor)
						return true;
				}
			}
			return false;
		}
		public bool isSpanClass()
		{
			string sClass = "";
			sClass = this.Span_Class;
			if(sClass.Length > 0)
				return true;
			return false;
		}
		public string Span_Class
		{
			get
			{
				string sClass = "";
				if(this.styleAttributes != null)
					sClass = this.styleAttributes.sClass;
				return sClass;
			}
			set
			{
				string sClass = "";
				sClass = value;
				if(sClass.Length > 0)
				{
					if(this.styleAttributes == null)
						this.styleAttributes = new AM.CStyleAttributes();
					this.styleAttributes.sClass = sClass;
				}
				else if(this.styleAttributes != null)
				{
					this.styleAttributes.sClass = sClass;
				}
			}
		}
		/// <summary>
		/// These read only the node's own flags through textStyle, so the italic default of mi is
		/// not reflected here.
		/// </summary>
		public bool isBold()
		{
			if((this.textStyle & enum_textStyle.bold) == enum_textStyle.bold)
				return true;
			return false;
		}
		public bool isItalic()
		{
			if((this.textStyle & enum_textStyle.italic) == enum_textStyle.italic)
				return true;
			return false;
		}
		public bool isLink()
		{
			if(this.styleAttributes != null && this.styleAttributes.link != null)
				return true;
			return false;
		}
		/// <summary>
		/// True for links of the reference kinds: equation, figure, table, section, bibliography
		/// item, footnote and theorem.
		/// </summary>
		public bool isRef()
		{
			if(this.isLink())
			{
				if(this.styleAttributes.link.LinkType == enum_LinkType.equation_link
					|| this.styleAttributes.link.LinkType == enum_LinkType.figure_link
					|| this.styleAttributes.link.LinkType == enum_LinkType.table_link
					|| this.styleAttributes.link.LinkType == enum_LinkType.section_link
					|| this.styleAttributes.link.LinkType == enum_LinkType.bibitem_link
					|| this.styleAttributes.link.LinkType == enum_LinkType.footnote_link
					|| this.styleAttributes.link.LinkType == enum_LinkType.theorem_link)
				{
					return true;
				}
			}
			return false;
		}
		public bool isLink_Anchor()
		{
			if(this.isLink() && this.styleAttributes.link.LinkType == enum_LinkType.linktarget)
				return true;
			return false;
		}
		/// <summary>
		/// Two missing styles count as the same link, one missing style as different.
		/// </summary>
		public bool isSameLink(CNode node)
		{
			if(this.styleAttributes == null && node.styleAttributes == null)
				return true;
			if(this.styleAttributes == null || node.styleAttributes == null)
				return false;
			return this.styleAttributes.isSameLink(node.styleAttributes);
		}
		public bool isUnderline()
		{
			if((this.textStyle & enum_textStyle.underline) == enum_textStyle.underline)
				return true;
			return false;
		}
		/// <summary>
		/// True when the node needs any wrapper in text output: link, style span, class span, bold,
		/// italic or underline.
		/// </summary>
		public bool isStyle()
		{
			if(this.isLink() || this.isSpan() || this.isSpanClass() || this.isBold() || this.isItalic() || this.isUnderline())
				return true;
			return false;
		}
		public bool isColor()
		{
			if(this.ForeColor != System.Drawing.Color.Black)
				return true;
			return false;
		}
		public bool isBackColor()
		{
			if(this.bgkcolor != System.Drawing.Color.White)
				return true;
			return false;
		}
		/// <summary>
		/// Two nodes share a wrapper set when link, span properties, span class and own text style
		/// flags all match; saveToXML keeps such neighbours inside the same wrappers.
		/// </summary>
		public bool isSameStyle(CNode node)
		{
			if(this.isSameLink(node) && this.isSameSpan(node) && this.Span_Class == node.Span_Class && this.textStyle == node.textStyle)
				return true;
			return false;
		}
		public bool isWhiteSpace()
		{
			if(this.mType != null)
			{
				if(this.mType.MathML_Type == enumType.s4s_whiteSpace || this.mType.MathML_Type == enumType.s4s_whiteSpace_nbsp)
					return true;
			}
			return false;
		}
		#endregion

		#region properties

		/// <summary>
		/// A theorem is read from a title attribute longer than 15 characters that starts with
		/// "s4s-environment"; any other title or none gives null. Assigning null deletes such a
		/// title, and the attribute list too when it becomes empty; assigning a theorem marks it
		/// the root unless the previous sibling has a theorem with the same ID and Type, then
		/// stores the title it produces.
		/// </summary>
		public CTheorem Theorem
		{
			get
			{
				CTheorem aCTheorem = null;
				try
				{
					if(this.mAttributes != null)
					{
						CAttribute aAttribute = null;
						aAttribute = this.mAttributes.getNamedAttribute("title");
						if(aAttribute != null)
						{
							string sTitle = "";
							sTitle = aAttribute.val;
							if(sTitle.Length > 15 && sTitle.Substring(0,15) == "s4s-environment")
							{
								aCTheorem = new CTheorem(sTitle);
							}
						}
					}
				}
				catch
				{
				}
				return aCTheorem;
			}
			set
			{
				CTheorem aCTheorem = null;
				aCTheorem = value;
				if(aCTheorem == null)
				{
					if(this.mAttributes != null)
					{
						CAttribute aAttribute = null;
						aAttribute = this.mAttributes.getNamedAttribute("title");
						if(aAttribute != null)
						{
							string sTitle = aAttribute.val;
							if(sTitle.Length > 15 && sTitle.Substring(0,15) == "s4s-environment")
							{
								this.mAttributes.deleteAttribute(aAttribute);
								if(this.mAttributes.Count == 0)
								{
									this.mAttributes = null;
								}
							}
						}

					}
				}
				else
				{
					// ob dieser Theoremtag die Wurzel seines Theorems ist:
					if
					(
						this.previousSibling != null
						&& this.previousSibling.isTheorem
						&& this.previousSibling.Theorem.ID == aCTheorem.ID
						&& this.previousSibling.Theorem.Type == aCTheorem.Type
					)
					{
						aCTheorem.IsRoot = false;
					}
					else
					{
						aCTheorem.IsRoot = true;
					}
					string sAttributeValue = aCTheorem.get_titleAttribute();
					if(this.mAttributes == null)
					{
						this.mAttributes = new CAttributeList();
					}
					CAttribute aAttribute = null;
					aAttribute = this.mAttributes.getNamedAttribute("title");
					if(aAttribute != null)
					{
						this.mAttributes.setAttribute("title",sAttributeValue);
					}
					else
					{
						this.mAttributes.setAttribute("title",sAttributeValue);
					}
				}
			}
		}
		/// <summary>
		/// Passes the title value to CTheorem.isTheorem; without a title it gives false.
		/// </summary>
		public bool isTheorem
		{
			get
			{
				try
				{
					if(this.mAttributes != null)
					{
						CAttribute aAttribute = null;
						aAttribute = this.mAttributes.getNamedAttribute("title");
						if(aAttribute != null)
						{
							string sTitle = "";
							sTitle = aAttribute.val;
							return CTheorem.isTheorem(sTitle);
						}
					}
				}
				catch
				{
				}
				return false;
			}
		}
		/// <summary>
		/// True for nodes whose span class contains both "s4s-environment" and "tag".
		/// </summary>
		public bool isTheoremTag
		{
			get
			{
				try
				{
					if(this.isSpanClass() && this.Span_Class.IndexOf("s4s-environment") != -1 && this.Span_Class.IndexOf("tag") != -1)
						return true;
				}
				catch
				{
				}
				return false;
			}
		}
		/// <summary>
		/// Reads the class attribute, "" when missing; assigning "" deletes it.
		/// </summary>
		public string Class
		{
			get
			{
				string sClass = "";
				try
				{
					if(this.mAttributes != null)
					{
						CAttribute aAttribute = null;
						aAttribute = this.mAttributes.getNamedAttribute("class");
						if(aAttribute != null)
						{
							sClass = aAttribute.val;
						}
					}
				}
				catch
				{
				}
				return sClass;
			}
			set
			{
				string sClass = "";
				sClass = value;
				try
				{
					if(sClass.Length > 0)
					{
						if(this.mAttributes == null)
							this.mAttributes = new CAttributeList();
						this.mAttributes.setAttribute("class", sClass);
					}
					else if(this.mAttributes != null)
					{
						CAttribute aAttribute = null;
						aAttribute = this.mAttributes.getNamedAttribute("class");
						if(aAttribute != null)
						{
							this.mAttributes.deleteAttribute(aAttribute);
						}
					}
				}
				catch
				{
				}
			}
		}
		/// <summary>
		/// Reads the id attribute, "" when missing.
		/// </summary>
		public string ID
		{
			get
			{
				string sID = "";
				if(this.mAttributes != null)
				{
					CAttribute aAttribute = null;
					aAttribute = this.mAttributes.getNamedAttribute("id");
					if(aAttribute != null)
					{
						sID = aAttribute.val;
					}
				}
				return sID;
			}
		}
		/// <summary>
		/// A GUID kept in the system attribute "s4s-guid"; a missing or unreadable value gives
		/// Guid.Empty, and assigning Guid.Empty removes the attribute.
		/// </summary>
		public System.Guid InternalID
		{
			get
			{
				System.Guid aGuid = System.Guid.Empty;
				try
				{
					if(this.mAttributes != null)
					{
						CAttribute aAttribute = null;
						aAttribute = this.mAttributes.getNamedAttribute("s4s-guid");
						if(aAttribute != null)
						{
							aGuid = System.Xml.XmlConvert.ToGuid(aAttribute.val);
						}
					}
				}
				catch
				{
				}
				return aGuid;
			}
			set
			{
				System.Guid aGuid = System.Guid.Empty;
				aGuid = value;
				try
				{
					if(aGuid == System.Guid.Empty)
					{
						if(this.mAttributes != null)
						{
							CAttribute aAttribute = null;
							aAttribute = this.mAttributes.getNamedAttribute("s4s-guid");
							if(aAttribute != null)
							{
								this.mAttributes.deleteAttribute(aAttribute);
							}
						}
					}
					else
					{
						string sGuid = "";
						sGuid = System.Xml.XmlConvert.ToString(aGuid);
						if(sGuid.Length > 0)
						{
							if(this.mAttributes == null)
								this.mAttributes = new CAttributeList();
							this.mAttributes.setSystemAttribute("s4s-guid", sGuid);
						}
					}
				}
				catch
				{
				}
			}
		}
		#endregion

		#region findNode
		//-----------------------------------------------------------------
		// Funktionen zum Suchen von Nodes
		//-----------------------------------------------------------------
		/// <summary>
		/// Iterates the document structure and searches a node that contains the provided point.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public CNode findNode(System.Drawing.Point p, SelectResult result)
		{
			// For a table body the rows are skipped and the cells tested directly. If no cell
			// layout contains p, the matrix cell areas, widened by cellpadding and stretched over
			// merged rows and columns, are tested, so a click in a cell's padding still returns
			// that td with region left.
			if(this.mType != null && this.mType.MathML_Type == enumType.h_tbody)
			{
				//die table namentlich abfragen
				if(this.hasChildNodes() == true)
				{
					CNodeList others = this.getChildNodes();
					CNode Child = others.getNextNode();
					while(Child != null)
					{
						if(Child.hasChildNodes() == true)
						{
							CNodeList allCells = Child.getChildNodes();
							CNode aCell = allCells.getNextNode();
							while(aCell != null)
							{
								if(aCell.contains(p) != enumContains.no)
								{
									return aCell.findNode(p, result);
								}
								aCell = allCells.getNextNode();
							}
						}
						Child = others.getNextNode();
					}
				
					// es wurde keine zelle gefunden, also Tabelle nach der Zelle durchsuchen, die die Klick-Position enthaelt
					try
					{
						if(this.layout != null)
						{
							HTMLMatrix.CHTMLMatrix aMat = null;
							aMat = ((CHTMLTable) this.layout).m_Matrix;
							if(aMat != null)
							{
								int iRow = 0;
								for(iRow=0;iRow<aMat.rowCount;iRow++)
								{
									HTMLMatrix.CHTMLRow tRow = aMat.getRow(iRow);
									int iCell = 0;
									for(iCell=0;iCell<tRow.cellCount;iCell++)
									{
										HTMLMatrix.CHTMLCell tCell = null;
										tCell = (HTMLMatrix.CHTMLCell) tRow.m_cells[iCell];
										if(tCell != null)
										{
											int RowSpanToCalc = 0;
											int iColCalc = 0;
											RowSpanToCalc = iRow + tCell.m_rowspan-1;
											iColCalc = tCell.m_index;
											if(RowSpanToCalc < aMat.rowCount)
											{
												int cellXL = 0;
												int cellXR = 0;
												int cellYu = 0;
												int cellYo = 0;
												cellXL	= this.layout.x() + aMat.m_ColPos[iColCalc]-aMat.m_cellpadding;
												cellXR	= this.layout.x() + aMat.m_ColPos[iColCalc+tCell.m_colspan-1] + aMat.m_ColWidth[iColCalc+tCell.m_colspan-1]+aMat.m_cellpadding;
												cellYu	= tRow.m_node.layout.y() - aMat.m_cellpadding;
												cellYo	= tRow.m_node.layout.y() + aMat.getRowSpanHeight(iRow, tCell.m_rowspan)+aMat.m_cellpadding;

												//if cell contains p and cell is valid and not null, then return the inner node
												if(p.X >= cellXL && p.X <= cellXR 
													&& p.Y >= cellYu && p.Y <= cellYo 
													&& tCell.m_node != null
													&& tCell.m_node.mType.MathML_Type == enumType.h_td)
												{
													result.region = enumContains.left;
													return tCell.m_node;
												}
											}
										}
									}
								}
							}
						}
					}
					catch
					{
					}
				}
			}
			else
			{
				CNodeList children = this.getChildNodes();
				CNode child = children.getNextNode();
                while (child != null)
                {
                    if (child.contains(p) != enumContains.no )
                    {
                        return child.findNode(p, result);
                    }
                    child = children.getNextNode();
                }
			}
			// kein Kindknoten gefunden, also den aktuellen Knoten liefern
			result.region = contains(p);
			if(result.region == enumContains.no)
			{
				return null;
			}
			return this;
		}

		/// <summary>
		/// Splits the box at half its width: with x 0 and width 20, points with X from 0 to 10 are
		/// left and from 11 to 20 right; a point outside the box, a missing layout or an exception
		/// gives no.
		/// </summary>
		private enumContains contains(System.Drawing.Point p)
		{
			try
			{
				if(this.layout != null)
				{
					if(p.X >= this.layout.x() &&
						p.X <= this.layout.x()+this.layout.w()/2 &&
						p.Y >= this.layout.y() &&
						p.Y <= this.layout.y()+this.layout.h()
						)
					{
						return enumContains.left;
					}
					else if(p.X > this.layout.x()+this.layout.w()/2
						&& p.X <= this.layout.x()+this.layout.w()
						&& p.Y >= this.layout.y()
						&& p.Y <= this.layout.y()+this.layout.h()
						)
					{
						return enumContains.right;
					}
					return enumContains.no;
				}
				else
				{
					return enumContains.no;
				}
			}
			catch
			{
				return enumContains.no;
			}
		}
		#endregion
		#region setter
		/// <summary>
		/// Stores the horizontal distance from the layout's left edge as a negative number;
		/// caretPix returns any non-zero stored value as it is.
		/// </summary>
		public void setCaretPixelPosition(System.Drawing.Point p)
		{
			this.caretPix = -1 * (p.X-this.layout.x());
		}
		
		/// <summary>
		/// Sets the parent node within the document for the current node.
		/// </summary>
		/// <returns></returns>
		public void setParentChild()
		{
			if(this.firstChild != null)
			{
				CNodeList nodes		= this.getChildNodes();
				CNode theChild		= nodes.getNextNode();
				while(theChild != null)
				{
					theChild.parentNode = this;
					if(theChild.firstChild != null)
					{
						theChild.setParentChild();
					}
					theChild = nodes.getNextNode();
				}
			}
		}

		/// <summary>
		/// set the node levels of all descendants of the current node
		/// </summary>
		public void setNodeLevels()
		{
			if(this.firstChild != null)
			{
				CNodeList nodes		= this.getChildNodes();
				CNode theChild		= nodes.getNextNode();
				while(theChild != null)
				{
					theChild.level = this.level+1;
					if(theChild.firstChild != null)
					{
						theChild.setNodeLevels();
					}
					theChild = nodes.getNextNode();
				}
			}
		}

		/// <summary>
		/// calculates node indexes and childnode numbers for the current node.
		/// </summary>
		public void calcChilds()
		{
			int iIndex = 0;
			CNodeList nodes		= this.getChildNodes();
			CNode theChild		= nodes.getNextNode();
			while(theChild != null)
			{
				theChild.index = iIndex;
				theChild = nodes.getNextNode();
				iIndex = iIndex + 1;
			}
			this.childCount = iIndex;
		}
		#endregion
	}
	#endregion
}
