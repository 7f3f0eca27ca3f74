/*
 * Code-behind for the sender name text view: the constructor hooks the inner text box's change and
 * focus events, and UpdateView copies the stored display name into it.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.SendersName
{
    [FeatureStackId(FeatureStackId.SendersName)]
    public partial class SendersNameView : ContentFeatureView<BaseData>
    {
        public SendersNameView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            DataContext = this;

            // SendersNameTextBox exists only after InitializeComponent, which is why the hooks
            // follow that call.
            SendersNameTextBox.TextBoxCtrl.TextChanged += TextBoxCtrl_TextChanged;
            SendersNameTextBox.TextBoxCtrl.LostFocus += TextBoxCtrl_LostFocus;
        }

        public override void UpdateView()
        {
            // Assigning Text raises TextChanged, so the hooked handler also runs on this refresh.
            SendersNameTextBox.TextBoxCtrl.Text = FeatureContent.DisplayName;
        }
    }
}
