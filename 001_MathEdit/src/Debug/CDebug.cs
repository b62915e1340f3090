/*
 * Holds one process-wide static flag, off by default, for debug switches.
 */
namespace Debug
{
    public class CDebug
    {
        static public bool bDebug = false;
    }
}
