/*
 * Converts a toolbar button's image index to and from text in the property grid, with -1 meaning
 * no image and shown as "(none)". It also supplies a drop-down of valid indices, taken from the
 * ImageList of the edited object or of its parent.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Drawing;
using System.Drawing.Design;

namespace Garlanix.ToolbarLib
{
	using System.Globalization;

	internal class ButtonItem_ImageIndexConverter : System.Windows.Forms.ImageIndexConverter 
	{
		public override Object ConvertFrom(ITypeDescriptorContext context,        CultureInfo culture, Object value) 
		{
			object ret;
			// Non-string input returns null without consulting the base converter; "(none)", the
			// empty string and unparsable text all map to -1.
			if (value is String) 
			{
				if ( ! ((String)value).Equals("(none)") && ! ((String)value).Equals("")) 
				{    
					try 
					{
						ret = int.Parse((String)value);
					}
					catch 
					{
						ret = -1;
					}

				}
				else 
				{
					//Image none.
					ret = -1;
				}
			}
			else 
			{
				return null;
			}
			return ret;
		}

		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType) 
		{
			if(value is int) 
			{                               
				// Any negative index, not only -1, is shown as "(none)". A value that is not an
				// int yields null, whatever destinationType was asked for.
				if ((int) value >= 0) 
				{
					return ((int) value).ToString();
				}
				else 
				{
					return "(none)";
				}
			}
			return null;
			
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
		{
			ArrayList objects = new ArrayList();
			ImageList imageList = null;
			if (context.Instance != null) 
			{
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(context.Instance);
				PropertyDescriptor prop;
				// The object's own ImageList property wins. Parent is consulted only when the
				// object has no such property, and only the parent's ImageList is read.
				if ((prop = props.Find("ImageList", false)) != null) 
				{
					imageList = (ImageList)prop.GetValue(context.Instance);
				}
					else if ((prop = props.Find("Parent", false)) != null) 
				{
					Object parentValue = prop.GetValue(context.Instance);
					PropertyDescriptorCollection propsParent = TypeDescriptor.GetProperties(parentValue);
					PropertyDescriptor propParent;
					if((propParent = propsParent.Find("ImageList",false)) != null)//We sould get the properties of the Parent
						imageList = (ImageList)propParent.GetValue(parentValue);
				}

				// With three images the list is 0, 1, 2, then -1; when no image list is found the
				// drop-down is empty.
				if (imageList != null) 
				{
					for(int i=0; i < imageList.Images.Count; i++) 
					{
						objects.Add(i);
					}
					objects.Add((int)-1);
				}
			}
			return new StandardValuesCollection(objects);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) 
		{
			if (context.Instance != null) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
		}
	}
}
