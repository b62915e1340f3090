/*
 * Enumerations for document property settings: which part of the properties changed, the numbering
 * styles for sections, equations and theorems, and the preferred MathML renderer.
 */
namespace Garlanix.SciWriter_DocumentProperties
{
	public enum enum_DocumentProperties_Changed
	{
		All, General, GeneralProperties, GeneralText, LaTeX_Preamble, Headings, PageMargins,
		ParagraphMargins, Numbering, MetaData, TextWidth_Changed, ShowRuler_Changed, ForceInvalidate
	}

	public enum enum_NumberingStyle
	{
		None, Simple_Numbering, Within_Sections
	}

	/// <summary>
	/// Equations have no None member, unlike the other numbering styles.
	/// </summary>
	public enum enum_NumberingStyle_Equations
	{
		Simple_Numbering, Within_Sections
	}

	public enum enum_NumberingStyle_Theorems
	{
		None, Simple, Simple_SharedCounter, Within_Sections, Within_Sections_SharedCounter
	}

	public enum enum_PreferedMathMLRenderer
	{
		_null, none, css, mathplayer, mathplayer_dl, techexplorer, techexplorer_plugin
	}
}
