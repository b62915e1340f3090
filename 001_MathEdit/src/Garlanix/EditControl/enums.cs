namespace Garlanix.EditControl
{
	// passed to hosts as int; same values as the outer control's enum_SelectionState
	public enum enum_SelectionState
	{
		None, Sequence, MultiLine
	}
}
