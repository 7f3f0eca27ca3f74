namespace Tortadex.PrinterExtension.Features.IncludeCoverPageWithFax
{
  using System.Windows;
  using System.Windows.Controls;
  using Tortadex.Common.Features;
  using Tortadex.PrinterExtension.Common;

  /// <summary>
  /// Interaction logic for IncludeCoverPageWithFaxView.xaml
  /// </summary>
  [FeatureStackId(FeatureStackId.IncludeCoverPageWithFax)]
  public partial class IncludeCoverPageWithFaxView : SelectionFeatureView<ToggleData>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="IncludeCoverPageWithFaxView" /> class.
    /// </summary>
    public IncludeCoverPageWithFaxView()
    {
        this.InitializeComponent();
        this.DataContext = this;
    }
  }  
}
