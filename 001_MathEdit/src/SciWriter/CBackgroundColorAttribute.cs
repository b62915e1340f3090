/*
 * Stores a background color as raw text and converts it to a Color on demand. An empty value
 * counts as unset, and the Color getter falls back to white both when the value is unset and when
 * ColorTranslator.FromHtml rejects the trimmed text.
 */
using System;
using System.Drawing;

namespace SciWriter
{
    // The <body> and <table> elements have a valid attribute called bgcolor which specifies the background color
    public class CBackgroundColorAttribute
    {
        private string m_Value = "";

        public bool IsAttributeSet
        {
            get
            {
                if (Value.Length > 0)
                    return true;
                return false;
            }
        }
        public string Value 
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }
        public Color Color
        {
            get
            {
                if (IsAttributeSet)
                {
                    Color color = Color.White;
                    try
                    {
                        // Trimming lets padded values such as " #FF0000 " parse; FromHtml accepts
                        // hex forms and named colors.
                        color = System.Drawing.ColorTranslator.FromHtml(Value.Trim());
                    }
                    catch
                    {
                        color = Color.White;
                    }
                    return color;
                }
                return Color.White;
            }
        }
    }
}
