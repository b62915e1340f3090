/*
 * Holds one border style per side of an HTML table cell, each starting as not_set; clone returns a
 * new object with the four values copied, so changing it leaves the source alone.
 */
namespace HTMLMatrix
{
	public class CHTMLCell_BoderStyle{

		

		public enum_BoderStyle left = enum_BoderStyle.not_set;
		public enum_BoderStyle top = enum_BoderStyle.not_set;
		public enum_BoderStyle right = enum_BoderStyle.not_set;
		public enum_BoderStyle bottom = enum_BoderStyle.not_set;

		public CHTMLCell_BoderStyle(){
		}

		public CHTMLCell_BoderStyle clone(){
			CHTMLCell_BoderStyle Cell_Style = new CHTMLCell_BoderStyle();

			Cell_Style.top = this.top;
			Cell_Style.left = this.left;
			Cell_Style.right = this.right;
			Cell_Style.bottom = this.bottom;

			return Cell_Style;
		}
	}
}
