/*
 * Declares enum_selection, numbered 0 for table through 4 for label.
 */
namespace Matrix
{
	public enum enum_selection
	{
		table, row, col, cell, label
	}
}
