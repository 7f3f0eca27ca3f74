using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.SendersAddressLine1
{
    [FeatureStackId(FeatureStackId.SendersAddressLine1)]
    public partial class SendersAddressLine1View : ContentFeatureView<BaseData>
    {
        public SendersAddressLine1View()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            DataContext = this;

            // Subscribing must follow InitializeComponent, since WPF assigns the named
            // SendersAddressLine1TextBox field only there.
            SendersAddressLine1TextBox.TextBoxCtrl.TextChanged += TextBoxCtrl_TextChanged;
            SendersAddressLine1TextBox.TextBoxCtrl.LostFocus += TextBoxCtrl_LostFocus;
        }

        public override void UpdateView()
        {
            // Setting Text raises TextChanged, so the subscribed handler also runs when the view
            // is refreshed from code.
            SendersAddressLine1TextBox.TextBoxCtrl.Text = FeatureContent.DisplayName;
        }
    }
}
