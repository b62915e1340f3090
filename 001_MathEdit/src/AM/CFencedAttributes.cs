/*
 * Holds fenced element delimiters: parentheses around, comma between items.
 */
namespace AM
{
    public class CFencedAttributes
    {
        public string open = "(";
        public string close = ")";
        public string separators = ",";
    }
}
