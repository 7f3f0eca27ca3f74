/*
 * Code-behind for the sender fax text view: the constructor hooks the inner text box's change and
 * focus events, and UpdateView copies the stored display name into it.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.SendersFax
{
    [FeatureStackId(FeatureStackId.SendersFax)]
    public partial class SendersFaxView : ContentFeatureView<BaseData>
    {
        public SendersFaxView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            DataContext = this;

            // SendersFaxTextBox exists only after InitializeComponent, which is why the hooks
            // follow that call.
            SendersFaxTextBox.TextBoxCtrl.TextChanged += TextBoxCtrl_TextChanged;
            SendersFaxTextBox.TextBoxCtrl.LostFocus += TextBoxCtrl_LostFocus;
        }

        public override void UpdateView()
        {
            // Assigning Text raises TextChanged, so the hooked handler also runs on this refresh.
            SendersFaxTextBox.TextBoxCtrl.Text = FeatureContent.DisplayName;
        }
    }
}
