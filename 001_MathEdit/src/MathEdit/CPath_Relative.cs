/*
 * Joins a document folder and an image file name with a slash, then turns every forward slash into
 * a backslash, e.g. "docs/a" and "b.png" give "docs\a\b.png".
 */
using System;

namespace MathEdit
{
	public class CPath_Relative
	{
		#region constructors

		public CPath_Relative()
		{
		}

		#endregion


		#region constants

		public const int FILE_ATTRIBUTE_DIRECTORY = 16;

		#endregion

		#region public methods

		public static string getAbsolutePath(string sDocument_Path, string sFile_Image)
		{
			string sAbsolutePath = "";

			try
			{
			
				sAbsolutePath = sDocument_Path + "/" + sFile_Image;
			
				sAbsolutePath = sAbsolutePath.Replace("/", "\\");

			}
			catch
			{
			}

			return sAbsolutePath;
		}



		#endregion

	}
}
