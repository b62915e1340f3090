/*
 * Declares enumerations for alignment, lines, label side, enclose notation, actions, script level,
 * script style and image alignment. Where CAttributeManager parses one by name, case is ignored
 * and hyphens become underscores; saves write ToString. Renaming a member therefore changes the
 * attribute text that is read and written.
 */
namespace AM
{
	public enum enum_colalign
	{
		left, center, right, enherited
	}

	public enum enum_rowalign
	{
		top, bottom, center, baseline, axis, enherited
	}

	public enum enum_align
	{
		top, bottom, center, baseline, axis
	}

	public enum enum_lines
	{
		none, solid, dashed
	}

	public enum enum_labelside
	{
		right
	}

	public enum enum_fracalign
	{
		left, center, right
	}

	public enum enum_EncloseNotation
	{
		longdiv, box, top, bottom, left, right, updiagonalstrike, downdiagonalstrike, verticalstrike,
		horizontalstrike
	}

	public enum enum_actiontype
	{
		toggle, statusline, tooltip, highlight, other
	}

	public enum enumScriptLevel
	{
		not_set, set0, set1, set2, incrementBy1, incrementBy2, decrementBy1, decrementBy2
	}

	public enum enumScriptStyle
	{
		not_set, display, inline
	}

	public enum enum_ImageAlign
	{
		top, middle, bottom, left, right
	}
}
