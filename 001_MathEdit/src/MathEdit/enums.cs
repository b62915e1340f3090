/*
 * Declares plain enums with no explicit values, plus one nested in the partial class CMath. Each
 * member's number is its position counting from 0, so inserting or reordering members renumbers
 * every member after it; for example enumApplicationMode.MathML is 0 and StaticMathML is 7.
 */
namespace MathEdit
{
	public enum enumApplication
	{
		MathML_NET_Control, WebEQ, SciWriter, controlHTMLEditor, sciweb_mathml4
	}

	public enum enumApplicationMode
	{
		MathML, HTML, Document, roundtrip, o_HTML, AM_Editor, DesignMode, StaticMathML
	}

	/// <summary>
	/// The largest set here, with 42 members: Default is 0 and HTML_TeXCodeBlock is 41.
	/// </summary>
	public enum enumInsert
	{
		Default, XML_Fragment, Insert_Key, Text_Space, Text_NewLine, Delete, DeleteBack_BlockNode,
		DeleteBack_Merge_PrevBlockNode, Delete_Merge_NextBlockNode, Math_Exponent, Math_Index,
		Math_FormatStyle, Math_ToggleStretchy, Math_PropertiesDialog, Math_Matrix_AddLine,
		Math_Matrix_RemoveLine, HTML_Paragraph, HTML_SectionHeading, HTML_Change_ParagraphFormat,
		HTML_SectionHeader_Properties, HTML_Theorem_ChangeArea, HTML_FormatStyle, HTML_Link,
		HTML_Delete_Link, HTML_Table, HTML_Table_PropertiesDialog, HTML_Table_Col, HTML_Table_Row,
		HTML_Delete_Table_Row, HTML_Table_MergeCells, HTML_Image, HTML_Image_Properties,
		HTML_List_Unordered, HTML_List_Ordered, HTML_TableOfContents, HTML_TableOfContents_Update,
		HTML_Equation, HTML_Equation_Numbered, HTML_Equation_Inline, HTML_CrossReference,
		HTML_CrossReference_Update, HTML_TeXCodeBlock
	}

	/// <summary>
	/// Unspecified is 0, so an unset field or default value of this type reads as Unspecified.
	/// </summary>
	public enum enumInsertMethod
	{
		Unspecified, InsertKey, InsertSpace, InsertXmlFragment, InsertExponent, InsertIndex,
		InsertIndexAndExponent
	}

	public enum enumCP_Cases
	{
		none, math_frag, math_block, math_inline, math_multiline, math_multiline_copy, math_multiline_copyL,
		math_multiline_copyP, math_multiline_copyLP, para_frag, para_block, pre_frag, pre_block, TD_frag,
		TD_elem, table_block, block, image
	}

	public enum enum_LinkType
	{
		hyperlink, linktarget, document_link, section_link, equation_link, figure_link, table_link,
		theorem_link, footnote_link, bibitem_link
	}

	/// <summary>
	/// Likewise initial is 0, the value any unset enum_LoadResult holds; the three error members
	/// are 3, 4 and 5.
	/// </summary>
	public enum enum_LoadResult
	{
		initial, ok, file_OK, error_file_exist, error_load, error_validation
	}

	public enum enum_UpdateToolbar_Mode
	{
		set_FontFamily
	}

	public enum enumActionType
	{
		standard, navigate
	}

	public enum enum_Save_Mode
	{
		Copy, Cut
	}

	public partial class CMath
	{
		/// <summary>
		/// Nested in CMath, so other classes write CMath.enum_cursor_direction; left is 0 and down
		/// is 3.
		/// </summary>
		public enum enum_cursor_direction
		{
			left, right, up, down
		}
	}
}
