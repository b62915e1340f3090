/*
 * Default attribute sets for tables, rows and cells, in one family for math tables and one for
 * HTML tables. Each class is a plain bag of public fields that callers read and overwrite
 * directly. The constructors only give each array one starting entry, so no array field is null
 * right after construction. Row and cell classes start their alignments at enherited, while table
 * classes start them at concrete values.
 */
namespace AM
{
    public class CTableAttributes
    {
        public enum_align                 align = enum_align.axis;
        public enum_rowalign[]            rowalign;
        public string[]                   rowspacing;
        public enum_lines                 frame = enum_lines.none;
        public enum_lines[]               rowlines;
        /// <summary>
        /// Holds two space-separated lengths in one string, left unparsed here.
        /// </summary>
        public string                     framespacing = "0.4em 0.5ex";
        public bool                       equalrows = false;
        public bool                       equalcolumns = false;
        public bool                       displaystyle = false;
        public enum_colalign[]            colalign;
        public string[]                   columnspacing;
        public enum_lines[]               columnlines;
        public enum_labelside             labelside = enum_labelside.right;
        public string                     minlabelspacing = "0.8em";

        public CTableAttributes()
        {
            // Each per-row and per-column array starts with one entry, so index 0 can be read on a
            // new instance.
            rowlines = new enum_lines[1];
            rowlines[0] = enum_lines.none;

            columnlines = new enum_lines[1];
            columnlines[0] = enum_lines.none;

            rowspacing = new string[1];
            rowspacing[0] = "0.5ex";

            columnspacing = new string[1];
            columnspacing[0] = "0.8em";

            rowalign = new enum_rowalign[1];
            rowalign[0] = enum_rowalign.baseline;

            colalign = new enum_colalign[1];
            colalign[0] = enum_colalign.center;
        }
    }

    public class CTableRowAttributes
    {
        /// <summary>
        /// Unlike CTableAttributes, row alignment here starts at enherited rather than baseline.
        /// </summary>
        public enum_rowalign rowalign = enum_rowalign.enherited;
        public enum_colalign[]     colalign;

        public CTableRowAttributes() 
        {
            // The single column entry is enherited, not center as in the table-level default.
            colalign = new enum_colalign[1];
            colalign[0] = enum_colalign.enherited;
        }
    }

    public class CTableCellAttributes
    {
        public enum_rowalign        rowalign = enum_rowalign.enherited;
        public enum_colalign        colalign =  enum_colalign.enherited;
        public int                  rowspan = 1;
        public int                  colspan = 1;
    }

    public class CHTMLTableAttributes
    {
        public enum_colalign        align = enum_colalign.left;
        public enum_rowalign[]      rowalign;
        public enum_colalign[]      colalign;
        /// <summary>
        /// Empty string defaults keep these text fields non-null on a new instance.
        /// </summary>
        public string background_color = "";
        public int border = 0;
        public int cellspacing = 2;
        public int cellpadding = 2;
        public string width = "";

        public CHTMLTableAttributes()
        {
            rowalign = new enum_rowalign[1];
            rowalign[0] = enum_rowalign.baseline;

            colalign = new enum_colalign[1];
            colalign[0] = enum_colalign.center;
        }
    }

    public class CHTMLTableRowAttributes
    {
        public enum_rowalign rowalign = enum_rowalign.enherited;
        public enum_colalign[] colalign;
        public string background_color = "";

        public CHTMLTableRowAttributes()
        {
            colalign = new enum_colalign[1];
            colalign[0] = enum_colalign.enherited;
        }
    }

    public class CHTMLTableCellAttributes
    {
        public enum_rowalign rowalign = enum_rowalign.enherited;
        public enum_colalign colalign = enum_colalign.enherited;
        public int rowspan = 1;
        public int colspan = 1;
        public string background_color = "";
        public string width = "";
        /// <summary>
        /// Border style is the only reference field in this class left null by default, so it must
        /// be checked before use.
        /// </summary>
        public HTMLMatrix.CHTMLCell_BoderStyle borderStyle = null;
    }
}
