/*
 * Text view for fax comments: a multi-line, word-wrapped text box whose edits are reported through
 * FeatureContentChanged and which shows content assigned through FeatureContent.
 */
using System.Windows;
using System.Windows.Controls;

using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.FaxComments
{
    /// <summary>
    /// Interaction logic for FaxCommentsView.xaml
    /// </summary>
    [FeatureStackIdAttribute(FeatureStackId.FaxComments, FeatureStackLevel.InputFeature)]
    public partial class FaxCommentsView : ContentFeatureView<BaseData>
    {
        public FaxCommentsView()
        {
            InitializeComponent();
            DataContext = this;

            FaxCommentsTextBox.TextBoxCtrl.Height = 100;
            // With AcceptsReturn set, Enter inserts a newline instead of leaving the box.
            FaxCommentsTextBox.TextBoxCtrl.AcceptsReturn = true;
            // Add Word wrapping
            FaxCommentsTextBox.TextBoxCtrl.TextWrapping = TextWrapping.Wrap;

            // Both handlers report the whole text, so listeners hear about every edit and again
            // when focus leaves.
            FaxCommentsTextBox.TextBoxCtrl.TextChanged += new TextChangedEventHandler(TextBoxCtrl_TextChanged);
            FaxCommentsTextBox.TextBoxCtrl.LostFocus += new RoutedEventHandler(TextBoxCtrl_LostFocus);
        }

        public override void UpdateView()
        {
            // FeatureContent is never null here when called from its setter. Setting Text raises
            // TextChanged, so the handler wired above reports the new content back through
            // FeatureContentChanged.
            FaxCommentsTextBox.TextBoxCtrl.Text = FeatureContent.DisplayName;
        }
    }
}
