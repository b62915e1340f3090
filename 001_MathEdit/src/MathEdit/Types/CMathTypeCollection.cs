/*
 * Builds a fixed table of the element types the editor knows (MathML elements, HTML elements and
 * the bradato word-level entries) and indexes it by XML tag. The constructor fills an ordered list
 * first and only then calls createXMLHashTable, which copies each entry into a hashtable keyed by
 * xmlTag. getTypeByXMLTag answers from that hashtable and builds a throwaway UNKNOWN type for a
 * tag it lacks, so a non-null tag always yields a non-null result. A known tag returns the shared
 * instance held in the table.
 */
using System;
using System.Collections;

namespace MathEdit.Types {

	public class CMathTypeCollection {
		/// <summary>
		/// Holds the definitions in insertion order. Outside the constructor's Add calls it is only
		/// read, by createXMLHashTable.
		/// </summary>
		private ArrayList m_TypeList;
		/// <summary>
		/// Maps xmlTag strings to the same CMathType objects held in m_TypeList. String keys
		/// compare case-sensitively, so "MI" does not find the "mi" entry.
		/// </summary>
		private Hashtable m_TypeXMLHashTable;

		public  CMathTypeCollection() {
			m_TypeList = new ArrayList();
			// Capacity 100 and load factor 0.5 are passed straight to Hashtable, which grows on
			// its own if more entries are added.
			m_TypeXMLHashTable = new Hashtable(100, 0.5f);

			// add Math
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "Math",			"math",		enumType.m_math,		enumCategory.M_Root,		 1,-1));
			// add Tokens
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Symbol",		"mi",		enumType.m_sym,			enumCategory.M_Token,		 0, 0));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Number",		"mn",		enumType.m_num,			enumCategory.M_Token,		 0, 0));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Operator",	"mo",		enumType.m_op,			enumCategory.M_Token,		 0, 0));
			// mtext and ms pass -1 as maxChilds, unlike mi, mn, mo and mspace, which pass 0,0.
			// Every M_Token entry gets the same mask, 32832, from CMathType.
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Text",		"mtext",	enumType.m_text,		enumCategory.M_Token,		 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Space",		"mspace",	enumType.m_space,		enumCategory.M_Token,		 0, 0));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Literal",		"ms",		enumType.m_literal,		enumCategory.M_Token,		 0, -1));

			// M_glyphToken has no case in the CMathType switch, so mglyph keeps an allowed child
			// mask of 0.
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Glyph",		"mglyph",	enumType.m_glyph,		enumCategory.M_glyphToken,  	 0, 0));


			
			// add Layout
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Fraction",	"mfrac",	enumType.m_frac,		enumCategory.M_Layout,		 2, 2));
			// Layout bounds are fixed per element: msqrt takes exactly 1 child, while mroot and
			// mfrac take exactly 2. Of the open-ended layout entries, only mrow and merror allow
			// zero children.
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M SquareRoot",	"msqrt",	enumType.m_sqrt,		enumCategory.M_Layout,		 1, 1));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Root",		"mroot",	enumType.m_root,		enumCategory.M_Layout,		 2, 2));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Row",			"mrow",		enumType.m_row,			enumCategory.M_Layout,		 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Action",		"maction",	enumType.m_action,		enumCategory.M_Layout,		 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Fenced",		"mfenced",	enumType.m_fenced,		enumCategory.M_Layout,		 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Padded",		"mpadded",	enumType.m_padded,		enumCategory.M_Layout,		 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Style",		"mstyle",	enumType.m_style,		enumCategory.M_Layout,		 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Phantom",		"mphantom",	enumType.m_phantom,		enumCategory.M_Layout,	     1, -1));
			// merror gets mask 2047 instead of the 62 used for other layout entries, because
			// CMathType tests for m_error under M_Layout.
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Error",		"merror",	enumType.m_error,		enumCategory.M_Layout,		 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Enclose",		"menclose",	enumType.m_enclose,		enumCategory.M_Layout,		 1, -1));

			// add Scripts
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Sup",				"msup",			enumType.m_sup,				enumCategory.M_Script,		 2, 2));
			// Script bounds follow the element's arity: msup, msub, mover and munder take exactly
			// 2 children, and msubsup and munderover take exactly 3.
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Sub",				"msub",			enumType.m_sub,				enumCategory.M_Script,		 2, 2));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M SubSup",			"msubsup",		enumType.m_subsup,			enumCategory.M_Script,		 3, 3));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Over",			"mover",		enumType.m_over,			enumCategory.M_Script,		 2,2));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Under",			"munder",		enumType.m_under,			enumCategory.M_Script,		 2,2));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M UnderOver",		"munderover",	enumType.m_underover,		enumCategory.M_Script,		 3,3));
			// mmultiscripts is the only script entry with a range, from 3 to 6 children.
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Multiscript",		"mmultiscripts",enumType.m_multiscripts,	enumCategory.M_Script,		 3,6));
			// mprescripts and none have 0,0 bounds. As m_prescripts and m_none they also get a
			// mask of 0 in CMathType, where other script types get 62.
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Prescript",		"mprescripts",	enumType.m_prescripts,		enumCategory.M_Script,		 0,0));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M None",			"none",			enumType.m_none,			enumCategory.M_Script,		 0,0));
			//add Table stuff
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Table",			"mtable",		enumType.m_table,			enumCategory.M_Table,		 0,-1));
			// mtr and mlabeledtr share the M_TableRow category and its mask 256, but mlabeledtr
			// needs at least one child while mtr allows none.
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M TableRow",		"mtr",			enumType.m_tr,				enumCategory.M_TableRow,	 0 ,-1));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M TableCell",		"mtd",			enumType.m_td,				enumCategory.M_TableCell,	 1 ,-1));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Label",			"mlabeledtr",	enumType.m_labeledtr,		enumCategory.M_TableRow,	 1 ,-1));
			// M_TableAlign has no case in the CMathType switch, so both align entries keep a mask
			// of 0.
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Align Group",		"maligngroup",	enumType.m_aligngroup,		enumCategory.M_TableAlign,	 1 ,-1));
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "M Align Mark",		"malignmark",	enumType.m_alignmark,		enumCategory.M_TableAlign,	 0 ,0));

			// Add HTML
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML List"			, "ul"			, enumType.h_ul		 				, enumCategory.H_Standard   , 0, 0));
			// Every HTML entry uses H_Standard and so shares mask 22529. The entries differ only
			// in child bounds; for example ul, ol, li, img and hr are 0,0 and td is exactly 1.
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML Numbered List"	, "ol"			, enumType.h_ol		 				, enumCategory.H_Standard   , 0, 0));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML List Item"		, "li"			, enumType.h_li						, enumCategory.H_Standard   , 0, 0));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML"					, "html"		, enumType.h_html					, enumCategory.H_Standard   , 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML Link"			, "link"		, enumType.h_link					, enumCategory.H_Standard   , 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML BODY"			, "body"		, enumType.h_body					, enumCategory.H_Standard   , 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML H1"				, "h1"			, enumType.h_h1						, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML H2"				, "h2"			, enumType.h_h2						, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML H3"				, "h3"			, enumType.h_h3						, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML H4"				, "h4"			, enumType.h_h4						, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML H5"				, "h5"			, enumType.h_h5						, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML H6"				, "h6"			, enumType.h_h6						, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML Table"			, "table"		, enumType.h_table					, enumCategory.H_Standard   , 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML TBody"			, "tbody"		, enumType.h_tbody					, enumCategory.H_Standard   , 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML THead"			, "thead"		, enumType.h_thead					, enumCategory.H_Standard   , 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML TFoot"			, "tfoot"		, enumType.h_tfoot					, enumCategory.H_Standard   , 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML Caption"			, "caption"		, enumType.h_caption				, enumCategory.H_Standard   , 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML IMG"				, "img"			, enumType.h_img					, enumCategory.H_Standard   , 0, 0));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML TR"				, "tr"			, enumType.h_tr						, enumCategory.H_Standard   , 1, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML TD"				, "td"			, enumType.h_td						, enumCategory.H_Standard   , 1, 1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML P"				, "p"			, enumType.h_p						, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML DIV"				, "div"			, enumType.h_div					, enumCategory.H_Standard   , 0,-1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML BLOCKQUOTE"		, "blockquote"	, enumType.h_blockquote				, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML em"				, "em"			, enumType.h_em						, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML STRONG"			, "strong"		, enumType.h_strong					, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML BOLD"			, "b"			, enumType.h_b						, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML ITALIC"			, "i"			, enumType.h_i						, enumCategory.H_Standard   , 0, -1));
			// Display names are never used as keys, so this entry can repeat another entry's name.
			// Only xmlTag has to differ between entries.
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML ITALIC"			, "a"			, enumType.h_a						, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML SPAN"			, "span"		, enumType.h_span					, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML PRE"				, "pre"			, enumType.h_pre					, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML HEAD"			, "head"		, enumType.h_head					, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML TITLE"			, "title"		, enumType.h_title					, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML Style"			, "style"		, enumType.h_title					, enumCategory.H_Standard   , 0, -1));
			// Tags are matched exactly, so the CDATA and COMMENT entries are found only by these
			// upper-case keys.
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML CDATA"			, "CDATA"		, enumType.h_CDATA					, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML COMMENT"			, "COMMENT"		, enumType.h_COMMENT				, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML Script"			, "script"		, enumType.h_script					, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML META"			, "meta"		, enumType.h_meta					, enumCategory.H_Standard   , 0, -1));
			m_TypeList.Add(new CMathType(enumNamespace.html, "HTML HorRule"			, "hr"			, enumType.h_hr						, enumCategory.H_Standard   , 0, 0));

			// Add bradato stuff
			m_TypeList.Add(new CMathType(enumNamespace.html, "bradato_Word"			, "word"			, enumType.bradato_word					, enumCategory.S_Word   , 0, 0));
			// The bradato entries all carry the display name bradato_Word and are told apart by
			// tag. S_Word gives them a mask of 0.
			m_TypeList.Add(new CMathType(enumNamespace.html, "bradato_Word"			, "whiteSpace_nbsp"	, enumType.bradato_whiteSpace_nbsp		, enumCategory.S_Word   , 0, 0));
			m_TypeList.Add(new CMathType(enumNamespace.html, "bradato_Word"			, "whiteSpace"		, enumType.bradato_whiteSpace			, enumCategory.S_Word   , 0, 0));
			m_TypeList.Add(new CMathType(enumNamespace.html, "bradato_Word"			, "newLine"			, enumType.bradato_newLine				, enumCategory.S_Word   , 0, 0));
			// entity uses the mathML namespace and the S_Entity category, which has no case in
			// CMathType, so its mask is 0.
			m_TypeList.Add(new CMathType(enumNamespace.mathML, "bradato_Word"			, "entity"		, enumType.bradato_entity				, enumCategory.S_Entity   , 0, 0));


			// Must run after every Add above, because the hashtable is built once from the list
			// and an entry added later would not be found by getTypeByXMLTag. A repeated xmlTag
			// would make Hashtable.Add throw ArgumentException, so the constructor would fail.
			createXMLHashTable();
		}

		/// <summary>
		/// returns the MathType of the given Type String 
		/// if the type is unknown a bradato_unknown MathType will be returned
		/// </summary>
		public CMathType getTypeByXMLTag(String XMLTag) {
			// The indexer returns null for a missing key and throws ArgumentNullException when
			// XMLTag is null.
			Object o = m_TypeXMLHashTable[XMLTag];
			if (o == null) {
				// A new object is built on each miss and never stored, so two lookups of the same
				// unknown tag give different instances. For example, getTypeByXMLTag("foo") yields
				// name UNKNOWN, xmlTag foo, namespace unsupported, category S_Standard (mask
				// 20480) and bounds 0,-1.
				o = new CMathType(enumNamespace.unsupported, "UNKNOWN", XMLTag, enumType.bradato_unknown, enumCategory.S_Standard, 0, -1);
				return (CMathType)o;
			}
			// A known tag returns the shared table entry, so any change to its public fields is
			// seen by every later lookup. For example, "mfrac" gives M_Layout, bounds 2,2 and mask
			// 62.
			return (CMathType)o;
		}

		/// <summary>
		/// reads the m_TypeList and creates the HashTable used to fast lookups
		/// </summary>
		private void createXMLHashTable() {
			int i=0;
			for (i=0;i<m_TypeList.Count;i++) {
				Object o = m_TypeList[i];
				CMathType cmTp = (CMathType)o;
				// The entry's xmlTag becomes the key. A null tag would throw ArgumentNullException
				// and a repeated one ArgumentException.
				m_TypeXMLHashTable.Add(cmTp.xmlTag,cmTp);
			}
		}
	}
}
