using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace MathMLControl
{
	#region AssemblyLoader
    /// <summary>
    /// Singleton built once by the static constructor. It loads an assembly from the embedded
    /// resource "MathMLControl.a". LoadedAssembly stays null if the resource is absent or the
    /// load throws.
    /// </summary>
    sealed class AssemblyLoader
    {
        static readonly AssemblyLoader s_Instance;
        static AssemblyLoader() { s_Instance = new AssemblyLoader(); }

        public Assembly LoadedAssembly = null;

        AssemblyLoader()
        {
            Assembly executingAssembly;
            Stream s = null;
            byte[] d;

            executingAssembly = Assembly.GetExecutingAssembly();
            s = executingAssembly.GetManifestResourceStream( "MathMLControl.a" );
            try
            {
				if( s != null )
				{
					d = new byte[s.Length];
					s.Read( d, 0, (int)s.Length );
					LoadedAssembly = Assembly.Load( d );
				}
            }
            catch { }
            finally
			{ 
				try
				{
					d = null;
					// When the resource is absent, s is null and the exception from Close is
					// swallowed.
					s.Close();
				}
				catch{}
			}
        }

        public static AssemblyLoader Get() { return s_Instance; }
    }
	#endregion
}
