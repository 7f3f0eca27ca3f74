/*
 * Code-behind for a toggle selection view. Its attribute registers it in the feature stack at
 * BookletMaintain, first level.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.BookletMaintain
{
    /// <summary>
    /// Interaction logic for BookletMaintainView.xaml
    /// </summary>
        [FeatureStackId(FeatureStackId.BookletMaintain, FeatureStackLevel.First)]
    public partial class BookletMaintainView : SelectionFeatureView<ToggleData>
    {
        public BookletMaintainView()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this view's own properties.
            this.DataContext = this;
        }
    }
}
