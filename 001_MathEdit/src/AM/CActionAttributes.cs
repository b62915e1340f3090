/*
 * Holds action element settings, defaulting to statusline type with selection set to 1.
 */
namespace AM
{
    public class CActionAttributes
    {
        public enum_actiontype  actiontype = enum_actiontype.statusline;
        public string m_sActiontype = "statusline";
        public int              selection = 1;
    }
}
