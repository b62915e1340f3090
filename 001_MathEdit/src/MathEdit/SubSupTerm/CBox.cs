/*
 * Stores a width and height pair; CRect keeps one as norm.
 */
namespace MathEdit.SubSupTerm
{
	public class CBox
	{

		public int w=0, h=0;

	  public CBox(int _w, int _h)
    {
      w=_w;
        h=_h;

    }
	}
}
