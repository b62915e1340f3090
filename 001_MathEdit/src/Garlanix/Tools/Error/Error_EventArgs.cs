/*
 * Defines an event handler delegate and its argument type, which carries one error message string
 * to subscribers.
 */
using System;

namespace Garlanix.Tools.Error
{
    public delegate void Error_EventHandler(Object sender, Error_EventArgs e);

    //////////////////////////////////////////////////////////
    // class defined to raise Rendering_Error event

    public class Error_EventArgs : EventArgs
    {
        public String msg;

        public Error_EventArgs (String msg) 
        {
            this.msg = msg;
        }
    }
}
