/*
 * A border style enumeration with one member, not_set.
 */
namespace HTMLMatrix
{
	public enum enum_BoderStyle
	{
		not_set
	}
}
