using ConfigurationUtility.AdornedControl;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Resource;
using ConfigurationUtility.Utils;
using System;
using System.ComponentModel;
using System.Management.Automation.Runspaces;
using System.Printing;
using System.Windows;
using System.Windows.Controls;

namespace ConfigurationUtility.PrinterSelector
{
	#region PrinterSelectorDialogBox

	/// <summary>
	/// Printer Selector interface
	/// </summary>
	public static class PrinterSelectorDialogBox
	{
		static IPrinterSelectorDialogBoxImpl _printerSelectorhdlr = CreatePrintSelectorHandler();

		/// <summary>
		/// To Apply Printer Configuration.
		/// </summary>
		public static void ApplyPrintersDialogBox()
		{
			_printerSelectorhdlr.ApplyPrintersDialog();
		}

		/// <summary>
		/// To Create newly updated configuration.
		/// </summary>
		/// <returns>Boolean</returns>
		public static bool NewConfigurationDialogBox()

		{
			return _printerSelectorhdlr.NewConfigurationDialog();
		}

		/// <summary>
		/// To Get the list of printer.
		/// </summary>
		/// <param name="e">DoWork event</param>
		public static void GetPrinterList(DoWorkEventArgs e)
		{
			_printerSelectorhdlr.GetPrinterList(e);
		}

		/// <summary>
		/// To get printer selection handler.
		/// </summary>
		static IPrinterSelectorDialogBoxImpl CreatePrintSelectorHandler()
		{
			return AppSpecificFactory.Make<IPrinterSelectorDialogBoxImpl>();
		}
	}
	#endregion PrinterSelectorDialogBox
}
