/*
 * Code-behind for a selection view registered under the MIOFirstPageView stack id, typed over
 * ToggleData rather than BaseData.
 */
namespace Tortadex.PrinterExtension.Features.MIOFirstPage
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOFirstPageView)]
    public partial class MIOFirstPageView : SelectionFeatureView<ToggleData>
    {
        #region Constructors and Destructors

        public MIOFirstPageView()
        {
            this.InitializeComponent();
            // XAML bindings resolve against this view's own members from the generic base.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
