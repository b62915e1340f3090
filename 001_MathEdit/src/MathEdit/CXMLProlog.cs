/*
 * Stores XML prolog parts: comment lines, DTD, stylesheet, encoding (UTF-8 by default) and a line
 * number.
 */
namespace MathEdit
{
	public class CXMLProlog
	{
		public string[] sCOMMENT;
		public string sDTD = "";
		public string sXSL = "";
		public System.Text.Encoding Encoding = System.Text.Encoding.UTF8;
		public int lineNumber = 0;

		public CXMLProlog()
		{
		}
	}
}
