/*
 * Turns a Padding to and from the text "Left;Top;Right;Bottom" for the property grid and designer.
 * The expandable base converter lets each side be edited on its own row.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Globalization;
using System.Xml.Serialization;
using System.Resources;
using System.ComponentModel.Design.Serialization;


namespace Garlanix.ToolbarLib
{
	internal class PaddingTypeConverter : ExpandableObjectConverter 
	{

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type t) 
		{
			if (t == typeof(String)) 
			{
				return true;
			}
			return base.CanConvertFrom(context, t);
		}

		public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo info, Object value) 
		{
			if (value is String) 
			{
				try 
				{
					// Parse the padding infomation from the value string, 

					string[] v = ((string)value).Split(';'); 

					// Exactly four fields are required: "1;2;3;4" gives Left 1, Top 2, Right 3,
					// Bottom 4. Input such as "1;2;3", or a field that is not a number, falls
					// through to the ArgumentException below.
					if(v.Length == 4)
					{
						Padding p = new Padding();
						p.Left = System.Convert.ToInt32(v[0]);
						p.Top = System.Convert.ToInt32(v[1]);
						p.Right = System.Convert.ToInt32(v[2]);
						p.Bottom = System.Convert.ToInt32(v[3]);

						return p;
					}
				}
				catch
				{ 
				}
				// Failed so throw an argument exception
				throw new ArgumentException("Cannot convert '" + (string)value + "' to type Padding");
			}
            
			return base.ConvertFrom(context, info, value);

		}

		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destType) 
		{
			if (destType == typeof(String)) 
			{
				try 
				{
					// A value that is not a Padding fails the cast, and a null one fails on
					// p.Left; both are caught and produce an empty string.
					Padding p = (Padding)value;
					string toReturn = p.Left.ToString() + ";" + p.Top.ToString() + ";" + p.Right.ToString() + ";" + p.Bottom.ToString();
					return toReturn;
				}
				catch
				{
					return "";
				}
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
