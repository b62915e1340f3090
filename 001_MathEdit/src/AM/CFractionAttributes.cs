/*
 * Holds fraction settings: line thickness 1, centered numerator and denominator, not bevelled.
 */
namespace AM
{
    public class CFractionAttributes
    {
        public int linethickness = 1;
        public enum_fracalign numalign = enum_fracalign.center;
        public enum_fracalign denomalign = enum_fracalign.center;
        public bool bevelled = false;
    }
}
