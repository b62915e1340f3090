using System;

namespace MathEdit
{
	/// <summary>
	/// Settings shared by the control, the edit control and the engine. The preferences are held by reference.
	/// </summary>
	public class Configuration
	{
		public CMathMLPreferences m_MathMLPreferences = null;

		public void setMathMLPreferences(CMathMLPreferences MathMLPreferences)
		{
			m_MathMLPreferences = MathMLPreferences;
		}
	}
}
