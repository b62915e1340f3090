using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using Garlanix.ToolbarLib;

namespace MathMLControl
{
	/// <summary>
	/// Design-time behaviour: toolbar containers receive mouse input, and a 'Configure Toolbars'
	/// verb is offered.
	/// </summary>
	class MyControlDesigner : ControlDesigner
	{
		private MathMLControl MyControl;
       
        /// <summary>
        /// Major entrypoint to this designer; this method is called after the
        /// control is initialized. Within, we set the control
        /// we want to interact with.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            // Always call base class.
            base.Initialize(component);
            
            // Set the control we want to interact with. 
            MyControl = (MathMLControl) component;

            ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));

            IComponentChangeService changeService = 
                (IComponentChangeService)GetService(typeof(IComponentChangeService)); 
        }
        
        /// <summary>
        /// This function is called when the designer is disposed.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            ISelectionService selectionService = 
                (ISelectionService)GetService(typeof(ISelectionService));

            IComponentChangeService changeService = 
                (IComponentChangeService)GetService(typeof(IComponentChangeService));

            base.Dispose( disposing );
        }
        
        /// <summary>
        /// Returns true if the point lies on a tool bar container of the control,
        /// so that the tool bars receive mouse input at design time.
        /// </summary>
        protected override bool GetHitTest(Point point)
        {
            // point is in screen coordinates; convert it to coordinates
            // relative to our control.
			point = MyControl.PointToClient( point );

			Rectangle rect;

			// Only direct child controls are tested, and the type must match ToolBarContainer
			// exactly. Anywhere else returns false, so the designer keeps handling the mouse for
			// selecting and moving.
			foreach( Control ctrl_Current in MyControl.Controls )
			{
				rect = ctrl_Current.Bounds;
				if( rect.Contains(point) && ctrl_Current.GetType() == typeof(Garlanix.ToolbarLib.ToolBarContainer) )
				{
					return true;
				}
			}

            return false;
        }
       
        /// <summary>
        /// Adds the 'Configure Toolbars' verb to the designer's context menu.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get 
            {
                // A new collection is built on every read of this property.
                DesignerVerbCollection coll = new DesignerVerbCollection();
                coll.Add(new DesignerVerb("Configure Toolbars", new
                    EventHandler(this.OnConfigureToolbars)));
                return coll;
            }
        }

		private void OnConfigureToolbars(object sender, EventArgs e)
		{
			MyControl.Show_ToolbarsConfigurator();
		}
	}
}
