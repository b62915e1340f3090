/*
 * Holds one record of text fields (class, id, caption, postfix, number) and four flags, and
 * converts it to and from a single '@'-separated string kept in a title attribute. The string
 * constructor parses that format and get_titleAttribute rebuilds it; isTheorem applies the same
 * prefix test the constructor uses. The static isFirstTheorem and isLastTheorem look at a node's
 * siblings to find where a run of same-ID records begins and ends. Type and Full_ID derive a
 * display name from Class.
 */
using System;

using Garlanix.MathML.Entities;
using MathEdit.Node;


namespace MathEdit
{   
	public class CTheorem
	{   private string m_Class            = "";        
		private string m_Id               = "";           
        private string m_Caption          = "";        
        private string m_Postfix          = "";       
        private string m_Number           = "";

        private bool m_Text_Italic        = true;
        private bool m_Caption_Italic     = true;
        private bool m_Caption_Bold       = true;

        /// <summary>
        /// The eight-argument constructor does not set this, so it stays false there.
        /// </summary>
        private bool m_Root               = false;

        /// <summary>
        /// Parses only strings longer than 15 characters that start with the 15-character prefix;
        /// any other string leaves every field at its default. The split stops at nine parts, so
        /// the ninth part keeps any further '@'. Convert.ToBoolean throws on text other than true
        /// or false, and nothing here catches it. Example:
        /// "s4s-environment-lemma@L2@Lemma@.@3@True@False@True@False" sets Class to the whole first
        /// part, Id to "L2", Number to "3", and Caption_Italic and Root to false.
        /// </summary>
        public CTheorem(string title_Attribute)
        {   if(title_Attribute.Length > 15 && title_Attribute.Substring(0, 15) == "s4s-environment")
            {   string[] arrInfo = title_Attribute.Split(new char[] {'@'}, 9);
                       
                if (arrInfo.Length > 0)
                {   m_Class = arrInfo[0].Trim(); }
                if (arrInfo.Length > 1)
                {   m_Id = arrInfo[1].Trim(); }
                if(arrInfo.Length > 2)
                {   m_Caption = arrInfo[2].Trim(); }
                if(arrInfo.Length > 3)
                {   m_Postfix = arrInfo[3].Trim(); }
                if (arrInfo.Length > 4)
                {   m_Number = arrInfo[4].Trim(); }

                if (arrInfo.Length > 5)
                {   m_Text_Italic = Convert.ToBoolean(arrInfo[5].Trim()); }
                if (arrInfo.Length > 6)
                {   m_Caption_Italic = Convert.ToBoolean(arrInfo[6].Trim()); }
                if(arrInfo.Length > 7)
                {   m_Caption_Bold = Convert.ToBoolean(arrInfo[7].Trim()); }

                if (arrInfo.Length > 8)
                { m_Root = Convert.ToBoolean(arrInfo[8].Trim()); }
                       
            }
        }

        public CTheorem(string sClass, string id, string caption, string postfix, string number, bool text_Italic, bool caption_Italic, bool caption_Bold)
        {   this.Class = sClass;
            this.ID = id;
            this.m_Caption = caption;
            this.m_Postfix = postfix;
            this.m_Number = number;

            this.m_Text_Italic = text_Italic;
            this.m_Caption_Italic = caption_Italic;
            this.m_Caption_Bold = caption_Bold;
        }




        public static bool isTheorem(string titleAttribute)
        {   bool bIsTheorem = false;
 
            if(titleAttribute.Length > 15 && titleAttribute.Substring(0, 15) == "s4s-environment")
            {   bIsTheorem = true; }

            return bIsTheorem;
        }

        /// <summary>
        /// True for a record node whose previous sibling is missing, is not a record, or carries a
        /// different ID. Consecutive same-ID siblings therefore form one group, and only its first
        /// member qualifies. A node whose isTheorem is false always gives false.
        /// </summary>
        public static bool isFirstTheorem(CNode node)
        {   bool bIsFirstTheorem = false;

            if(node.isTheorem)
            {   if(node.previousSibling == null)
                {   bIsFirstTheorem = true; }
                else
                {   if(node.previousSibling.isTheorem)
                    {   if(node.Theorem.ID != node.previousSibling.Theorem.ID)
                        {   bIsFirstTheorem = true; }
                    }
                    else
                    {   bIsFirstTheorem = true; }
                }
            }

            return bIsFirstTheorem;
        }

