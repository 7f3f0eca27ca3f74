/*
 * Content view that shows the DisplayName of FeatureContent in a text box. The text is filled in
 * when the view loads and again whenever UpdateView is called. The text box's TextChanged and
 * LostFocus events are wired to this view's handlers in the constructor.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.RecipientsName
{
    /// <summary>
    /// RecipientsNameView.xaml 的交互逻辑
    /// </summary>
    [FeatureStackId(FeatureStackId.RecipientsName, FeatureStackLevel.Job)]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed. Suppression is OK here.")]
    public partial class RecipientsNameView : ContentFeatureView<BaseData>
    {
        public RecipientsNameView()
        {
            this.InitializeComponent();
            // It will be used the button command.
            this.DataContext = this;

            //add event
            RecipientsNameTextBox.TextBoxCtrl.TextChanged += this.TextBoxCtrl_TextChanged;
            // The handlers are attached before any text is written, so the writes done on load and
            // in UpdateView also reach TextBoxCtrl_TextChanged.
            RecipientsNameTextBox.TextBoxCtrl.LostFocus += this.TextBoxCtrl_LostFocus;
            this.Loaded += new RoutedEventHandler(this.RecipientsNameView_Loaded);
        }

        private void RecipientsNameView_Loaded(object sender, RoutedEventArgs e)
        {
            // Filled in at Loaded, once FeatureContent is read.
            RecipientsNameTextBox.TextBoxCtrl.Text = this.FeatureContent.DisplayName;
        }

        public override void UpdateView()
        {
            // Assigning Text raises TextChanged, so each refresh passes through the attached
            // handler.
            this.RecipientsNameTextBox.TextBoxCtrl.Text = this.FeatureContent.DisplayName;
        }
    }
}
