/*
 * Code-behind for a selection view registered under the MIOFrontCoverView stack id, typed over
 * ToggleData where its sibling views use BaseData.
 */
namespace Tortadex.PrinterExtension.Features.MIOFrontCover
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOFrontCoverView)]
    public partial class MIOFrontCoverView : SelectionFeatureView<ToggleData>
    {
        #region Constructors and Destructors

        public MIOFrontCoverView()
        {
            this.InitializeComponent();
            // XAML bindings resolve against this view's own inherited members.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
