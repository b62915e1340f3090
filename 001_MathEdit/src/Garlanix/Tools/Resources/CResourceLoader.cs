/*
 * Returns a stream over the executing assembly's manifest resource named appNamespace + "." +
 * resourceName; a missing resource or any exception yields null, so callers must check.
 */
using System.IO;
using System.Reflection;

namespace Garlanix.Tools.Resources
{
	public class CResourceLoader
	{
		public static Stream load(string appNamespace, string resourceName)
		{

			Stream myStream = null;

			try
			{

				string ressource = "";

				ressource = appNamespace + "." + resourceName;


				Assembly asm = Assembly.GetExecutingAssembly();

				myStream = asm.GetManifestResourceStream(ressource);
			}
			catch
			{
			}

		return myStream;

		
		}	

	}

}
