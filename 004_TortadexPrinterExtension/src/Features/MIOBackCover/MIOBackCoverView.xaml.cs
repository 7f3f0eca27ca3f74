/*
 * Code-behind for a selection view registered under the MIOBackCoverView stack id, typed over
 * ToggleData where its sibling views use BaseData.
 */
namespace Tortadex.PrinterExtension.Features.MIOBackCover
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOBackCoverView)]
    public partial class MIOBackCoverView : SelectionFeatureView<ToggleData>
    {
        #region Constructors and Destructors

        public MIOBackCoverView()
        {
            this.InitializeComponent();
            // Bindings in the XAML resolve against this view's own inherited members.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
