using System;
using System.Windows.Forms;
using System.Drawing;
using MathEdit.Node;
using System.Security.Cryptography;

namespace CSS
{
	public class CStyleAttribute
	{
		/// <summary>
		/// Returns "" when there is no node, no attribute list or no style attribute.
		/// </summary>
		static public string getStyleAttribute(MathEdit.Node.CNode node,string sName)
		{
            string sAttValue = "";
            try
            {
                CAttribute attStyle;
                string sStyle = "";
                if (node != null)
                {
                    if (node.mAttributes != null)
                    {
                        attStyle = node.mAttributes.getNamedAttribute("style");
                        if (attStyle != null)
                        {
                            sStyle = attStyle.val;
                            sAttValue = getStyleAttribute(sStyle, sName);
                            //get value from style attribute string
                        }//end if att not null
                    }
                }
            }
            catch
            {
                sAttValue = "";
            }
            return sAttValue;
		}

		/// <summary>
		/// Returns the trimmed value of the first "name:" entry in an inline CSS string such as
		/// "color:red; font-size:12pt", or "" when the entry is absent.
		/// </summary>
		static public string getStyleAttribute(string sStyle,string sName)
		{
            string sAttValue = "";
            try
            {
                if (sStyle.Length > 0)
                {
                    //remove anything after last ;
                    while (sStyle.Length > 0 && sStyle[sStyle.Length - 1] == ';')
                    {
                        sStyle = sStyle.Substring(0, sStyle.Length - 1);
                    }
                    if (sStyle.Length > 0)
                    {
                        int index = 0;
                        int foundindex = 0;
                        //look for first occurance of name in the string that has a leading ; or  is the first item
                        index = sStyle.IndexOf(sName + ":", 0, sStyle.Length);
                        // A match at position 0 needs no separator check, but a later match must
                        // follow ';' or whitespace so that "color" does not match inside
                        // "background-color".
                        if (index > 0) //the item is not the first, make sure it has a leading ; or a space
                        {
                            if (sStyle[index - 1] != ';' && (!char.IsWhiteSpace(sStyle[index - 1])))//if there is none then next try
                            {
                                //there is a chance that we found a postfix of the desired name,
                                //so continue after the current found position untill the end of the original string, if we reach the end of the original string without finding the desired name except as postfix of other names then we return the empty string "" ;
                                if (index < sStyle.Length)
                                {
                                    // Only one further match is tried; if that one is also
                                    // embedded in a longer name it is still accepted.
                                    index = sStyle.IndexOf(sName + ":", index + 1, sStyle.Length - index - 1);
                                }
                                else //we are already at the end of the string
                                {
                                    index = -1;
                                }
                            }
                        }
                        if (index != -1)
                        {
                            foundindex = sStyle.IndexOf(":", index, sStyle.Length - index);
                            // A name followed by ':' at the very end of the string gives an empty
                            // value.
                            if (foundindex != -1 && foundindex + 1 < sStyle.Length) //found ':'
                            {
                                index = foundindex + 1;
                                foundindex = sStyle.IndexOf(";", index, sStyle.Length - index);
                                if (foundindex != -1)
                                {
                                    sAttValue = sStyle.Substring(index, foundindex - index).Trim();
                                }
                                else
                                {
                                    foundindex = sStyle.Length;
                                    sAttValue = sStyle.Substring(index, foundindex - index).Trim();
                                }
                            }// found the match
                        }//end if found match index
                    }//end if length>0 again
                }//end if lenght >0
            }
            catch
            {
                sAttValue = "";
            }
            return sAttValue;
		}
			
