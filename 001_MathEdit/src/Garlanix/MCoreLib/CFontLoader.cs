using System;
using System.IO;
using Garlanix.FontCollection;

namespace Garlanix.MCoreLib
{
	/// <summary>
	/// Builds the editor's font collection from the DejaVu fonts of the Debian package
	/// fonts-dejavu-core. They stand in for the families the code names: DejaVu Serif for
	/// Times New Roman and the math symbols of the entity table, DejaVu Sans for Arial and the
	/// symbol fonts, DejaVu Sans Mono for Courier New.
	/// </summary>
	public class CFontLoader
	{
		private static readonly string[,] m_Fonts = {
			{"DejaVu Serif", "DejaVuSerif.ttf"},
			{"DejaVu Serif", "DejaVuSerif-Bold.ttf"},
			{"DejaVu Sans", "DejaVuSans.ttf"},
			{"DejaVu Sans", "DejaVuSans-Bold.ttf"},
			{"DejaVu Sans Mono", "DejaVuSansMono.ttf"},
			{"DejaVu Sans Mono", "DejaVuSansMono-Bold.ttf"}};

		private static readonly string[] m_Folders = {
			"/usr/share/fonts/truetype/dejavu",
			Environment.GetFolderPath(Environment.SpecialFolder.Fonts)};

		public CFontLoader()
		{
		}

		/// <summary>
		/// Adds each font file found in the package folder (or the system font folder); a
		/// missing or unreadable file is left out.
		/// </summary>
		public CFontCollection InstallFontCollection()
		{
			CFontCollection collection = new CFontCollection();
			for (int i = 0; i < m_Fonts.GetLength(0); i++)
			{
				foreach (string folder in m_Folders)
				{
					try
					{
						string file = Path.Combine(folder, m_Fonts[i, 1]);
						if (folder.Length > 0 && File.Exists(file))
						{
							collection.addFont_FromResource(m_Fonts[i, 0], File.ReadAllBytes(file));
							break;
						}
					}
					catch {}
				}
			}
			return collection;
		}
	}
}
