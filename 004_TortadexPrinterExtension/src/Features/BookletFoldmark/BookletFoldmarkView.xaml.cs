/*
 * Code-behind for a toggle selection view. Its attribute registers it in the feature stack at
 * BookletFoldmark, first level.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.BookletFoldmark
{
    /// <summary>
    /// Interaction logic for BookletFoldmarkView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.BookletFoldmark, FeatureStackLevel.First)]
    public partial class BookletFoldmarkView : SelectionFeatureView<ToggleData>
    {
        public BookletFoldmarkView()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this view's own properties.
            this.DataContext = this;
        }
    }
}
