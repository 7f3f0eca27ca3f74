/*
 * Code-behind for the sender company text view: the constructor hooks the inner text box's
 * TextChanged and LostFocus events, and UpdateView writes the stored display name into that box.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.SendersCompany
{
    [FeatureStackId(FeatureStackId.SendersCompany)]
    public partial class SendersCompanyView : ContentFeatureView<BaseData>
    {
        public SendersCompanyView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            DataContext = this;

            // The named SendersCompanyTextBox field is assigned in InitializeComponent, so these
            // subscriptions must come after it.
            SendersCompanyTextBox.TextBoxCtrl.TextChanged += TextBoxCtrl_TextChanged;
            SendersCompanyTextBox.TextBoxCtrl.LostFocus += TextBoxCtrl_LostFocus;
        }

        public override void UpdateView()
        {
            // Assigning Text raises TextChanged, so this refresh also reaches the subscribed
            // handler.
            SendersCompanyTextBox.TextBoxCtrl.Text = FeatureContent.DisplayName;
        }
    }
}
