namespace MathMLControl
{
    /// <summary>
    /// Differnt types of the mathml editor.
    /// </summary>
    public enum enum_Toolbar
    {
        /// <summary>
        /// The first member is 0, so an unset toolbar type means none.
        /// </summary>
        none,
        compact,
        complete,
        web,
        custom,
        user,
        hidden = none
    }
}
