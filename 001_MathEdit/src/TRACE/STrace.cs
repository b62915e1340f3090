/*
 * A static flag, false by default, shared by all code in the process.
 */
namespace TRACE
{	public class TRACE_MODE
	{	public static bool	bTrace = false;

		public TRACE_MODE()
		{
			
		}


	}
}
