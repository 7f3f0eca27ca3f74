/*
 * Code-behind for the sender email text view: the constructor hooks the inner text box's
 * TextChanged and LostFocus events, and UpdateView writes the stored display name into that box.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Features.SendersEmail
{
    [FeatureStackId(FeatureStackId.SendersEmail)]
    public partial class SendersEmailView : ContentFeatureView<BaseData>
    {
        public SendersEmailView()
        {
            // Needed for displaying contents of xaml file.
            InitializeComponent();

            DataContext = this;

            // The named SendersEmailTextBox field is assigned in InitializeComponent, so these
            // subscriptions must come after it.
            SendersEmailTextBox.TextBoxCtrl.TextChanged += TextBoxCtrl_TextChanged;
            SendersEmailTextBox.TextBoxCtrl.LostFocus += TextBoxCtrl_LostFocus;
        }

        public override void UpdateView()
        {
            // Assigning Text raises TextChanged, so this refresh also reaches the subscribed
            // handler.
            SendersEmailTextBox.TextBoxCtrl.Text = FeatureContent.DisplayName;
        }
    }
}
