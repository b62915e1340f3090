/*
 * Design-time support for a ToolBar: it may only sit inside a ToolBarContainer, can be dragged but
 * not resized, and exposes verbs to add a button and to move the toolbar up or down. Each verb
 * runs inside a designer transaction between OnComponentChanging and OnComponentChanged, so the
 * host can undo the change and write it back to code. Adding a button goes through the toolbar's
 * own designer-add method, while moves are handed to the owning container.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Resources;
using System.ComponentModel.Design.Serialization;

namespace Garlanix.ToolbarLib
{
	internal class ToolBar_Designer : ParentControlDesigner
	{
		private ToolBar MyControl;
		
		public override void Initialize(IComponent component)
		{
			base.Initialize (component);
			this.MyControl = (ToolBar)component;
		}

		public override bool CanBeParentedTo(IDesigner parentDesigner)
		{
			if(parentDesigner.Component is ToolBarContainer)
				return true;

			return false;
		}

		public override SelectionRules SelectionRules
		{
			get
			{
				return SelectionRules.Moveable;
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}
		/// <summary>
		/// The point arrives in screen coordinates. Returning true over a child button lets that
		/// button get the click instead of the designer selecting the toolbar.
		/// </summary>
		protected override bool GetHitTest(Point point)
		{
			point = this.MyControl.PointToClient (point);

			foreach(Control ctrl in this.MyControl.Controls)
			{
				Rectangle rect = ctrl.Bounds;
				if(rect.Contains(point))
					return true;
			}

			return false;
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				DesignerVerbCollection toReturn = new DesignerVerbCollection();
				toReturn.Add(new DesignerVerb("Add Button", new EventHandler(this.OnAddButton)) );
				toReturn.Add(new DesignerVerb("Move Up", new EventHandler(this.OnMoveUp)) );
				toReturn.Add(new DesignerVerb("Move Down", new EventHandler(this.OnMoveDown)) );
				return toReturn;
			}
		}

		private void OnAddButton(object sender, EventArgs e)
		{
			ButtonItem btn = null;
			
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			DesignerTransaction t;
			IComponentChangeService cs = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));

			t = host.CreateTransaction("Add Button");

			// Creating the button through the host sites it, so it gets a designer and is written
			// into the form's code.
			btn = (ButtonItem)host.CreateComponent(typeof(ButtonItem));
			
			cs.OnComponentChanging(this.MyControl,null);
            this.MyControl.AddButton_Designer(btn);
            // Invalidate forces a repaint so the new button appears at once on the design surface.
            this.MyControl.Invalidate();
			cs.OnComponentChanged(this.MyControl,null,null,null);
			
			t.Commit();
		}

		
		private void OnMoveUp(object sender, EventArgs e)
		{
			try
			{
				IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
				DesignerTransaction t;
				IComponentChangeService cs = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));

				t = host.CreateTransaction("Move Up");

				cs.OnComponentChanging(this.MyControl,null);
				// The container owns the toolbar order, so the move goes through it. If no
				// container is set, the resulting exception is swallowed and nothing changes.
				this.MyControl.ToolBarContainer.MoveToolBar_Up(this.MyControl);
				cs.OnComponentChanged(this.MyControl,null,null,null);
			
				t.Commit();
			}
			catch
			{
			}
		}


		private void OnMoveDown(object sender, EventArgs e)
		{
			try
			{
				IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
				DesignerTransaction t;
				IComponentChangeService cs = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));

				t = host.CreateTransaction("Move Up");

				cs.OnComponentChanging(this.MyControl,null);
				this.MyControl.ToolBarContainer.MoveToolBar_Down(this.MyControl);
				cs.OnComponentChanged(this.MyControl,null,null,null);
			
				t.Commit();
			}
			catch
			{
			}
		}

	}
}
