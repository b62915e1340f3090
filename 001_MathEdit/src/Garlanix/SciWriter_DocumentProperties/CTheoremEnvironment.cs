/*
 * Describes one theorem-like environment: a fixed name and class name, the caption and postfix
 * text, flags for numbering, editing, theorem status and combobox display, a running counter, and
 * a CTheoremEnvironment_Style with its font choices. isSame compares every setting except the
 * counter. The collection relies on that comparison to decide whether an entry is written at all
 * when serializing against a reference.
 */
using System.ComponentModel;


namespace Garlanix.SciWriter_DocumentProperties
{
	[TypeConverter(typeof(ExpandableObjectConverter))] 
	public class CTheoremEnvironment
	{
		  string m_Name          = "";
		  string m_ClassName     = "";
		  string m_Caption        = "";
		  bool m_Editable      = false;
		  bool m_Numbered      = true;
		  int m_Counter          = 0;
		  bool m_Display_in_combobox = true;
		  bool m_IsTheorem     = true;
		  string m_PostFix        = ".";
		  CTheoremEnvironment_Style m_Style = null;

		
		/// <summary>
		/// An empty name becomes "untitled". The caption is first set to the name and then
		/// overwritten by the caption argument, so the caption argument is what remains. New
		/// instances start with counter 0 and combobox display on.
		/// </summary>
		public CTheoremEnvironment(
			string name,
			string className,
			string caption,
			string postfix,
			bool   numbered,
			bool   tagEditable,
			bool   text_Italic,
			bool   caption_Bold,
			bool   caption_Italic,
			bool   isTheorem)
		{
			m_Name = name;
			m_Caption = name; 
			m_PostFix = postfix;
			m_ClassName = className;
			m_Numbered = numbered;
			m_Editable = tagEditable;
			m_Caption = caption;
			m_IsTheorem = isTheorem;
			
			if(this.Name.Length == 0)
				m_Name = "untitled";

			m_Style = new CTheoremEnvironment_Style(text_Italic, caption_Bold, caption_Italic);
		}


		/// <summary>
		/// The argument and both objects' styles must be non-null. Counter is left out, so two
		/// entries at different counts still match.
		/// </summary>
		public bool isSame(CTheoremEnvironment t)
		{
			bool same = false;

			if(this.Caption == t.Caption &&
			   this.Postfix == t.Postfix &&
			   this.ClassName == t.ClassName &&
			   this.Display_in_combobox == t.Display_in_combobox &&
			   this.Editable == t.Editable &&
			   this.IsTheorem == t.IsTheorem &&
			   this.Name == t.Name &&
			   this.Numbered == t.Numbered &&
			   this.Style.Caption_Bold == t.Style.Caption_Bold &&
			   this.Style.Caption_Italic == t.Style.Caption_Italic &&
			   this.Style.Text_Italic == t.Style.Text_Italic)
				same = true;

			return same;
		}


		/// <summary>
		/// Plain storage with no range check; the collection's Reset_Counters sets it back to 0.
		/// </summary>
		public int  Counter
		{
			get{ return m_Counter; }
			set{ m_Counter = value; }
		}
		
		
		public bool Editable
		{
			get{ return m_Editable; }
			set{ m_Editable = value;}
		}


		public bool IsTheorem
		{
			get{ return m_IsTheorem; }
			set{ m_IsTheorem = value; }
		}


		public bool Display_in_combobox
		{
			get{ return m_Display_in_combobox; }
			set{ m_Display_in_combobox = value; }
		}


		public bool Numbered
		{
			get{ return m_Numbered; }
			set{ m_Numbered = value;}
		}


        /// <summary>
        /// Name and ClassName have no setters and are fixed at construction. The collection finds
        /// entries by the trimmed, upper-cased name.
        /// </summary>
        public string Name
        {
            get{
                return m_Name;}
        }


        public string ClassName
        {
            get{ return m_ClassName;}
        }

      
		public string Caption
        {
			get{ return m_Caption; }
			set{ m_Caption = value; }
		}


		public string Postfix
        {
			get{ return m_PostFix; }
			set{ m_PostFix = value; }
		}


		public CTheoremEnvironment_Style Style
		{
			get{ return m_Style;}
		}


		/// <summary>
		/// ExpandableObjectConverter gets the object's text through ToString, so its property row
		/// shows an empty summary.
		/// </summary>
		public override string ToString()
		{
			return "";
		}
	}
}
