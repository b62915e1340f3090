/*
 * Holds four integer margins, each defaulting to 2. The property grid edits them as expandable
 * sub-properties, and PaddingTypeConverter reads and writes them as a semicolon-separated string.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Resources;
using System.ComponentModel.Design.Serialization;

namespace Garlanix.ToolbarLib
{
	internal class Padding
	{
		private int m_Left = 2;
		private int m_Right = 2;
		private int m_Top = 2;
		private int m_Bottom = 2;
		/// <summary>
		/// DefaultValue(2) lets the designer skip writing an unchanged 2 and show other values as
		/// modified. NotifyParentProperty marks the owning property changed when this one is
		/// edited, and Repaint redraws the grid.
		/// </summary>
		[System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.Repaint), System.ComponentModel.DefaultValueAttribute(2), System.ComponentModel.NotifyParentPropertyAttribute(true)]
		public int Left
		{
			get {return this.m_Left;}
			set {this.m_Left = value;}
		}

		[System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.Repaint), System.ComponentModel.DefaultValueAttribute(2), System.ComponentModel.NotifyParentPropertyAttribute(true)]
		public int Right
		{
			get {return this.m_Right;}
			set {this.m_Right = value;}
		}

		[System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.Repaint), System.ComponentModel.DefaultValueAttribute(2), System.ComponentModel.NotifyParentPropertyAttribute(true)]
		public int Top
		{
			get {return this.m_Top;}
			set {this.m_Top = value;}
		}

		[System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.Repaint), System.ComponentModel.DefaultValueAttribute(2), System.ComponentModel.NotifyParentPropertyAttribute(true)]
		public int Bottom
		{
			get {return this.m_Bottom;}
			set {this.m_Bottom = value;}
		}

		/// <summary>
		/// The order is Left, Top, Right, Bottom rather than declaration order, and it matches what
		/// PaddingTypeConverter parses; the defaults give "2;2;2;2".
		/// </summary>
		public override string ToString()
		{
			string toReturn = "";
			toReturn = this.Left.ToString() + ";" + this.Top.ToString() + ";" + 
						this.Right.ToString() + ";" + this.Bottom.ToString();
			return toReturn;
		}
	}
}
