/*
 * Holds the enclose element's notation, which defaults to longdiv.
 */
namespace AM
{
    public class CEncloseAttributes
    {
        public enum_EncloseNotation notation = enum_EncloseNotation.longdiv;
    }
}
