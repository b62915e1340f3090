using System;

namespace MathMLControl
{
	public class CLicensing_AssemblyInfo
	{
		#region properties

		public static string AssemblyName	= "";
		public static string Company		= "";
		public static string Product		= "";
		public static string Version		= "";

       	public static string CompureName		= "";
		public static string sFinalExpireDate = "";
		public static string sFinalFinalExpireDate = "";

		public static bool   bDesignTime = false;
		public static string sLicenseKey = "";
		public static string sLicenseType = "";
		public static string sInstallPath = "";

		#endregion
		#region constructor and destructor

		public CLicensing_AssemblyInfo()
		{
		}
		#endregion
	}
}
