/*
 * Code-behind for a selection view registered under the MIOBackCoverMediaTypeView stack id,
 * relying on the generic base over BaseData for every selection behaviour.
 */
namespace Tortadex.PrinterExtension.Features.MIOBackCoverMediaType
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOBackCoverMediaTypeView)]
    public partial class MIOBackCoverMediaTypeView : SelectionFeatureView<BaseData>
    {
        #region Constructors and Destructors

        public MIOBackCoverMediaTypeView()
        {
            this.InitializeComponent();
            // Binding sources in the markup resolve to this instance and its inherited properties.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
