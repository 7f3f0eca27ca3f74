/*
 * Code-behind for a WPF user control; its constructor only builds the content declared in markup.
 */
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Common
{
    /// <summary>
    /// Interaction logic for ConstraintHelpPopup.xaml
    /// </summary>
    public partial class ConstraintHelpPopup : UserControl
    {

        public ConstraintHelpPopup()
        {
            // Must run first, or the control has no visual content.
            InitializeComponent();
        }

    }
}
