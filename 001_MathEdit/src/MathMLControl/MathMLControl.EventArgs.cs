/*
 * Defines event argument types that carry data from the control to its event handlers: a
 * validation error's message with line and position, a text payload for type info or drag-drop, a
 * selection state number, and a font size string for toolbar updates. Each type stores its
 * constructor values in fields and exposes them through get-only properties.
 */
using Microsoft.Win32;
using System;
using System.Resources;
using System.Windows.Forms;

namespace MathMLControl
{
  public class ValidationErrorEventArgs : System.EventArgs
  {
    private string m_Message = "";
    private int m_Line = 0;
    private int m_Pos = 0;

    public ValidationErrorEventArgs(string message, int line, int pos)
    {
      m_Message = message;
      m_Line = line;
      m_Pos = pos;
    }

    public string ErrorMessage
    {
      get {return m_Message;}
    }

    public int ErrorLine
    {
      get {return m_Line;}
    }

    public int ErrorPos
    {
      get {return m_Pos;}
    }
  }

  public class TypeInfoEventArgs : System.EventArgs
  {
    private string m_Text = "";

    public TypeInfoEventArgs(string text)
    {
      m_Text = text;
    }

    public string Text
    {
      get {return m_Text;}
    }
  }

  public class SelectionChangedEventArgs : System.EventArgs
  {
    private int m_SelectionState = 0;

    /// <summary>
    /// Because this constructor is protected internal, only code in the same assembly or in derived
    /// classes can create these arguments.
    /// </summary>
    protected internal SelectionChangedEventArgs(int SelectionState)
    {
      m_SelectionState = SelectionState;
    }

    public int SelectionState
    {
      get {return m_SelectionState;}
    }
  }

  public class Event_DragDrop_EventArgs : System.EventArgs
  {
    /// <summary>
    /// This field is public, so a handler can overwrite the dropped text even though the Text
    /// property has no setter.
    /// </summary>
    public string m_Text = "";

    public Event_DragDrop_EventArgs(string text)
    {
      m_Text = text;
    }

    public string Text
    {
      get {return m_Text;}
    }
  }

  public class Event_UpdateToolbar_EventArgs : System.EventArgs
  {
    /// <summary>
    /// This field is public too, so the font size can be changed directly even though FontSize is
    /// get-only.
    /// </summary>
    public string m_FontSize = "";

    public Event_UpdateToolbar_EventArgs(string fontSize)
    {
      m_FontSize = fontSize;
    }

    public string FontSize
    {
      get {return m_FontSize;}
    }
  }

}
