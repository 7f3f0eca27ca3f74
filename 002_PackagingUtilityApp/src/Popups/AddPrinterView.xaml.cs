/*
 * Code-behind for the add-printer popup, whose only work is loading its XAML-defined layout
 * through InitializeComponent.
 */
using GalaSoft.MvvmLight.Command;
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using Controls;
using System.Windows;
using System.Windows.Controls;

namespace PackagingUtility.App.Popups
{
    /// <summary>
    /// Add printer popup
    /// </summary>
    public partial class AddPrinterView : UserControl
    {
        public AddPrinterView()
        {
            InitializeComponent();
        }
    }
}
