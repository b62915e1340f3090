namespace MathMLControl
{
    /// <summary>
    /// State of the current selection.
    /// </summary>
    public enum enum_SelectionState
    {
        /// <summary>
        /// This is the zero member, so an uninitialized selection state reads as None.
        /// </summary>
        None,
        Sequence,
        MultiLine
    }
}
