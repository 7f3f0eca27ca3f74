/*
 * Selection view for the booklet outside front cover feature, backed by ToggleData; it binds its
 * XAML to itself and supplies a localized label.
 */
using System.Windows;
using System.Windows.Controls;

using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using Tortadex.Common.Resources;


namespace Tortadex.PrinterExtension.Features.BookletOutsideFrontCover
{
    /// <summary>
    /// Interaction logic for BookletOutsideFrontCoverView.xaml
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.BookletOutsideFrontCover, FeatureStackLevel.InputFeature)]
    public partial class BookletOutsideFrontCoverView : SelectionFeatureView<ToggleData>
    {
        public BookletOutsideFrontCoverView()
        {
            InitializeComponent();
            DataContext = this;

        }

        public string BookletCoverFeatureDisplayName
        {
             // Looked up in the resource system on every read and never announced through
             // PropertyChanged.
             get { return ResourceSystem.GetString("BookletCoverFeatureLabel"); }
        }

    }
}
