namespace Garlanix.MCoreLib
{
	/// <summary>
	/// Summary description for CApplicationMode.
	/// </summary>
	public class CApplicationMode
	{
		/// <summary>
		/// Application-wide editing flag; starts enabled.
		/// </summary>
		public static bool EditMode = true;
	}
}
