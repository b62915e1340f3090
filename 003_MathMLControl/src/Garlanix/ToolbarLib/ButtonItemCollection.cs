/*
 * Keeps the ordered list of ButtonItem objects for one ToolBar and mirrors every change into that
 * toolbar's Controls collection, so list order and child-control membership move together. Adding
 * sets each button's ToolBar back-reference. Removal and moves also update the child controls when
 * the toolbar holds the button. Reads through Contains and the indexer return false or null
 * instead of throwing.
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
	internal class ButtonItemCollection
	{
		/// <summary>
		/// Insertion order is the button order; Add refuses duplicates.
		/// </summary>
		private ArrayList m_List = new ArrayList();
		private ToolBar m_ToolBar = null;

        public ButtonItemCollection(ToolBar toolBar)
		{
			this.m_ToolBar = toolBar;
		}

		/// <summary>
		/// A duplicate add does nothing, so adding the same button twice neither re-links it nor
		/// creates a second child control.
		/// </summary>
		public void Add(ButtonItem button)
		{
            if (!this.m_List.Contains(button))
            {
                this.m_List.Add(button);
                button.ToolBar = this.m_ToolBar;

                if (this.m_ToolBar != null &&
                    !this.m_ToolBar.Controls.Contains(button))
                    this.m_ToolBar.Controls.Add(button);

 
            }
		}


		public void AddRange(ButtonItem[] buttons)
		{
			if(buttons != null && buttons.Length > 0)
			{
				for(int cnt=0;cnt<buttons.Length;cnt++)
				{
					this.Add(buttons[cnt]);
				}
			}
		}


		/// <summary>
		/// Shifts a button by delta positions, with negative values moving toward the start. With
		/// [A,B,C], Move(C,-1) finds index 2, removes C to leave [A,B], inserts it at 1 to give
		/// [A,C,B], then lowers C's child index by one. A target outside 0..Count-1 changes nothing
		/// and returns false.
		/// </summary>
		protected internal bool Move(ButtonItem button,int delta)
		{
			bool retVal = false;

			try
			{
				int idx = this.m_List.IndexOf(button);
				if( idx >= 0 && idx < this.m_List.Count &&
					(idx + delta) >= 0 && (idx+delta) < this.m_List.Count)
				{
					
					this.m_List.Remove(button);
					this.m_List.Insert(idx+delta,button);

					if(this.m_ToolBar != null &&
                        this.m_ToolBar.Controls.Contains(button))
                    {
                        this.m_ToolBar.Controls.SetChildIndex(button,
                            this.m_ToolBar.Controls.GetChildIndex(button) + delta);
                    }

					retVal = true;
				}
			}
			catch
			{
			}


			return retVal;
		}


		public void Remove(ButtonItem button)
		{
			try
			{
				if(this.m_List.Contains(button))
				{
					this.m_List.Remove(button);

					if(this.m_ToolBar != null &&
                        this.m_ToolBar.Controls.Contains(button))
                    {
                        this.m_ToolBar.Controls.Remove(button);
                    }
				}
			}
			catch
			{
			}
		}

		public bool Contains(Object item)
		{
			bool retVal = false;

			try
			{
				retVal = this.m_List.Contains(item);
			}
			catch
			{
			}

			return retVal;
		}


		public ButtonItem this[int index] 
		{
			get
			{
				ButtonItem bi = null;

				try
				{
					// A negative index makes ArrayList throw, and the catch turns that into null,
					// the same result as an index past the end.
					if(index < this.m_List.Count)
						bi = (ButtonItem)this.m_List[index];
				}
				catch
				{
				}


				return bi;
			}
		}

		public int Count
		{
			get {return this.m_List.Count;}
		}
	}
}
