/*
 * Code-behind for a spin-edit view registered under the ScalingFactorView stack id; the
 * constructor builds the XAML, binds to itself, sets resource-based button texts and button names,
 * and copies MaxCount into the inner scalingfactor control, repeating that copy on load.
 */
namespace Tortadex.PrinterExtension.Features.ResizingScaling
{
    using System.Windows;

    using Common;
    using Tortadex.Common.Features;

    /// <summary>
    /// Interaction logic for ScalingFactorView.xaml
    /// </summary>
    [FeatureStackId(FeatureStackId.ScalingFactorView)]
    public partial class ScalingFactorView : SpinEditView
    {
        #region Constructors and Destructors

        /// <summary>
        /// This is the public construtor of the ScalingFactorView
        /// </summary>
        public ScalingFactorView()
        {
            this.InitializeComponent();
            this.DataContext = this;

            // Both texts are looked up by key in the resource system rather than set in the XAML.
            this.SpinEditDecrementText = Tortadex.Common.Resources.ResourceSystem.GetString("ScalingFactorDecrementText");
            this.SpinEditIncrementText = Tortadex.Common.Resources.ResourceSystem.GetString("ScalingFactorIncrementText");

            this.scalingfactor.MaxCount = this.MaxCount;

            // Gives the inner control's up and down buttons fixed names.
            this.scalingfactor.SpinEditUp.Name = "ScalingFactorUp";
            this.scalingfactor.SpinEditDown.Name = "ScalingFactorDown";

            this.Loaded += this.ScalingFactor_Loaded;
        }

        #endregion Constructors and Destructors

        #region Methods

        /// <summary>
        /// On loaded initialize the control
        /// </summary>
        private void ScalingFactor_Loaded(object sender, RoutedEventArgs e)
        {
            // Copied again once loaded, so the inner control gets the MaxCount in effect at that
            // point, not only the value seen at construction.
            this.scalingfactor.MaxCount = this.MaxCount;
        }

        #endregion Methods
    }
}