		/// <summary>
		/// Replaces an entry by deleting the style attribute, taking out the old entry and
		/// appending "name:value" at the end, so the entry moves to last place.
		/// </summary>
		static public void setStyleAttribute(MathEdit.Node.CNode node,string sName,string sValue)
		{
            try
            {
                CAttribute attStyle;
                string sStyle = "";
                if (node != null)
                {
                    if (node.mAttributes != null)
                    {
                        attStyle = node.mAttributes.getNamedAttribute("style");
                        if (attStyle != null)
                        {
                            sStyle = attStyle.val;
                            // The attribute is removed before editing and set again below; if an
                            // exception occurs between these steps, the node is left with no
                            // style.
                            node.mAttributes.deleteAttribute(attStyle);
                            while (sStyle.Length > 0 && sStyle[sStyle.Length - 1] == ';')
                            {
                                sStyle = sStyle.Substring(0, sStyle.Length - 1);
                            }
                            if (sStyle.Length > 0)
                            {
                                int index = 0;
                                int foundindex = 0;
                                //look for first occurance of name in the string that has a leading ; or  is the first item
                                index = sStyle.IndexOf(sName + ":", 0, sStyle.Length);
                                // A match past position 0 is searched again with a leading ';' or
                                // ' ', so that a suffix of a longer name is not removed.
                                if (index > 0)
                                {
                                    index = sStyle.IndexOf(";" + sName + ":", 0, sStyle.Length);//we didn't find the first occurence with a leading ;
                                    if (index != -1)// found the first occurence
                                    {
                                        index = index + 1;
                                    }
                                    else //we didn't find it with a space, we try without any leading char at all
                                    {
                                        index = sStyle.IndexOf(" " + sName + ":", 0, sStyle.Length);
                                        if (index != -1)
                                        {
                                            index = index + 1;
                                        }
                                    }
                                }
                                if (index != -1) // the item has been found
                                {
                                    foundindex = sStyle.IndexOf(";", index, sStyle.Length - index);
                                    if (foundindex != -1)
                                    {
                                        while (sStyle.Length > 0)
                                        {
                                            // This loop body runs once; it only guards against an
                                            // empty string.
                                            sStyle = sStyle.Remove(index, foundindex - index + 1);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        while (sStyle.Length > 0)
                                        {
                                            sStyle = sStyle.Remove(index, sStyle.Length - index);
                                            break;
                                        }
                                    }
                                }//end if index!=-1
                            }//end if has a length
                        }//end if has att
                    }
                    else //create it if it doesn't exist already
                    {
                        // A node without an attribute list gets a new one holding only this entry.
                        node.mAttributes = new CAttributeList();
                    }//end if attlist is not empty
                    //remove anything after last ;
                    while (sStyle.Length > 0 && sStyle[sStyle.Length - 1] == ';')
                    {
                        sStyle = sStyle.Substring(0, sStyle.Length - 1);
                    }
                    // ';' is the separator between entries; no trailing ';' is written.
                    if (sStyle.Length > 0) { sStyle += ";"; }//end if
                    sStyle += sName + ":" + sValue;
                    if (sStyle.Length > 0)
                    {
                        node.mAttributes.setAttribute("style", sStyle);
                    }
                }//end if node is not null
            }
            catch
            {

            }

		}//end set

		/// <summary>
		/// Removes the first matching entry; other entries keep their order.
		/// </summary>
		static public void deleteStyleAttribute(MathEdit.Node.CNode node,string sName)
		{
            try
            {
                CAttribute attStyle;
                string sStyle = "";
                if (node != null)
                {
                    if (node.mAttributes != null)
                    {
                        attStyle = node.mAttributes.getNamedAttribute("style");
                        if (attStyle != null)
                        {
                            sStyle = attStyle.val;
                            node.mAttributes.deleteAttribute(attStyle);
                            int index = 0;
                            int foundindex = 0;
                            //look for first occurance of name in the string that has a leading ; or  is the first item
                            index = sStyle.IndexOf(sName + ":", 0, sStyle.Length);
                            if (index > 0)
                            {
                                index = sStyle.IndexOf(";" + sName + ":", 0, sStyle.Length);//we didn't find the first occurence with a leading ;
                                if (index != -1)// found the first occurence
                                {
                                    index = index + 1;
                                }
                                else //we didn't find it with a space, we try without any leading char at all
                                {
                                    index = sStyle.IndexOf(" " + sName + ":", 0, sStyle.Length);
                                    if (index != -1)
                                    {
                                        index = index + 1;
                                    }
                                }
                            }
                            if (index != -1)
                            {
                                foundindex = sStyle.IndexOf(";", index, sStyle.Length - index);
                                if (foundindex != -1)
                                {
                                    while (sStyle.Length > 0)
                                    {
                                        sStyle = sStyle.Remove(index, foundindex - index + 1);
                                        break;
                                    }
                                }
                                else
                                {
                                    while (sStyle.Length > 0)
                                    {
                                        sStyle = sStyle.Remove(index, sStyle.Length - index);
                                        break;
                                    }
                                }
                            }//end if index!=-1

                            //remove anything after last ;
                            while (sStyle.Length > 0 && sStyle[sStyle.Length - 1] == ';')
                            {
                                sStyle = sStyle.Substring(0, sStyle.Length - 1);
                            }
                            // When nothing remains, the style attribute is left deleted rather
                            // than set to "".
                            if (sStyle.Length > 0)
                            {
                                node.mAttributes.setAttribute("style", sStyle);
                            }
                        }//end if attlist is not empty
                    }//end if has att
                }//end if node is not null
            }
            catch
            {

            }
		}//end del
	};//end class 

