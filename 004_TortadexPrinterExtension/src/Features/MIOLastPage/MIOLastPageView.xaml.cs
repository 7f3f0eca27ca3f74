/*
 * Code-behind for a selection view registered under the MIOLastPageView stack id, typed over
 * ToggleData rather than BaseData.
 */
namespace Tortadex.PrinterExtension.Features.MIOLastPage
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOLastPageView)]
    public partial class MIOLastPageView : SelectionFeatureView<ToggleData>
    {
        #region Constructors and Destructors

        public MIOLastPageView()
        {
            this.InitializeComponent();
            // XAML bindings resolve against this view's own members from the generic base.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
