/*
 * Code-behind for a copies spin-edit view that sets accessible button texts and automation IDs on
 * the named copies control. Each time the view loads, it re-applies the count limit and moves
 * keyboard focus into the text box.
 */
using System.Windows;
using System.Windows.Automation;
using Tortadex.Common;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.DataConverter;
using Tortadex.PrinterExtension.Extensions;

namespace Tortadex.PrinterExtension.Features.Copies
{
    [FeatureStackId(FeatureStackId.Copies, FeatureStackLevel.Default)]
    public partial class CopiesView : SpinEditView
    {
        public CopiesView()
        {
            InitializeComponent();
            DataContext = this;
            SpinEditDecrementText = ResourceSystem.GetString("CopiesDecrementText");
            SpinEditIncrementText = ResourceSystem.GetString("CopiesIncrementText");

            // Copies the view's MaxCount onto the control so the spin edit enforces the same upper
            // bound as the view.
            copies.MaxCount = MaxCount;

            AutomationProperties.SetAutomationId(copies.SpinEditUp, "CopiesUp");
            AutomationProperties.SetAutomationId(copies.SpinEditDown, "CopiesDown");
            AutomationProperties.SetAutomationId(copies.SpinEditTextBoxCtrl, "CopiesTextBox");

            // WPF raises Loaded each time the element joins a visual tree, so the handler runs
            // again whenever the view is shown anew.
            Loaded += Copies_Loaded;
        }

        private void Copies_Loaded(object sender, RoutedEventArgs e)
        {
            //Reset state for when the user comes back to features from a different category
            copies.MaxCount = MaxCount;
            var ok = false;
                
            // Focus returns false when the text box cannot take focus, for example while hidden or
            // disabled, and that case is only logged.
            ok = copies.SpinEditTextBoxCtrl.Focus();

            if (!ok)
            {
                Log.Msg(LogLevel.Fatal, "Failed to set focus on the copies control");
            }
            
        }
    }
}