	public class CMarginLength
	{
		public string m_sMarginLength="";
		public string m_sUnit="";
		public enum enum_unit{none,ex,px,em,mm,cm,inch,percent, pt};
		public enum_unit m_Unit=enum_unit.none;
		public string m_sValue="";
		public double m_Value=0;

		/// <summary>
		/// Parses like CFontSize but keeps only the number and unit; it does not convert to points.
		/// </summary>
		public CMarginLength(string sMarginLength)
		{
			try
			{
				m_sMarginLength=sMarginLength;
				int cnt=m_sMarginLength.Length;
				string sValue="";
				string sUnit="";
				for(int i=0;i<cnt;i++)
				{
					char CHAR=m_sMarginLength[i];
					if(char.IsDigit(CHAR) || char.IsPunctuation(CHAR))
					{
						if(CHAR!='%' && CHAR!='-')
						{
							sValue+=CHAR;
						}
					}
					if(char.IsLetter(CHAR) || CHAR=='%' || CHAR=='-')
					{
						sUnit+=CHAR;
					}
				}
				sValue=sValue.Trim().ToUpper();
				m_sValue=sValue;
				try			
				{
					m_sValue=m_sValue.Replace(".",System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					if(m_sValue.Length > 0)
					{
						m_Value=System.Convert.ToDouble(m_sValue);							
					}
				}
				catch
				{
				}						
				sUnit=sUnit.Trim().ToUpper();
				// An unrecognised or empty unit becomes px, so a bare "10" means 10px.
				switch(sUnit)
				{
					case "PT":
						m_sUnit="pt";
						m_Unit=enum_unit.pt;
						break;
					case "EM":
						m_sUnit="em";
						m_Unit=enum_unit.em;
						break;
					case "EX":
						m_sUnit="ex";
						m_Unit=enum_unit.ex;
						break;
					case "PX":
						m_sUnit="px";
						m_Unit=enum_unit.px;
						break;
					case "MM":
						m_sUnit="mm";
						m_Unit=enum_unit.mm;
						break;
					case "CM":
						m_sUnit="cm";
						m_Unit=enum_unit.cm;
						break;
					case "IN":
						m_sUnit="in";
						m_Unit=enum_unit.inch;
						break;
					case "%":
						m_sUnit="%";
						m_Unit=enum_unit.percent;
						break;
					default:
						m_sUnit="px";
						m_Unit=enum_unit.px;
						break;
				}//end switch
			}
			catch
			{
				m_sUnit="px";
				m_Unit=enum_unit.px;
			}
		}//end constructor
	}

