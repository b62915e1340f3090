/*
 * Reads and rewrites the text of a JPEG comment segment, the 0xFF 0xFE marker followed by a
 * two-byte big-endian length, working on the whole file held in memory. load must succeed first:
 * it records the file name and sets the flag that getComment and setComment check before touching
 * the file. setComment calls getComment to find an existing segment and, failing that,
 * getCommentPosition for an insertion point. It then writes the bytes before that point, the new
 * segment and the bytes after it back over the file.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;



namespace JPEG
{

	public class CComment{

		/// <summary>
		/// m_start is the index of the marker's 0xFF byte and m_end the index of the next 0xFF
		/// after the text, so the text spans m_start + 4 up to m_end.
		/// </summary>
		public int m_start = 0;
		public int m_end = 0;
		public string m_text = "";

		public CComment(){

		}

		/// <summary>
		/// A comment found at index 0 or with empty text fails this check, so setComment inserts a
		/// new segment instead of replacing that one.
		/// </summary>
		public bool validate(){
			bool b = false;
			if (m_start > 0)
				if (m_end > m_start)
					if (m_text.Length > 0)
						b = true;
			return b;
		}
	}


	
	public class CJpegComment{
		public string m_FileName = "";
		private bool m_bLoad = false;


		public CJpegComment(){

		}

		/// <summary>
		/// Only opens the file to check that it has at least one byte; the content is read anew by
		/// each later getComment, setComment and getCommentPosition call.
		/// </summary>
		public bool load(string fileName){
			int length = 0;
			bool bLoad = false;

			FileStream fs_Read = null;

			try{
				fs_Read = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				length = (int) fs_Read.Length;
				if (length > 0){					
					this.m_FileName = fileName;
					this.m_bLoad = true;
					bLoad = true;
				}
			}
			catch{
				this.m_FileName = "";
			}finally{
				try{
					if (fs_Read != null)
						fs_Read.Close();
				}catch{
				}
			}
			return bLoad;
		}

		public CComment getComment(){
			
			CComment comment = null;
			
			string s_comment = "";
			FileStream fs_Read = null;
			BinaryReader br = null;
			if (m_bLoad == false)
				return null;
			
			try{
				fs_Read = new FileStream(this.m_FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				int length = (int) fs_Read.Length;
				byte [] file_buffer;
				if (length > 0){
					br = new BinaryReader(fs_Read);
					file_buffer = br.ReadBytes(length);
					
					for(int i=0;i<length;i++){
						//0xFF, 0xFE
						if(file_buffer[i+0] == 0xFF && file_buffer[i+1] == 0xFE){
							if (comment == null){
								comment = new CComment();
							}
							if (comment.m_start == 0)
								comment.m_start = i;
							
							//i+2
							//Length 0x00
							//i+4
							for(i+=4;file_buffer[i] != 0xFF && i < length;i++){
							}
							// The end of the text is found by scanning to the next 0xFF, not from
							// the stored length. Example: a marker at 100 and the next 0xFF at 110
							// give comment_length 110 - 100 - 4 = 6, so bytes 104 to 109 are
							// decoded as UTF-8.
							if (file_buffer[i] == 0xFF){
								if (comment.m_end == 0)
									comment.m_end = i;

								int comment_length =  comment.m_end - comment.m_start - 4;
								int i_comment_start = comment.m_start + 4;

								if (comment_length > 0){
									byte [] buffer_comment = new byte [comment_length+1];
									for (int j = 0; j < comment_length; j++){
										buffer_comment[j] = file_buffer[i_comment_start+j];
									}
									s_comment = Encoding.UTF8.GetString(buffer_comment,0,comment_length);
								}else if (comment_length == 0){
									s_comment = "";
								}
    
								if (comment != null)
									if (s_comment != null)
										comment.m_text = s_comment;
								break;
							}
						}
					}
				}
			}
			finally{
				try{
					if (br != null)
						br.Close();
					if (fs_Read != null)
						fs_Read.Close();
				}catch{
				}
			}

			return comment;
		}


		public void setComment(string text){
			if (m_bLoad == false)
				return;
			bool b_comment_pos = false;
			CComment comment = null;
			int totalLength = 0;
			int comment_start = 0;
			int totalLength_new = 0;
			byte [] buffer_all;
			byte [] buffer_begin;
			byte [] buffer_end;
			FileStream fs_Read = null;
			FileStream fs_Write = null;
			BinaryReader br = null;
			try{

				comment = this.getComment();

				if (comment != null && comment.validate()){
					b_comment_pos = true;
					comment_start = comment.m_start;
				}else{
					comment_start = this.getCommentPosition();
				}

				byte [] commentBuffer = System.Text.Encoding.UTF8.GetBytes(text);
				int newCommentLength = commentBuffer.Length;

				// Texts over 65533 UTF-8 bytes return without any change, because the length field
				// also counts its own two bytes: 65533 + 2 = 65535 is the largest two-byte value.
				if (newCommentLength > 65533)
					return;


				fs_Read = new FileStream(this.m_FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                

				totalLength = (int) fs_Read.Length;
				
				br = new BinaryReader(fs_Read);
				buffer_begin = br.ReadBytes(comment_start);

				int oldCommentLength = 0;
				if (b_comment_pos){
					oldCommentLength = comment.m_end - comment.m_start;
					br.ReadBytes(oldCommentLength);
				}
				
				buffer_end = br.ReadBytes(totalLength - comment_start - oldCommentLength);
				// The reader is closed before the same file is reopened with FileMode.Create,
				// which truncates it so the three parts can be written anew.
				fs_Read.Close();

				fs_Write = new FileStream(this.m_FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
				fs_Write.Write(buffer_begin,0,comment_start);
				// An empty text writes no segment, so an existing valid comment is removed rather
				// than left empty.
				if (newCommentLength > 0){
					fs_Write.WriteByte(System.Convert.ToByte(0xFF));
					fs_Write.WriteByte(System.Convert.ToByte(0xFE));


					// The length field holds the text length plus its own two bytes, high byte
					// first. Example: 300 bytes give 302 = 1 * 256 + 46, written as 0x01 0x2E.
					if (newCommentLength < 254){
						fs_Write.WriteByte(System.Convert.ToByte(0x00));
						fs_Write.WriteByte(System.Convert.ToByte(newCommentLength + 2));
					}else if (newCommentLength <= 65535){
						int lengthHigh = 0;
						int lengthLow = 0;

						lengthHigh = (newCommentLength + 2) / 256;
						lengthLow = (newCommentLength + 2) - lengthHigh * 256;

						fs_Write.WriteByte(System.Convert.ToByte(lengthHigh));
						fs_Write.WriteByte(System.Convert.ToByte(lengthLow));
					}
					fs_Write.Write(commentBuffer,0,newCommentLength);
				}
				fs_Write.Write(buffer_end,0,totalLength - comment_start - oldCommentLength);

			}
			finally{
				try{
					if (br != null)
						br.Close();
					if (fs_Read != null)
						fs_Read.Close();
					if (fs_Write != null)
						fs_Write.Close();
				}catch{
				}
			}
		}

		/// <summary>
		/// Returns the index of the first 0xFF 0xDB pair, the start of a quantization-table
		/// segment, or 0 when no such pair is found.
		/// </summary>
		public int getCommentPosition(){
			int i = 0;
			int commentPosition = 0;
			bool bCommentPosition = false;
			byte [] file_buffer;
			FileStream fs_Read = null;
			BinaryReader br = null;

			try{
				fs_Read = new FileStream(this.m_FileName, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
                
				int length = (int) fs_Read.Length;
				if (length > 0){
					br = new BinaryReader(fs_Read);
					file_buffer = br.ReadBytes(length);
					if (file_buffer.Length > 0){
						for(i = 0;!bCommentPosition && i < length;i++){
							if (bCommentPosition == false && file_buffer[i+0] == 0xFF && file_buffer[i+1] == 0xDB && i < length){
								commentPosition = i;
								bCommentPosition = true;
							}
						}
					}
				}
			}finally{
				try{
					if (br != null)
						br.Close();
					if (fs_Read != null)
						fs_Read.Close();
				}catch{
				}
			}


			return commentPosition;

		}


	}

}
