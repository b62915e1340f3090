/*
 * Two enums listing the arrangement and mode values used under SubSupTerm.
 */
namespace MathEdit.SubSupTerm
{
	public enum enum_type
	{
		center, exp, sub, subsup
	}

	public enum enum_mode
	{
		sup, sub, subsup
	}
}
