/*
 * Declares the handler signature and event data for document-property changes; the data carries
 * only the kind of change, fixed at construction.
 */
using System;

namespace Garlanix.SciWriter_DocumentProperties
{
    public delegate void Event_DocumentProperties_EventHandler(Object sender, Event_DocumentProperties_EventArgs e);

    public class Event_DocumentProperties_EventArgs : System.EventArgs
    {
        public enum_DocumentProperties_Changed m_Change = enum_DocumentProperties_Changed.GeneralText;

        public Event_DocumentProperties_EventArgs(enum_DocumentProperties_Changed Change)
        {
            m_Change = Change;
        }
    }
}
