using System;

namespace Garlanix.EditControl
{
	/// <summary>
	/// The redraw an edit asked for, kept until the next paint: the render mode to lay the
	/// document out in, and whether the whole surface is to be redrawn.
	/// </summary>
	public class CInvalidation
	{
		private MathEdit.Node.enumRenderMode m_RenderMode = MathEdit.Node.enumRenderMode.standard;
		private bool m_bComplete = false;

		public CInvalidation(MathEdit.Node.enumRenderMode RenderMode, bool bComplete)
		{
			m_RenderMode = RenderMode;
			m_bComplete = bComplete;
		}

		public MathEdit.Node.enumRenderMode RenderMode
		{
			get { return m_RenderMode; }
		}

		public bool Complete
		{
			get { return m_bComplete; }
		}
	}
}
