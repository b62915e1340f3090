/*
 * Design-time behaviour for a ButtonItem: it can only be placed inside a ToolBar, can be dragged
 * but not resized, and offers Move Left and Move Right verbs. Each verb wraps the button's own
 * move call in a designer transaction between change-service notifications, so the host records
 * the edit for undo and serialization. Errors from missing services or from the move are
 * swallowed, and the design surface stays unchanged.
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
	internal class ButtonItem_Designer : ControlDesigner
	{
		private ButtonItem MyControl;
		
		public override void Initialize(IComponent component)
		{
			base.Initialize (component);
			this.MyControl = (ButtonItem)component;
		}


		/// <summary>
		/// Refusing every other parent keeps buttons from being dropped onto the form or into other
		/// containers.
		/// </summary>
		public override bool CanBeParentedTo(IDesigner parentDesigner)
		{
			if(parentDesigner.Component is ToolBar)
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
		/// The screen point is converted to client coordinates first. Returning true over a child
		/// control lets that child receive the mouse at design time, instead of the designer
		/// selecting the button.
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
				toReturn.Add(new DesignerVerb("Move Left", new EventHandler(this.OnMoveLeft)) );
				toReturn.Add(new DesignerVerb("Move Right", new EventHandler(this.OnMoveRight)) );
				return toReturn;
			}
		}


		private void OnMoveLeft(object sender, EventArgs e)
		{
			try
			{
				IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
				DesignerTransaction t;
				IComponentChangeService cs = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));

				t = host.CreateTransaction("Move Left");

				// OnComponentChanging must come before the move and OnComponentChanged after it,
				// so the designer sees the button's state on both sides of the change.
				cs.OnComponentChanging(this.MyControl,null);
				this.MyControl.MoveLeft();
				cs.OnComponentChanged(this.MyControl,null,null,null);
			
				t.Commit();
			}
			catch
			{
			}
		}

		
		private void OnMoveRight(object sender, EventArgs e)
		{
			try
			{
				IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
				DesignerTransaction t;
				IComponentChangeService cs = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));

				t = host.CreateTransaction("Move Left");

				cs.OnComponentChanging(this.MyControl,null);
				this.MyControl.MoveRight();
				cs.OnComponentChanged(this.MyControl,null,null,null);
			
				t.Commit();
			}
			catch
			{
			}
		}

	}
}
