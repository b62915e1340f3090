namespace MathEdit {
	using Garlanix.FontCollection;
	using Garlanix.MathML.Entities;
	using Garlanix.Operator_Dictionary;
	using Garlanix.SciWriter_DocumentProperties;
	using MathEdit.Graphics;
	using MathEdit.Types;

	public partial class CMath_Core {
		private bool m_DM = false;

		/// <summary>
		/// Builds the core: document properties, ID list and the graphics object that measures
		/// and draws. The collections are passed on to the graphics when they are given.
		/// </summary>
		public void Create(bool                  DM,
		                   COperatorDictionary   OperatorDictionary,
		                   CFontCollection       FontCollection,
		                   CMathEntityCollection EntityCollection,
		                   CMathMLEntityManager  MathMLEntityManager,
		                   CMathTypeCollection   TypeCollection){
			m_DM                  = DM;
			m_OperatorDictionary  = OperatorDictionary;
			m_FontCollection      = FontCollection;
			m_Entities            = EntityCollection;
			m_MathMLEntityManager = MathMLEntityManager;
			m_Types               = TypeCollection;
			m_DocumentProperties  = new CSciWriter_DocumentProperties();
			m_IDList              = new CIDList();
			m_Graphics            = new CGraphics();
			if(m_FontCollection != null){
				m_Graphics.setFontCollection(m_FontCollection);
			}
			if(m_Entities != null){
				m_Graphics.setEntityCollection(m_Entities);
			}
			if(m_MathMLEntityManager != null){
				m_Graphics.setMathMLEntityManager(m_MathMLEntityManager);
			}
			CORE_FontSize = m_DocumentProperties.General_Text.Font_Size;
			try{
				m_Graphics.setFontStyle(m_DocumentProperties);
			}catch{}
		}

		/// <summary>
		/// Lays out the whole document on the graphics device set before.
		/// </summary>
		public void CORE_RenderDocument(){
			CORE_render();
		}

		/// <summary>
		/// Draws the laid out document, background first; rect is the visible part.
		/// </summary>
		public void CORE_PrintDocument(System.Drawing.Rectangle rect){
			CORE_print(rect);
		}

		public bool CORE_DM{
			get{ return m_DM; }
		}
	}
}
