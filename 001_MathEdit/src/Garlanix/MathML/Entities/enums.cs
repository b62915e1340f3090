/*
 * Entity kinds, where unspecified is 0 and is the default.
 */
namespace Garlanix.MathML.Entities
{
	public enum enum_entity_type
	{
		unspecified, mi, mo
	}
}
