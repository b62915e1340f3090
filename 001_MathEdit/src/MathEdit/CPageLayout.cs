/*
 * Holds default page formatting: integer margins of 50 per side, a section heading color, and one
 * vertical-spacing layout per block kind, each created by the constructor so none start null.
 */
namespace MathEdit
{
	public class CPageLayout
	{

		#region attributes

			public int m_Margin_Left = 50;
			public int m_Margin_Right = 50;
			public int m_Margin_Top = 50;
			public int m_Margin_Bottom = 50;

			private System.Drawing.Color m_SectionHeading_Color = System.Drawing.Color.Black;
			
		#endregion
			
		#region children
		
			public CParagraph_Block_Layout m_Paragraph;
			public CParagraph_Block_Layout m_ListItem;

			public CParagraph_Block_Layout m_H1;
			public CParagraph_Block_Layout m_H2;
			public CParagraph_Block_Layout m_H3;
			public CParagraph_Block_Layout m_H4;
			public CParagraph_Block_Layout m_H5;
			public CParagraph_Block_Layout m_H6;

			public CParagraph_Block_Layout m_TABLE;
			
			public CParagraph_Block_Layout m_PRE;
			public CParagraph_Block_Layout m_HR;
			
		#endregion

		#region constructors
			public CPageLayout()
			{

				m_Paragraph = new CParagraph_Block_Layout();
				// List items use tight 0.3/0.3 spacing; blocks built with no arguments keep the
				// layout class defaults of 0.1.
				m_ListItem = new CParagraph_Block_Layout(0.3M, 0.3M);
				
				// Heading top spacing drops by 0.2 per level, from 3.0 for H1 to 2.0 for H6, with
				// a shared 1.5 bottom.
				m_H1 = new CParagraph_Block_Layout(3.0M, 1.5M);
				m_H2 = new CParagraph_Block_Layout(2.8M, 1.5M);
				m_H3 = new CParagraph_Block_Layout(2.6M, 1.5M);
				m_H4 = new CParagraph_Block_Layout(2.4M, 1.5M);
				m_H5 = new CParagraph_Block_Layout(2.2M, 1.5M);
				m_H6 = new CParagraph_Block_Layout(2.0M, 1.5M);
				
				m_TABLE = new CParagraph_Block_Layout();
				
				m_PRE = new CParagraph_Block_Layout();
				m_HR = new CParagraph_Block_Layout();	


			}
		#endregion


		#region getter/setter public methods

		public System.Drawing.Color SectionHeading_Color
		{
			set{m_SectionHeading_Color = value;}
			get{return m_SectionHeading_Color;}
		}


		/// <summary>
		/// Write-only string form, parsed as an HTML color such as "#FF0000" or "red"; if FromHtml
		/// throws, the previous color is kept.
		/// </summary>
		public string sSectionHeading_Color
		{
			set
			{
				try
				{
					System.Drawing.Color color = System.Drawing.Color.Black;
					color = System.Drawing.ColorTranslator.FromHtml(value);
					this.SectionHeading_Color = color;
				}
				catch
				{
				}
			}

		}
		
		#endregion

	}
}
