/*
 * Holds three font flags for an environment: italic body text, italic caption and bold caption.
 * The expandable converter lets a property grid show them as sub-properties, and the empty
 * ToString leaves the parent row's summary blank.
 */
using System.ComponentModel;

namespace Garlanix.SciWriter_DocumentProperties
{
	[TypeConverter(typeof(ExpandableObjectConverter))] 
	public class CTheoremEnvironment_Style
	{
		bool m_Caption_Bold = false;
		bool m_Caption_Italic = false;
		bool m_Text_Italic = false;
		
		/// <summary>
		/// Parameter order is text italic, caption bold, caption italic, the same order
		/// CTheoremEnvironment passes them in.
		/// </summary>
		public CTheoremEnvironment_Style(bool text_Italic, bool caption_Bold, bool caption_Italic)
		{
			m_Text_Italic = text_Italic;
			m_Caption_Italic = caption_Italic;
			m_Caption_Bold = caption_Bold;
		}

		public bool Text_Italic
		{
			get{ return m_Text_Italic; }
			set{ m_Text_Italic = value; }
		}
		
		public bool Caption_Italic
		{
			get{ return m_Caption_Italic; }
			set{ m_Caption_Italic = value; }
		}
		
		public bool Caption_Bold
		{
			get{ return m_Caption_Bold; }
			set{ m_Caption_Bold = value; }
		}
		
		public override string ToString()
		{
			return "";
		}
	}
}