        /// <summary>
        /// Works like isFirstTheorem but uses the next sibling, so it marks the last member of a
        /// same-ID group.
        /// </summary>
        public static bool isLastTheorem(CNode node)
        {
            bool bIsLastTheorem = false;

            if (node.isTheorem)
            {
                if (node.nextSibling == null)
                {
                    bIsLastTheorem = true;
                }
                else
                {
                    if (node.nextSibling.isTheorem)
                    {
                        if (node.Theorem.ID != node.nextSibling.Theorem.ID)
                        {
                            bIsLastTheorem = true;
                        }
                    }
                    else
                    {
                        bIsLastTheorem = true;
                    }
                }
            }

            return bIsLastTheorem;
        }

        /// <summary>
        /// Rebuilds the string the first constructor parses, with the flags written as "True" or
        /// "False". The string parses back to the same values only if no field contains '@' and
        /// Class itself starts with the prefix, because the constructor tests the start of the
        /// whole string.
        /// </summary>
        public string get_titleAttribute()
        {   string titleAttribute = "";

            titleAttribute = this.Class + "@" +
                             this.ID + "@" +
                             this.Caption + "@" +
                             this.Postfix + "@" +
                             this.Number + "@" +
                             this.Text_Italic.ToString() + "@" +
                             this.m_Caption_Italic.ToString() + "@" +
                             this.Caption_Bold.ToString() + "@" +
                             this.m_Root.ToString();

            return titleAttribute;
        }


        public bool IsRoot
        {   get { return this.m_Root; }
            set { this.m_Root = value; }
        }

		public bool Text_Italic
		{	get { return this.m_Text_Italic; }
			set {this.m_Text_Italic = value; }
		}

        public bool Caption_Italic
        {	get { return this.m_Caption_Italic; }
            set { this.m_Caption_Italic = value; }
        }

        public bool Caption_Bold
        {	get { return this.m_Caption_Bold; }
            set { this.m_Caption_Bold = value; }
        }

        /// <summary>
        /// Needs a Class longer than 16 characters that starts with the 16-character prefix ending
        /// in '-'. The rest is lowercased and its first letter capitalised, so
        /// "s4s-environment-LEMMA" gives "Lemma". Any other Class, including null, which throws
        /// inside the try, gives an empty string.
        /// </summary>
        public string Type
        {   get
            {   string sType = "";
                string sClass = "";

                sClass = this.Class;

                try
                {   if (sClass.Length > 16 && sClass.Substring(0, 16) == "s4s-environment-")
                    {   sType = sClass.Substring(16, sClass.Length - 16);
                        sType = sType.ToLower();
                        sType = sType.Substring(0, 1).ToUpper() + sType.Substring(1, sType.Length - 1);
                    }
                }catch { }


                return sType;
            }
        }

        public string Caption
		{
			get { return this.m_Caption; }
			set { this.m_Caption = value; }
		}

        public string Postfix
		{
			get { return this.m_Postfix; }
			set { this.m_Postfix = value; }
		}

		public string Number
		{
			get { return this.m_Number; }
			set { this.m_Number = value; }
		}

		public string Class
		{
			get { return this.m_Class; }
			set { this.m_Class = value; }
		}
        
        public string ID
		{
			get { return this.m_Id; }
			set { this.m_Id = value; }
		}

        /// <summary>
        /// Example: Type "Lemma" and ID "L2" give "LEMMA.L2"; with an empty Type the result starts
        /// with a bare dot.
        /// </summary>
        public string Full_ID
        {   get
            {   string fullId = "";

                fullId = this.Type.Trim().ToUpper() + "." + this.ID;

                return fullId;
            }
        }


        public override string ToString()
        {
            return this.Type;
        }

    }
}
