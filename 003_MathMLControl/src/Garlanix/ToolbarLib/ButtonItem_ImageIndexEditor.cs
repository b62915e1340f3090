/*
 * Paints a small preview of the selected image next to an image-index value in the property grid.
 * It finds the ImageList the same way as the image-index converter: on the edited object,
 * otherwise on its parent.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Garlanix.ToolbarLib
{
	internal class ButtonItem_ImageIndexEditor : System.Drawing.Design.UITypeEditor
	{

		
		/// <summary>
		/// Returning true makes the grid reserve a preview box and call PaintValue for every value.
		/// </summary>
		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs pe)
		{
			Image img = null;
			int val = (int)pe.Value;
			ArrayList objects = new ArrayList();
			ImageList imageList = null;

			if (pe.Context.Instance != null && val >= 0) 
			{
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(pe.Context.Instance);
				PropertyDescriptor prop;
				if ((prop = props.Find("ImageList", false)) != null) 
				{
					imageList = (ImageList)prop.GetValue(pe.Context.Instance);
				}
				else if ((prop = props.Find("Parent", false)) != null) 
				{
					Object parentValue = prop.GetValue(pe.Context.Instance);
					PropertyDescriptorCollection propsParent = TypeDescriptor.GetProperties(parentValue);
					PropertyDescriptor propParent;
					if((propParent = propsParent.Find("ImageList",false)) != null)//We sould get the properties of the Parent
						imageList = (ImageList)propParent.GetValue(parentValue);
				}

				// Index 2 needs at least three images. An index past the end, a negative index or
				// a missing image list leaves the preview blank.
				if(imageList != null && imageList.Images.Count > val)
				{
					img = imageList.Images[val];
				}
			}

			if(val >= 0)
			{
				if (img == null) 
				{
					return;
				}

				pe.Graphics.DrawImage(img, pe.Bounds);
			}
			
		}
	}
}
