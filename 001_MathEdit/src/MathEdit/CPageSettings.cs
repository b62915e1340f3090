/*
 * Holds fields x, y, w and a page layout, starting at zero and null.
 */
using System.Drawing.Design;

namespace MathEdit
{
	public class CPageSettings
	{
        public int x = 0;
        public int y = 0;
        public int w = 0;
        public CPageLayout pageLayout = null;
		public CPageSettings()
		{
		}
	}
}
