/*
 * Defines the printer selection dialogs and the writing of settings to the chosen printers.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace ConfigurationUtility.PrinterSelector
{
    public interface IPrinterSelectorDialogBoxImpl
    {
        void ApplyPrintersDialog();

        bool NewConfigurationDialog();

        /// <summary>
        /// The DoWorkEventArgs parameter matches the signature of a BackgroundWorker DoWork
        /// handler.
        /// </summary>
        void GetPrinterList(DoWorkEventArgs e);

        bool WriteToPrinters(Dictionary<string, string> printerList);
    }
}
