namespace Garlanix.ToolbarLib
{
    using System;
    using System.Windows.Forms;
    /// <summary>
    /// Provides data for the <see cref="Garlanix.ToolbarLib.ColorListView.BeforeLabelEdit"/> and <see cref="Garlanix.ToolbarLib.ColorListView.AfterLabelEdit"/> events.
    /// </summary>
    internal class SubItemEventArgs : System.EventArgs
    {
        /// <summary>
        /// The constructor always overwrites both fields. It does not check item for null or
        /// subItem for range.
        /// </summary>
        private int _subItemIndex = -1;
        private ListViewItem _item = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubItemEventArgs"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="subItem">The sub item.</param>
        public SubItemEventArgs(ListViewItem item, int subItem)
        {
            this._subItemIndex = subItem;
            this._item = item;
        }

        /// <summary>
        /// Gets the <see cref="Garlanix.ToolbarLib.SubItemEventArgs.SubItem"/>.
        /// </summary>
        /// <value>The sub item.</value>
        public int SubItem
        {
            get { return this._subItemIndex; }
        }

        /// <summary>
        /// Gets the <see cref="Garlanix.ToolbarLib.SubItemEventArgs.Item"/>.
        /// </summary>
        /// <value>The item.</value>
        public ListViewItem Item
        {
            get { return this._item; }
        }
    }
    /// <summary>
    /// Provides data for the <see cref="Garlanix.ToolbarLib.ColorListView.LabelEditEnd"/> events.
    /// </summary>
    internal class SubItemEndEditingEventArgs : SubItemEventArgs
    {
        /// <summary>
        /// The constructor always overwrites these defaults with the values passed in.
        /// </summary>
        private string _text = string.Empty;
        private bool _cancel = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubItemEndEditingEventArgs"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="subItem">The sub item.</param>
        /// <param name="display">The display.</param>
        /// <param name="cancel">If set to <c>true</c> [cancel].</param>
        public SubItemEndEditingEventArgs(ListViewItem item, int subItem, string display, bool cancel)
            : base(item, subItem)
        {

            this._text = display;
            this._cancel = cancel;
        }

        /// <summary>
        /// Gets or sets the display.
        /// </summary>
        /// <value>The display text.</value>
        public string DisplayText
        {
            get { return this._text; }
            // Settable so a handler can change the text that is shown. Null is stored as given.
            set { this._text = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [cancel].
        /// </summary>
        /// <value><c>true</c> if [cancel]; otherwise, <c>false</c>.</value>
        public bool Cancel 
        {
            get { return this._cancel; }
            // Settable so a handler can reverse the decision passed to the constructor.
            set { this._cancel = value; }
        }
    }
}
