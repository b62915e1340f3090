/*
 * Describes one kind of document element: its namespace, category, display name, XML tag, child
 * count bounds and a bit-encoded mask of allowed child categories. The constructor picks the mask
 * from the category, with exceptions for a few types, and categories that the switch does not name
 * keep the mask at 0.
 */
using System;

namespace MathEdit.Types {
	public class CMathType {
		public enumType		MathML_Type;
		public String		name;
		public String		xmlTag;
		public int			minChilds;
		public int			maxChilds;
		public enumNamespace Namespace;
		public enumCategory  Category;
		
		/// <summary>
		/// Stays 0 when the switch below matches no case, as for the M_glyphToken, M_TableAlign and
		/// S_Entity entries built by the collection.
		/// </summary>
		public int			allowedChildCategory =0;

		/// <summary>
		/// Constructor for MathTypes
		/// this constructor initializes all parameters and computes
		/// the bit encoded variable allowedChildCategory
		/// </summary>
		public CMathType(enumNamespace Namespace,String pName, String pXmlTag, enumType type, enumCategory Category, int minChilds, int maxChilds) {
			this.Namespace	= Namespace;
			MathML_Type		= type;
			this.Category	= Category;
			name			= pName;
			xmlTag			= pXmlTag;
			this.minChilds	= minChilds;
			this.maxChilds	= maxChilds;

			switch (Category) {
				case enumCategory.M_Root: 
				{
					// Only m_error gets 2047, here and under M_Layout. Every other root or layout
					// type gets 62, so M_Root and M_Layout give the same result.
					if (type == enumType.m_error) {
						allowedChildCategory = 2047;
					} else {
						allowedChildCategory = 62;
					}
					break;
				}

				case enumCategory.M_Token:
				{
					allowedChildCategory = 32832;
					break;
				}

				case enumCategory.M_msToken:
				{
					allowedChildCategory = 49152;
					break;
				}

				case enumCategory.M_Layout:
				{
					if (type == enumType.m_error) {
						allowedChildCategory = 2047;
					} else {
						allowedChildCategory = 62;
					}
					break;
				}

				case enumCategory.M_Script:
				{
					// m_none and m_prescripts get no allowed child categories, in line with the
					// 0,0 child bounds the collection passes for them.
					if (type == enumType.m_none || type == enumType.m_prescripts) {
						allowedChildCategory = 0;
					} else {
						allowedChildCategory = 62;
					}
					break;
				}

				case enumCategory.M_Table:
				{
					allowedChildCategory = 640;
					break;
				}

				case enumCategory.M_TableRow:
				{
					allowedChildCategory = 256;
					break;
				}

				case enumCategory.M_TableCell:
				{
					allowedChildCategory = 62;
					break;
				}

				case enumCategory.H_Standard:
				{
					allowedChildCategory = 22529;
					break;
				}

				case enumCategory.S_Standard:
				{
					allowedChildCategory = 20480;
					break;
				}

				case enumCategory.S_Word:
				{
					allowedChildCategory = 0;
					break;
				}
			}
		}
	}
}
