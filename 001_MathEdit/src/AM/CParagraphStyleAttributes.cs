/*
 * Holds paragraph margins, both zero by default, and left alignment.
 */
namespace AM
{
    public class CParagraphStyleAttributes
    {
        public int leftMargin = 0;
        public int rightMargin = 0;
        public enum_colalign align = enum_colalign.left;
    }
}
