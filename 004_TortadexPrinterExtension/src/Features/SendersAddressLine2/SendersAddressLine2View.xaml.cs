using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.SendersAddressLine2
{
    [FeatureStackId(FeatureStackId.SendersAddressLine2)]
    public partial class SendersAddressLine2View : ContentFeatureView<BaseData>
    {
        public SendersAddressLine2View()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            DataContext = this;

            // Subscribing must follow InitializeComponent, since WPF assigns the named
            // SendersAddressLine2TextBox field only there.
            SendersAddressLine2TextBox.TextBoxCtrl.TextChanged += TextBoxCtrl_TextChanged;
            SendersAddressLine2TextBox.TextBoxCtrl.LostFocus += TextBoxCtrl_LostFocus;
        }

        public override void UpdateView()
        {
            // Setting Text raises TextChanged, so the subscribed handler also runs on refreshes
            // from code.
            SendersAddressLine2TextBox.TextBoxCtrl.Text = FeatureContent.DisplayName;
        }
    }
}
