/*
 * Tracks a container's toolbars in one ordered list plus two lookup tables, keyed by Guid and by
 * Name, so a toolbar can be found by position, identifier or name. Add, Insert and Remove update
 * all three together. Hashtable throws on a duplicate or null key and the catch swallows it, so
 * the first toolbar stored under a key keeps that key. Helper methods compute where a toolbar
 * belongs in the list by DockOffset or MaxWidth. CheckGuids restores lookup entries for list
 * members that have none.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Resources;
using System.ComponentModel.Design.Serialization;
using System.Runtime.CompilerServices;

namespace Garlanix.ToolbarLib
{
	internal class ToolBarCollection
	{
		private ArrayList m_List = new ArrayList();
		private Hashtable m_Hash = new Hashtable(); //key=guid, value=toolbar
		private Hashtable m_HashName = new Hashtable(); //key=name, value=toolbar

		public ToolBarCollection()
		{
		}

		/// <summary>
		/// Only adds missing keys. An entry left under an old Guid or Name is not removed, and a
		/// key already held by another toolbar stays with that toolbar.
		/// </summary>
		protected internal void CheckGuids()
		{
			for(int cnt=0;cnt<this.Count;cnt++)
			{
				try
				{
					if(!this.m_Hash.ContainsKey(this[cnt].Guid))
						this.m_Hash.Add(this[cnt].Guid,this[cnt]);
				}
				catch
				{
				}

				try
				{
					if(!this.m_HashName.ContainsKey(this[cnt].Name))
						this.m_HashName.Add(this[cnt].Name,this[cnt]);
				}
				catch
				{
				}
			}
		}


		protected internal void Insert(int index, ToolBar toolbar)
		{
			try
			{
				this.m_List.Insert(index,toolbar);
			}
			catch
			{
			}

			try
			{
				this.m_Hash.Add(toolbar.Guid,toolbar);
			}
			catch
			{
			}

            try
            {
                this.m_HashName.Add(toolbar.Name, toolbar);
            }
            catch
            {
            }
		}

		public void Add(ToolBar toolbar)
		{
			this.m_List.Add(toolbar);

			try
			{
				this.m_Hash.Add(toolbar.Guid,toolbar);
			}
			catch
			{
			}

            try
            {
                this.m_HashName.Add(toolbar.Name, toolbar);
            }
            catch
            {
            }
		}

		public void Remove(ToolBar toolbar)
		{
			this.m_List.Remove(toolbar);

			try
			{
				this.m_Hash.Remove(toolbar.Guid);
			}
			catch
			{
			}

            try
            {
                // Removes whatever toolbar is stored under this name, which is this one unless
                // another toolbar claimed the name first.
                this.m_HashName.Remove(toolbar.Name);
            }
            catch
            {
            }
		}

		/// <summary>
		/// Walks back from the end while the previous toolbar's DockOffset is larger, returning the
		/// position just after the last toolbar at or below offset. With offsets [0,10,20] and
		/// offset 15 it steps from 3 to 2, then stops because 10 is not above 15. A toolbar with an
		/// equal offset is placed after the existing ones. The result keeps the list ordered only
		/// when it is already sorted by DockOffset.
		/// </summary>
		protected internal int GetListIndex_ByOffset(int offset)
		{
			int index = this.m_List.Count;

			while(index > 0 && ((ToolBar)this.m_List[index-1]).DockOffset > offset)
				index--;

			return index;
		}


        protected internal int IndexOf(ToolBar toolbar)
        {
            int index = -1;


            try
            {
                index = this.m_List.IndexOf(toolbar);
            }
            catch
            {
            }

            return index;
        }

		/// <summary>
		/// The same backward scan as GetListIndex_ByOffset, compared on MaxWidth.
		/// </summary>
		protected internal int GetListIndex_ByMaxWidth(int maxWidth)
		{
			int index = this.m_List.Count;

			while(index > 0 && ((ToolBar)this.m_List[index-1]).MaxWidth > maxWidth)
				index--;

			return index;
		}


        public ToolBar this[Guid guid]
        {
            get
            {
                ToolBar tb = null;

                try
                {
                    tb = (ToolBar)this.m_Hash[guid];
                }
                catch
                {
                    tb = null;
                }

                return tb;

            }
        }

        public ToolBar this[string name]
        {
            get
            {
                ToolBar tb = null;

                try
                {
                    // A missing name gives null from Hashtable; a null name throws, and the catch
                    // also turns that into null.
                    tb = (ToolBar)this.m_HashName[name];
                }
                catch
                {
                    tb = null;
                }

                return tb;

            }
        }


		public ToolBar this[int index] 
		{
			get
			{
				ToolBar tb = null;

				try
				{
					if(index < this.m_List.Count)
						tb = (ToolBar)this.m_List[index];
				}
				catch
				{
				}


				return tb;

			}
		}

		protected internal void Clear()
		{
			this.m_List.Clear();
			this.m_Hash.Clear();
			this.m_HashName.Clear();
		}

		public int Count
		{
			get {return this.m_List.Count;}
		}
	}
}
