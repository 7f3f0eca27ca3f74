namespace Tortadex.PrinterExtension.Features.Scaling
{
    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    /// Interaction logic for ScalingView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.ScalingView)]
    public partial class ScalingView : SelectionFeatureView<BaseData>
    {
        #region Constructors and Destructors

        /// <summary>
        /// This is the public constructor of the ScalingView
        /// </summary>
        public ScalingView()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        #endregion Constructors and Destructors
    }
}
