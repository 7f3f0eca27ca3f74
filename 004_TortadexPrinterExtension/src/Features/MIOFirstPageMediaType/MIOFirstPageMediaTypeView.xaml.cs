/*
 * Code-behind for a selection view registered under the MIOFirstPageMediaTypeView stack id, with
 * all selection handling inherited from the generic base over BaseData.
 */
namespace Tortadex.PrinterExtension.Features.MIOFirstPageMediaType
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    ///  XAML backing code
    /// </summary>
    [FeatureStackId(FeatureStackId.MIOFirstPageMediaTypeView)]
    public partial class MIOFirstPageMediaTypeView : SelectionFeatureView<BaseData>
    {
        #region Constructors and Destructors

        public MIOFirstPageMediaTypeView()
        {
            this.InitializeComponent();
            // Markup bindings resolve to this instance, so base-class properties are reachable by
            // name.
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
