/*
 * Holds left and right quote strings, both defaulting to &quot; entities.
 */
namespace AM
{
    public class CStringLiteralAttributes
    {
        public string lquote = "&quot;";
        public string rquote = "&quot;";
    }
}
