/*
 * Code-behind for a selection control built around a list box. It supplies the
 * SelectionUserControl base with its focus, alternate-focus and popup-anchor elements.
 */
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.Common
{
    /// <summary>
    /// Interaction logic for ListBoxUserControl.xaml
    /// </summary>
    public partial class ListBoxUserControl : SelectionUserControl
    {
        public ListBoxUserControl()
        {
            InitializeComponent();
        }

        public override FrameworkElement FocusTarget
        {
            // Gives the container of the selected item. This is null when nothing is selected
            // (index -1) or when that item's container has not been generated.
            get { return ListBoxCtrl.ItemContainerGenerator.ContainerFromIndex(ListBoxCtrl.SelectedIndex) as ListBoxItem; }
        }

        public override FrameworkElement AlternateFocusTarget
        {
            get { return constraintIcon; }
        }

        public override FrameworkElement PopupTarget
        {
            get { return Label; }
        }
    }
}
