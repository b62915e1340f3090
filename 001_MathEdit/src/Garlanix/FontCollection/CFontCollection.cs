/*
 * Loads fonts from byte arrays into a private GDI+ font collection and lets callers fetch each
 * family by name. addFont_FromResource copies the bytes into unmanaged memory, registers them,
 * then records the matching family in a hashtable that getFontFamily reads from. The finalizer
 * disposes the families and the collection and then frees the unmanaged buffers, so the buffers
 * stay allocated for as long as the object lives.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Collections;

namespace Garlanix.FontCollection
{
    public class CFontCollection
    {
        // Handles for Font collection
        private Hashtable m_FontHashTable;
        private PrivateFontCollection m_PrivateFontCollection = null;
        // Unmanaged buffers handed to AddMemoryFont; they must outlive the collection.
        private List<IntPtr> m_FontMemory = new List<IntPtr>();

        /// <summary>
        /// Runs only at garbage collection; any exception during cleanup is swallowed so it does
        /// not escape the finalizer.
        /// </summary>
        ~CFontCollection()
        {
            try
            {
                if (m_FontHashTable != null)
                {
                    m_FontHashTable.Clear();
                    m_FontHashTable = null;
                }

                if (m_PrivateFontCollection != null)
                {
                    if (m_PrivateFontCollection.Families != null)
                    {
                        System.Collections.IEnumerator FC_enumerator = m_PrivateFontCollection.Families.GetEnumerator();
                        while (FC_enumerator.MoveNext())
                        {
                            ((FontFamily)FC_enumerator.Current).Dispose();
                        }
                        // Order matters here: the families and the collection are disposed first,
                        // and only then is FreeHGlobal called on each buffer.
                        m_PrivateFontCollection.Dispose();
                        foreach (IntPtr ptr in m_FontMemory)
                        {
                            Marshal.FreeHGlobal(ptr);
                        }
                        m_FontMemory.Clear();
                    }
                }
                m_PrivateFontCollection = null;
            }
            catch
            {}
        }

        public CFontCollection()
        {
            m_PrivateFontCollection = new PrivateFontCollection();
            m_FontHashTable = new Hashtable();
        }

        public void addFont_FromResource(string sFontName, byte[] fontdata)
        {
            // Buffer size equals fontdata.Length because a byte is one unit; for example, a
            // 40,000-byte font gets a 40,000-byte block.
            IntPtr ptrData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(byte)) * fontdata.Length);
            Marshal.Copy(fontdata, 0, ptrData, fontdata.Length);
            m_PrivateFontCollection.AddMemoryFont(ptrData, fontdata.Length);
            m_FontMemory.Add(ptrData);

            try
            {
                // Scans every family, including those from earlier fonts, and stores only the one
                // whose name equals sFontName; if none matches, nothing is stored and
                // getFontFamily later returns null.
                for (int i = 0; i < m_PrivateFontCollection.Families.Length; i++)
                {
                    if (m_PrivateFontCollection.Families[i].Name == sFontName)
                    {
                        // A name already in the table makes Hashtable.Add throw; the catch
                        // swallows it, so the first family stored under that name is kept.
                        m_FontHashTable.Add(sFontName, m_PrivateFontCollection.Families[i]);
                    }
                }
            }
            catch
            { 
            }

        }

        public FontFamily getFontFamily(string sFontName)
        {
            FontFamily ff = null;
            try
            {
                object oi = null;
                // Hashtable's indexer returns null for a missing key instead of throwing, so
                // unknown names yield null.
                oi = m_FontHashTable[sFontName];
                if (oi != null)
                {
                    ff = (FontFamily)oi;
                }
            }
            catch
            {
            }
            return ff;
        }
    }
}
