using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace MathMLControl
{
	#region AssemblyLoader
    /// <summary>
    /// Singleton built once by the static constructor. It loads an assembly from the embedded
    /// resource "MathMLControl.a". Field a stays null if the resource is absent or the load throws.
    /// </summary>
    sealed class AS
    {
        static readonly AS s_Instance;
        static AS() { s_Instance = new AS(); }

        public Assembly a = null;

        AS()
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
					a = Assembly.Load( d );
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

        public static AS Get() { return s_Instance; }
    }
	#endregion
}
