/*
 * Design-time support for a ToolBarContainer. A container newly dropped on a form is seeded with
 * one toolbar holding two buttons, and the Add Toolbar verb appends a toolbar with one button.
 * Components are created through the designer host so they are sited and serialized. Each change
 * runs inside a transaction bracketed by change-service notifications, so it can be undone. Hit
 * testing passes clicks on toolbars through to them.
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
	internal class ToolBarContainer_Designer : ParentControlDesigner
	{
		private ToolBarContainer MyControl;
	
		private void service_ComponentAdded(object sender, ComponentEventArgs e)
		{
			try
			{
				// ComponentAdded fires for every component added to the surface, so this keeps
				// only the event for this designer's own container. The exact-type test excludes
				// subclasses.
				if(e.Component == this.MyControl && e.Component.GetType() == typeof(ToolBarContainer))
				{
					IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));

					// Checked again here because components recreated from saved code during
					// loading must not get default toolbars.
					if(!host.Loading)
					{
						ToolBar toolbar = null;
						ButtonItem btn = null;

						//Este es el control añadido por primera vez al form
						DesignerTransaction t;
						IComponentChangeService cs = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));

						t = host.CreateTransaction("Add Toolbar");

						toolbar = (ToolBar)host.CreateComponent(typeof(ToolBar));
						btn = (ButtonItem)host.CreateComponent(typeof(ButtonItem));
						// The buttons are parented to the toolbar before the toolbar is handed to
						// the container.
						toolbar.Controls.Add(btn);

						btn = (ButtonItem)host.CreateComponent(typeof(ButtonItem));
						toolbar.Controls.Add(btn);

						cs.OnComponentChanging(this.MyControl,null);
                        this.MyControl.AddToolBar_Designer(toolbar);
                        cs.OnComponentChanged(this.MyControl,null,null,null);
                        
                        
						t.Commit();
						
					}
				}
			}
			catch
			{
			}
		}



		public override void Initialize(IComponent component)
		{
			base.Initialize (component);
			this.MyControl = (ToolBarContainer)component;

			// The handler is subscribed only when the host is not loading, so a container read
			// back from an existing form never gets it. Only freshly dropped containers are
			// seeded.
			try
			{
				IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));

				if(host != null)
				{
					if( !host.Loading )
					{
						IComponentChangeService changeService = 
							(IComponentChangeService)this.GetService(typeof(IComponentChangeService));

						if( changeService != null )
						{
							changeService.ComponentAdded += new ComponentEventHandler(this.service_ComponentAdded);
						}	
					}
				}
			}
			catch
			{
			}		

		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}

		/// <summary>
		/// Returns true when the point lies over one of the container's toolbars, so the toolbar,
		/// not the container's designer, handles the mouse there.
		/// </summary>
		protected override bool GetHitTest(Point point)
		{
			point = this.MyControl.PointToClient (point);

			for(int cnt=0;cnt<this.MyControl.ToolBars.Count;cnt++)
			{
				Rectangle rect = ((Control)this.MyControl.ToolBars[cnt]).Bounds;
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
				toReturn.Add(new DesignerVerb("Add Toolbar", new EventHandler(this.OnAddToolbar)) );
				return toReturn;
			}
		}

		private void OnAddToolbar(object sender, EventArgs e)
		{
			ToolBar toolbar = null;
			ButtonItem btn = null;
			
			IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			DesignerTransaction t;
			IComponentChangeService cs = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));

			t = host.CreateTransaction("Add Toolbar");

			toolbar = (ToolBar)host.CreateComponent(typeof(ToolBar));
			btn = (ButtonItem)host.CreateComponent(typeof(ButtonItem));
			toolbar.Controls.Add(btn);

			cs.OnComponentChanging(this.MyControl,null);
            this.MyControl.AddToolBar_Designer(toolbar);
			cs.OnComponentChanged(this.MyControl,null,null,null);
			
			t.Commit();
		}
	}
}
