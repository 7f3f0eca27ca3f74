/*
 * Code-behind for the sender voice text view: the constructor hooks the inner text box's change
 * and focus events, and UpdateView copies the stored display name into it.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.SendersVoice
{
    [FeatureStackId(FeatureStackId.SendersVoice)]
    public partial class SendersVoiceView : ContentFeatureView<BaseData>
    {
        public SendersVoiceView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            DataContext = this;

            // SendersVoiceTextBox exists only after InitializeComponent, which is why the hooks
            // follow that call.
            SendersVoiceTextBox.TextBoxCtrl.TextChanged += TextBoxCtrl_TextChanged;
            SendersVoiceTextBox.TextBoxCtrl.LostFocus += TextBoxCtrl_LostFocus;
        }

        public override void UpdateView()
        {
            // Assigning Text raises TextChanged, so the hooked handler also runs when this refresh
            // happens.
            SendersVoiceTextBox.TextBoxCtrl.Text = FeatureContent.DisplayName;
        }
    }
}
