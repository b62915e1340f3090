/*
 * Keeps a registry of filter items, each with an integer id, a name, an active flag and two
 * counters, and saves the active flags to an XML file and reads them back. Add registers each id
 * once, in a hashtable for lookup by id and in a list that keeps insertion order. Saving walks the
 * list, while loading, IsActive and SetCount go through the hashtable. Loading only updates items
 * already added, so every item must be registered with Add before load_UnicodeCategories_Filter is
 * called.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;

namespace Garlanix.MathML.Entities
{

	public class CUnicodeCategories_Filter
	{	public int m_ID = 0;

		/// <summary>
		/// Lookup by id; it holds the same item objects as the list, so a change made through
		/// either one is seen by both.
		/// </summary>
		private Hashtable m_UnicodeCategories_Hash = null;
		/// <summary>
		/// Insertion order, used for saving and for access by position.
		/// </summary>
		private ArrayList m_UnicodeCategories_Array = null;

		public CUnicodeCategories_Filter()
		{	this.m_UnicodeCategories_Hash = new Hashtable();
			this.m_UnicodeCategories_Array = new ArrayList();
		}

		/// <summary>
		/// Writes one category element per listed item, with its id, its active flag as "True" or
		/// "False", and its name. An item that fails is skipped, and any other failure, such as an
		/// unwritable path, is swallowed and reported nowhere.
		/// </summary>
		public void save_UnicodeCategories_Filter(string path, string fileName)
		{	try
			{	string pathFileName = "";

				pathFileName = Path.Combine(path, fileName);

				XmlDocument UnicodeCategories_Filter_XmlDoc = (XmlDocument)new XmlDocument();
				XmlNode nodeDoc = UnicodeCategories_Filter_XmlDoc.CreateNode(XmlNodeType.Element, "UnicodeCategories_Filter","");
				UnicodeCategories_Filter_XmlDoc.AppendChild(nodeDoc);


				XmlNode childNode = null;
				XmlAttribute att = null;
				object objUnicodeCategory = null;
				CUnicodeCategory_Filter_Item unicodeCategory = null;

				for(int length=0; length < this.Length; length ++)
				{	try
					{	childNode = UnicodeCategories_Filter_XmlDoc.CreateNode(XmlNodeType.Element, "category","");

						objUnicodeCategory = this.m_UnicodeCategories_Array[length];

						if(objUnicodeCategory != null)
						{	unicodeCategory = (CUnicodeCategory_Filter_Item)objUnicodeCategory;
							if(unicodeCategory != null)
							{	att = UnicodeCategories_Filter_XmlDoc.CreateAttribute("", "index", "");	att.Value = unicodeCategory.ID.ToString();	childNode.Attributes.Append(att);
								att = UnicodeCategories_Filter_XmlDoc.CreateAttribute("", "active", "");	att.Value = unicodeCategory.Active.ToString();	childNode.Attributes.Append(att);
								att = UnicodeCategories_Filter_XmlDoc.CreateAttribute("", "name", "");	att.Value = unicodeCategory.Name;	childNode.Attributes.Append(att);

								nodeDoc.AppendChild(childNode);
							}		
						}
					}
					catch{}
					
				}		

				UnicodeCategories_Filter_XmlDoc.Save(pathFileName);

			}catch{}
		}


		/// <summary>
		/// Restores only the active flags. Names in the file are ignored and no items are added. An
		/// index with no registered item, or an element whose attributes fail to convert, is
		/// skipped. A missing file leaves all flags unchanged.
		/// </summary>
		public void load_UnicodeCategories_Filter(string path, string fileName)
		{	try
			{	string pathFileName = ""; ;

				pathFileName = Path.Combine(path, fileName);

				if(File.Exists(pathFileName))
				{	XmlDocument XmlDoc = (XmlDocument)new XmlDocument();
					XmlDoc.Load(pathFileName);
				
					XmlNode nodeDoc = XmlDoc.DocumentElement;

					XmlNode childNode, attNode =null;

					int ImageCategoryID = 0;
					bool ImageCategoryActive = false;
					CUnicodeCategory_Filter_Item ImageCategory_row = null;
					object objUnicodeCategory;

					for (int imageCategoryLength = 0; imageCategoryLength < nodeDoc.ChildNodes.Count; imageCategoryLength ++)
					{	try { 
						
							// These are reset for each element, so an element with no index looks
							// up id 0 and one with no active attribute sets false, rather than
							// reusing the previous element's values.
							ImageCategoryID = 0;
							ImageCategoryActive = false;
							
							childNode = nodeDoc.ChildNodes[imageCategoryLength];
							attNode = childNode.Attributes.GetNamedItem( "index", "");

							if(attNode != null)
							{	ImageCategoryID = Convert.ToInt32(attNode.Value); }

							attNode = childNode.Attributes.GetNamedItem( "active", "");

							if(attNode != null)
							{	ImageCategoryActive = Convert.ToBoolean(attNode.Value); }

							ImageCategory_row = null;

							objUnicodeCategory = this.m_UnicodeCategories_Hash[ImageCategoryID];
									
							if(objUnicodeCategory != null)
							{	ImageCategory_row = (CUnicodeCategory_Filter_Item)objUnicodeCategory; 
								if(ImageCategory_row != null)
								{	ImageCategory_row.Active = ImageCategoryActive; }
							}
					
						}catch{}

					}	
				}

			}catch{}

			return;
		}

		/// <summary>
		/// An id that was never added reports false, so it counts as inactive.
		/// </summary>
		public bool IsActive(int id)
		{   CUnicodeCategory_Filter_Item item = null;
			try
			{   item = (CUnicodeCategory_Filter_Item)this.m_UnicodeCategories_Hash[id];

				if(item != null)
				{	if(item.ID == id)
					{	return item.Active; }
				}

			}catch {}

			return false;
		}

		/// <summary>
		/// Adds one to Count_All when bAll is true and to Count_FontExist otherwise; an id that was
		/// never added is ignored.
		/// </summary>
		public void SetCount(int id, bool bAll)
		{   CUnicodeCategory_Filter_Item item = null;
			try
			{   item = (CUnicodeCategory_Filter_Item)this.m_UnicodeCategories_Hash[id];

				if(item != null)
				{	if(item.ID == id)
					{	if(bAll)
						{	item.Count_All ++; }
						else
						{	item.Count_FontExist ++; }
					}
				}

			}catch {}
		}


		/// <summary>
		/// A duplicate id is ignored: the first name and flag stay, and the list gains no second
		/// entry. Example: Add(5,"A",true) followed by Add(5,"B",false) leaves one item, named A
		/// and active.
		/// </summary>
		public void Add(int id, string name, bool bActive)
		{	bool bExist = false;

			if(this.m_UnicodeCategories_Hash.Count > 0)
			{	try
				{	object objItem = this.m_UnicodeCategories_Hash[id];
					if(objItem != null)
					{	bExist = true; }
				}
				catch{}
			}

			if(bExist == false)
			{	
				CUnicodeCategory_Filter_Item filter = (CUnicodeCategory_Filter_Item)new CUnicodeCategory_Filter_Item(id, name, bActive);
                this.m_UnicodeCategories_Hash.Add(id, filter);
                this.m_UnicodeCategories_Array.Add(filter);
			}
		}

		public CUnicodeCategory_Filter_Item getItem_ByIndex(int index)
		{	CUnicodeCategory_Filter_Item item = null;

            // An index at or past Length gives null.
            if(index < this.Length)
			{	object obj1 = this.m_UnicodeCategories_Array[index];
				if(obj1 != null)
				{	item = (CUnicodeCategory_Filter_Item)obj1; }
			}
		
			
			return item;
		}



		public int Length
		{   get
			{	if(this.m_UnicodeCategories_Array != null)
				{	return this.m_UnicodeCategories_Array.Count; }
				
				return 0;
			}
		}

        
    }

    
    #region
    /// <summary>
    /// One filter entry. Its id and name are fixed at construction, while the flag and the counters
    /// can change.
    /// </summary>
    public class CUnicodeCategory_Filter_Item
	{	private int m_ID = 0;
		private bool m_Active = true;
		private string m_Name = "";
		private int m_Count_FontExist = 0;
		private int m_Count_All = 0;

		public CUnicodeCategory_Filter_Item(int id, string name, bool bActive)
		{	this.m_ID = id;
			this.m_Name = name;

			this.m_Active = bActive;
		}

		public int Count_All
		{	get{ return this.m_Count_All; }
			set { this.m_Count_All = value; }
		}

		public int Count_FontExist
		{	get{ return this.m_Count_FontExist; }
			set { this.m_Count_FontExist = value; }
		}

        public string Name
		{   get
			{	return m_Name; }
		}

		public int ID
		{	get
			{	return this.m_ID; }
		}

		public bool Active
		{   get
			{	return this.m_Active; }
			set { this.m_Active = value;}
		}

		/// <summary>
		/// Returns the name, so the item shows by its name wherever it is turned into text.
		/// </summary>
		public override string ToString()
		{	return this.m_Name; }
	}
    #endregion
 }
