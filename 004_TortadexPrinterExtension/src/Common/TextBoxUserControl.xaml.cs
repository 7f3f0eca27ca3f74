/*
 * Labelled text box view that names the text box as its primary focus target and the constraint
 * icon as its alternate one. Unlike the spinner, it uses the label rather than the input as its
 * popup target.
 */
namespace Tortadex.PrinterExtension.Common
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Base TextBoxUserControl.
    /// </summary>
    public partial class TextBoxUserControl : DisplayUserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextBoxUserControl()
            : base()
        {
            this.InitializeComponent();
        }
        #region Overridden members

        public override FrameworkElement FocusTarget
        {
            get
            {
                return this.TextBoxCtrl;
            }
        }

        public override FrameworkElement AlternateFocusTarget
        {
            get { return constraintIcon; }
        }

        public override FrameworkElement PopupTarget
        {
            get
            {
                return textBoxLabel;
            }
        }
        #endregion 
    }
}
