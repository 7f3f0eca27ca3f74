/*
 * Code-behind for the sender image view: it labels the browse button from the resource strings,
 * hooks the inner text box's change and focus events, and UpdateView shows the stored display name
 * in that box.
 */
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.SendersImage
{
    [FeatureStackId(FeatureStackId.SendersImage)]
    public partial class SendersImageView : ContentFeatureView<BaseData>
    {
        public SendersImageView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            DataContext = this;

            // The browse button's caption comes from the localized resource strings, not from the
            // XAML.
            SendersImageTextBox.buttonBrowse.Content = ResourceSystem.GetString("SendersImageBrowseButton");

            // SendersImageTextBox is assigned in InitializeComponent, so the event hooks must
            // follow that call.
            SendersImageTextBox.TextBoxCtrl.TextChanged += TextBoxCtrl_TextChanged;
            SendersImageTextBox.TextBoxCtrl.LostFocus += TextBoxCtrl_LostFocus;
        }

        public override void UpdateView()
        {
            // Assigning Text raises TextChanged, so the hooked handler also runs when the view is
            // refreshed from code.
            SendersImageTextBox.TextBoxCtrl.Text = FeatureContent.DisplayName;
        }
    }
}
