/*
 * Code-behind for a selection view registered under the MIOLastPageMediaTypeView stack id, with
 * selection handling inherited from the generic base over BaseData.
 */
namespace Tortadex.PrinterExtension.Features.MIOLastPageMediaType
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOLastPageMediaTypeView)]
    public partial class MIOLastPageMediaTypeView : SelectionFeatureView<BaseData>
    {
        #region Constructors and Destructors

        public MIOLastPageMediaTypeView()
        {
            this.InitializeComponent();
            // Markup bindings resolve to this instance, so base-class properties are reachable by
            // name.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
