/*
 * Code-behind for the DotNetWarningView control; the constructor only loads the layout defined in
 * its XAML and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace PackagingUtility.App.Popups
{
    /// <summary>
    /// Interaction logic for DotNetWarningView.xaml
    /// </summary>
    public partial class DotNetWarningView : UserControl
    {
        public DotNetWarningView()
        {
            InitializeComponent();
        }
    }
}
