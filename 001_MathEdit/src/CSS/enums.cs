/*
 * Declares a three-member enumeration of numbering schemes.
 */
namespace CSS
{
	public enum enum_NumberingSchema
	{
		none, simple, section
	}
}
