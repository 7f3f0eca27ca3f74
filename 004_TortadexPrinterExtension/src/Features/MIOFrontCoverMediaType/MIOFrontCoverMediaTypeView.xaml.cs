/*
 * Code-behind for a selection view registered under the MIOFrontCoverMediaTypeView stack id,
 * leaving all selection handling to the generic base over BaseData.
 */
namespace Tortadex.PrinterExtension.Features.MIOFrontCoverMediaType
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOFrontCoverMediaTypeView)]
    public partial class MIOFrontCoverMediaTypeView : SelectionFeatureView<BaseData>
    {
        #region Constructors and Destructors

        public MIOFrontCoverMediaTypeView()
        {
            this.InitializeComponent();
            // Binding sources in the XAML resolve to this instance and its inherited properties.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
