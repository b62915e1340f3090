/*
 * Contract for a holder that writes its objects into an open SVG writer.
 */
using System.Xml;
namespace Calc
{
	public interface ObjectHolder
	{
		void SaveToSVG(XmlWriter SVGWriter);
	}
}
