/*
 * Operator forms; dictionary keys append the member name, as "+|prefix".
 */
namespace Garlanix.Operator_Dictionary
{
	public enum enum_form
	{
		prefix, infix, postfix
	}
}
