/*
 * Code-behind for a selection control built around a combo box. It tells the SelectionUserControl
 * base where focus goes, where alternate focus goes and which element anchors the popup.
 */
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.Common
{
    /// <summary>
    /// Interaction logic for ComboBoxUserControl.xaml
    /// </summary>
    public partial class ComboBoxUserControl : SelectionUserControl
    {
        public ComboBoxUserControl()
        {
            InitializeComponent();
        }

        public override FrameworkElement FocusTarget
        {
            get { return ComboBoxCtrl; }
        }

        public override FrameworkElement AlternateFocusTarget
        {
            // Alternate focus lands on the constraint icon, not on the combo box.
            get { return constraintIcon; }
        }

        public override FrameworkElement PopupTarget
        {
            get { return ComboBoxLabel; }
        }

    }
}