	public class SPAN_StyleAttribute_Parser
	{
		private System.Drawing.Color m_color=System.Drawing.Color.Black;
		private System.Drawing.Color m_bgkcolor=System.Drawing.Color.White;
		private string m_FontFamily="";
		public string m_sFontSize="";
		public bool bColor=false;
		public bool bBackColor=false;
		public bool bFontFamily=false;
		public bool bFontSize=false;
		public bool bUnderline=false;

		/// <summary>
		/// Every entry is read with getStyleAttribute; an absent entry leaves its flag false and
		/// its default value.
		/// </summary>
		public SPAN_StyleAttribute_Parser(string sStyle)
		{
			string sColor="";
			string sBackColor="";
			string sFontFamily="";
			string sFontSize="";
			string sTextDecoration="";

			sColor=CSS.CStyleAttribute.getStyleAttribute(sStyle,"color");
			sBackColor=CSS.CStyleAttribute.getStyleAttribute(sStyle,"background-color");
			sFontFamily=CSS.CStyleAttribute.getStyleAttribute(sStyle,"font-family");
			sFontSize=CSS.CStyleAttribute.getStyleAttribute(sStyle,"font-size");
			sTextDecoration=CSS.CStyleAttribute.getStyleAttribute(sStyle,"text-decoration");
			if(sColor.Length>0)
			{
				// A colour that FromHtml cannot read leaves the default colour and the flag false.
				try
				{
					m_color=System.Drawing.ColorTranslator.FromHtml(sColor);
					bColor=true;
				}
				catch
				{
				}
			}
			if(sBackColor.Length>0)
			{
				try
				{
					m_bgkcolor=System.Drawing.ColorTranslator.FromHtml(sBackColor);
					bBackColor=true;
				}
				catch
				{
				}
			}
			if(sFontFamily.Length>0)
			{
				m_FontFamily=sFontFamily;
				bFontFamily=true;
			}
			if(sFontSize.Length>0)
			{
				m_sFontSize=sFontSize;
				bFontSize=true;
			}
			if(sTextDecoration.Length>0)
			{
				sTextDecoration=sTextDecoration.Trim().ToUpper();
				// Only an exact "underline" sets the flag; a list such as "underline overline"
				// does not.
				if(sTextDecoration=="UNDERLINE")
				{
					bUnderline=true;
				}
			}
		}//end constructor

		public string getFontSize()
		{
			return m_sFontSize;
		}

		public System.Drawing.Color getColor()
		{
			return m_color;
		}

		public System.Drawing.Color getBackColor()
		{
			return  m_bgkcolor;
		}

		public string getFontFamily()
		{
			return m_FontFamily;
		}
	}



	public class CNumberingStyle
	{
		public bool m_Active=true;
		public string m_Label="";
		public enum_NumberingSchema m_NumberSchema=enum_NumberingSchema.section;


		public CNumberingStyle(bool active,string label,enum_NumberingSchema numberSchema)
		{
			m_Active=active;
			m_NumberSchema=numberSchema;
			m_Label=label;
		}

		public CNumberingStyle(bool active)
		{
			m_Active=active;
			m_NumberSchema=enum_NumberingSchema.none;
			m_Label="";
		}
	}


	public class CNumberingSettings
	{
		public CNumberingStyle Sections; 
		public CNumberingStyle Equations;
		public CNumberingStyle Tables;
		public CNumberingStyle Figures; 

		public CNumberingSettings()
		{
			// Sections are numbered with no label and no schema.
			Sections=new CNumberingStyle(true);
			Equations=new CNumberingStyle(true,"",enum_NumberingSchema.simple);
			// Tables and figures are labelled "Tab." and "Fig." and numbered with the section
			// schema; equations use the simple schema.
			Tables=new CNumberingStyle(true,"Tab.",enum_NumberingSchema.section);
			Figures=new CNumberingStyle(true,"Fig.",enum_NumberingSchema.section);
		}
	}
}
