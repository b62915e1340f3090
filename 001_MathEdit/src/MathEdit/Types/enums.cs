/*
 * Holds the type tags of the tree. enumType tags MathML elements (m_), HTML elements (h_) and
 * word, whitespace and entity tokens, and some of its members are aliases. enumNamespace gives the
 * markup a node comes from. enumCategory holds bit flags for child masks. The last two enums name
 * symbol groups and fonts.
 */
namespace MathEdit.Types
{
	public enum enumType
	{
		m_math, m_sym, m_num, m_op, m_text, m_space, m_literal, m_glyph, m_frac, m_sqrt, m_root, m_row,
		m_action, m_fenced, m_padded, m_style, m_phantom, m_error, m_enclose, m_sup, m_sub, m_subsup,
		m_over, m_under, m_underover, m_multiscripts, m_prescripts, m_none, m_table, m_tr, m_td,
		m_labeledtr, m_aligngroup, m_alignmark, m_window, h_ul, h_ol, h_li, h_html, h_link, h_body, h_h1,
		h_h2, h_h3, h_h4, h_h5, h_h6, h_table, h_tbody, h_thead, h_tfoot, h_caption, h_img, h_tr, h_td, h_p,
		h_div, h_blockquote, h_em, h_strong, h_b, h_i, h_a, h_span, h_pre, h_head, h_title, h_style,
		h_CDATA, h_COMMENT, h_script, h_meta, h_hr, bradato_word, bradato_whiteSpace_nbsp,
		bradato_whiteSpace, bradato_newLine, bradato_entity, bradato_unknown,
		// the same types under the names of another version of the code
		s4s_word = bradato_word, s4s_whiteSpace_nbsp = bradato_whiteSpace_nbsp, s4s_whiteSpace = bradato_whiteSpace,
		/// <summary>
		/// Each alias shares its target's value, so a switch cannot list o_ROOT, Root and m_math as
		/// separate cases.
		/// </summary>
		s4s_newLine = bradato_newLine, s4s_entity = bradato_entity, tns_unknown = bradato_unknown, o_ROOT = m_math, Root = m_math,
		NONE_TXT
	}

	public enum enumNamespace
	{
		mathML, html, unsupported
	}

	// bit values: CMathType.allowedChildCategory masks are or-ed from them
	public enum enumCategory
	{
		/// <summary>
		/// Every value is a distinct power of two, so or-ed masks stay unambiguous and can be
		/// tested with &amp;.
		/// </summary>
		M_Root = 1, M_Token = 2, M_msToken = 4, M_Layout = 8, M_Script = 16, M_Table = 32,
		M_glyphToken = 64, M_TableRow = 128, M_TableCell = 256, M_TableAlign = 512, H_Standard = 2048,
		S_Standard = 4096, S_Word = 16384, S_Entity = 32768
	}

	public enum enumSymbolCategory
	{
		MathSymbol, MathSymbolBig, greek, _Greek, Arrows, ApplicationDrawn
	}

	public enum enumMathFont
	{
		Default, Symbol, BigSymbol, greek, _Greek
	}
}
