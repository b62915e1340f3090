/*
 * Loads an image file fully into memory and decodes it from a MemoryStream, then keeps scaled
 * thumbnails keyed by size. The stream stays open as long as the item lives, because a GDI+ image
 * created from a stream needs that stream to stay open. Close, which the finalizer also calls,
 * clears the thumbnails and closes the stream.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.IO;


namespace MathEdit.Graphics
{
	///<summary>
	/// Speichert ein Image in diesem Format:
	/// 
	///	 key = "Width"
	/// pval = "Thumbnail"
	///
	/// Um bei einem grossen Image vorab ein Image mit der gewünschten Bildschirmgrösse
	/// anzuzeigen
	///</summary>
	public class CImageCache_Item
	{
		private Image m_Image = null;
		private Hashtable m_Thumb_Hash = new Hashtable();
		private MemoryStream m_MemoryStream = null;
		private string m_File = "";

		/// <summary>
		/// A missing file or a failed read leaves Image null; the exception message is not passed
		/// on.
		/// </summary>
		public CImageCache_Item(string file)
		{
			m_File = file;
			FileStream fileStream = null;
			BinaryReader br = null;
			try
			{
				if (System.IO.File.Exists(file))
				{
					fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
					
					br = new BinaryReader(fileStream);

					Byte[] ImageByteStream = new Byte[fileStream.Length];
					if (fileStream.Length < Int32.MaxValue)
					{
						ImageByteStream = br.ReadBytes(Convert.ToInt32(fileStream.Length));
						m_MemoryStream = new MemoryStream(ImageByteStream);
						m_Image = Image.FromStream(m_MemoryStream);
					}
				}//otherwile there is no file as m_Image and it is not error
			}
			catch (System.Exception ex)
			{
				string s = "";
				s = ex.Message;
				s += "";
			}
			finally
			{
				// The reader and the file stream are closed even after a failure. When they were
				// never created, the null access is caught.
				try
				{
					br.Close();
				}
				catch{}
				try
				{
					fileStream.Close();
				}
				catch{}
			}
		}

		~CImageCache_Item()
		{
			try
			{
				Close();
			}
			catch{}
		}

		public string File
		{
			get
			{
				return m_File;
			}
		}

		public void Close()
		{
			try
			{
				m_Thumb_Hash.Clear();
			}
			catch{}
			try
			{
				m_MemoryStream.Close();
			}
			catch{}
		}

		public Image Image
		{
			get
			{
				return m_Image;
			}
		}

		/// <summary>
		/// A thumbnail is made only when the image exceeds the requested size by more than 100 px
		/// in both width and height; otherwise the result is null. Example: a 1200×900 image asked
		/// for 400×300 yields a thumbnail cached under "400_300", and later calls with that size
		/// return the cached one.
		/// </summary>
		public Image GetThumbNail(int width, int height)
		{
			Image thumb = null;
			try
			{
				if (this.Image.Width-width > 100 && 
					m_Image.Height-height > 100)
				{
					string hash = "";
					hash = width.ToString()+"_"+height.ToString();
					object obj = null;
					obj = m_Thumb_Hash[hash];
					if (obj!=null)
					{
						thumb = (Image)obj;
					}
					else
					{
						IntPtr callBackPtr = new System.IntPtr(0);
						thumb = m_Image.GetThumbnailImage(width, height, null, callBackPtr);
						m_Thumb_Hash.Add(hash, thumb);
					}
				}
			}
			catch{}
			return thumb;
		}
	}
}
