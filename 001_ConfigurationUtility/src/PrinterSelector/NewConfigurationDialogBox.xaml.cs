/*
 * Lets the user choose between standard default settings and one specific printer, then reports
 * the choice to the caller. On load the window shows a "searching" message and fetches printer
 * names on a BackgroundWorker through PrinterSelectorDialogBox.GetPrinterList. When that finishes,
 * the list is rebuilt with one radio button per name, or with a "no print queue" message that
 * disables the select-printer option. The two option buttons and the list buttons drive OkButton's
 * enabled state and PrintQueueListEnabled. OK sets SelectedPrinter to the checked printer name or
 * to the standard-default text and closes with DialogResult true; Cancel clears it.
 */
using ConfigurationUtility.AdornedControl;
using ConfigurationUtility.Framework;
using ConfigurationUtility.Hotkeys;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Resource;
using ConfigurationUtility.Utils;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ConfigurationUtility.PrinterSelector
{
	#region NewConfigurationDialogBox
	/// <summary>
	/// Interaction logic for NewConfigurationDialogBox.xaml
	/// </summary>
	public partial class NewConfigurationDialogBox : Window, INotifyPropertyChanged
	{
		/// <summary>
		/// Holds every printer radio button that PopulatePrinterNames creates;
		/// RadioboxCheckChanged, FindSelectedPrinter and OnChecked scan it to find the checked
		/// printer.
		/// </summary>
		List<RadioButton> _listradiobutton = new List<RadioButton>();
		/// <summary>
		/// Empty until GetPrinterCompleted stores the worker's result here.
		/// </summary>
		List<string> _printQList = new List<string>();
		bool _printQueueListEnabled;

		public string SelectedPrinter { get; set; }

		public bool PrintQueueListEnabled
		{
			get
			{
				return _printQueueListEnabled;
			}
			set
			{
				// Raising the notification lets anything bound to this property refresh when
				// OnChecked switches between the two options.
				_printQueueListEnabled = value;
				NotifyPropertyChanged("PrintQueueListEnabled");
			}
		}

		/// <summary>
		/// To get the application flow.
		/// </summary>
		public System.Windows.FlowDirection AppFlowDirection
		{
			get
			{
				// The resource text must exactly name a FlowDirection member; for example
				// "RightToLeft" yields FlowDirection.RightToLeft, and any other text makes
				// Enum.Parse throw.
				return ((FlowDirection)(Enum.Parse(typeof(FlowDirection), App.Current.Resources["defaultFlowDirection"].ToString())));
			}
		}

		/// <summary>
		/// Called in GetPrinter Completed.
		/// </summary>
		private void GetPrinterCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// This flips the adorner's visibility rather than setting it, so the outcome depends
			// on its state when the worker finishes.
			LoadingAdorner.IsAdornerVisible = !LoadingAdorner.IsAdornerVisible;
			// The cast expects the worker to have stored a List<string> in DoWorkEventArgs.Result.
			_printQList = (List<string>)e.Result;
			PopulatePrinterNames();
			listboxprinters.Refresh();
		}

		/// <summary>
		/// Shows the searching for printers message.
		/// </summary>
		private void ShowProgressRing()
		{
			Log.Enter();
			TextBlock tbkLookingForPrinters = new TextBlock();
			tbkLookingForPrinters.TextAlignment = TextAlignment.Right;
			tbkLookingForPrinters.Text = ResourceSystem.GetString("STR_SearchingForPrinters");
			// The message is a normal list item, so Items.Clear in PopulatePrinterNames removes it
			// once results arrive.
			listboxprinters.Items.Add(tbkLookingForPrinters);
			listboxprinters.Refresh();
			Log.Exit();
		}

		/// <summary>
		/// To set the position of window.
		/// </summary>
		private void SetDialogPosition()
		{
			Log.Enter();
			NativeMethods.WINDOWPLACEMENT windowplace = NativeMethods.GetWindowPlacement(App.Current.MainWindow);
			NativeMethods.WINDOWPLACEMENT placement = new NativeMethods.WINDOWPLACEMENT();
			// The offsets are taken from the main window's normal position; for example, Left 200
			// and Top 150 give a rectangle from (380, 250) to (730, 480), which is 350 wide and
			// 230 high.
			placement.normalPosition.Left = Convert.ToInt32(windowplace.normalPosition.Left + 180, CultureInfo.InvariantCulture);
			placement.normalPosition.Top = Convert.ToInt32(windowplace.normalPosition.Top + 100, CultureInfo.InvariantCulture);
			placement.normalPosition.Right = Convert.ToInt32(windowplace.normalPosition.Left + 530, CultureInfo.InvariantCulture);
			placement.normalPosition.Bottom = Convert.ToInt32(windowplace.normalPosition.Top + 330, CultureInfo.InvariantCulture);
			NativeMethods.SetWindowPlacement(this, placement, false);
			Log.Exit();
		}

		/// <summary>
		/// To Populate printername in the list box.
		/// </summary>
		private void PopulatePrinterNames()
		{
			Log.Enter();
			this.listboxprinters.Items.Clear();
			Log.Msg(LogLevel.Verbose, "No of Print Queues Selected, _printQList.Count={0}", new object[] { _printQList.Count });
			// With no printers, an italic notice replaces the list and the select-printer option
			// is disabled, leaving only the default choice.
			if (_printQList.Count == 0)
			{
				TextBlock tbkNoPQ = new TextBlock();
				tbkNoPQ.SetValue(TextBlock.FontStyleProperty, FontStyles.Italic);
				tbkNoPQ.Text = ResourceSystem.GetString("STR_NoPrintQueueTitle");
				this.listboxprinters.Items.Add(tbkNoPQ);
				printersRadioctrl.IsEnabled = false;
			}
			else
			{
				foreach (var pq in this._printQList)
				{
					Log.Msg(LogLevel.Verbose, "Printer Name, pq={0}", new object[] { pq });
					RadioButton rdbt = new RadioButton();
					// Both Checked and Unchecked are wired so that any change in the list
					// re-evaluates the OK button.
					rdbt.Checked += new RoutedEventHandler(RadioboxCheckChanged);
					rdbt.Unchecked += new RoutedEventHandler(RadioboxCheckChanged);
					TextBlock tbkPrinterName = new TextBlock();
					tbkPrinterName.Text = pq;
					// The name is wrapped in a TextBlock because FindSelectedPrinter reads it back
					// through Content as TextBlock.
					rdbt.Content = tbkPrinterName;
					this._listradiobutton.Add(rdbt);
					this.listboxprinters.Items.Add(rdbt);
				}
			}
			Log.Exit();
		}

		/// <summary>
		/// Called when Radio Button is Checked or Unchecked.
		/// </summary>
		private void RadioboxCheckChanged(object sender, RoutedEventArgs e)
		{
			Log.Enter();
			if (_listradiobutton.Count > 0)
			{
				Log.Msg(LogLevel.Verbose, "No of check boxes indicating no. of available Print Queues, _listradiobutton.Count={0}", new object[] { _listradiobutton.Count });
				// The loop only ever enables OK, stopping at the first checked button; disabling
				// is left to OnChecked.
				for (int i = 0; i < _listradiobutton.Count; i++)
				{
					if (_listradiobutton[i].IsChecked == true)
					{
						OkButton.IsEnabled = true;
						Log.Msg(LogLevel.Verbose, "Ok Button Enabled!!!");
						break;
					}
				}
			}

			Log.Exit();
		}

		/// <summary>
		/// Notifies the WPF UI that a property needs to be updated
		/// </summary>
		/// <param name="propertyName">Name of the property to update</param>
		private void NotifyPropertyChanged([CallerMemberName]string propertyName = "")

		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// To find the selected printer name.
		/// </summary>
		/// <param name="radiobtnlist"> Radio Button list</param>
		/// <returns></returns>
		public string FindSelectedPrinter(List<RadioButton> radiobtnlist)
		{
			Log.Enter();
			// This stays null when the list is empty or nothing is checked, and OnChecked relies
			// on that null to disable OK.
			string strCheckedPrinterName = null;
			try
			{
				if (radiobtnlist.Count > 0)
				{
					for (int i = 0; i < radiobtnlist.Count; i++)
					{
						if (radiobtnlist[i].IsChecked == true)
						{
							// The first checked button wins. If Content is not a TextBlock, the
							// null dereference is caught below and null is returned.
							strCheckedPrinterName = (radiobtnlist[i].Content as TextBlock).Text;
							Log.Msg(LogLevel.Verbose, "Checked Printer Name from Listbox, CheckedPrinterName={0}", new object[] { strCheckedPrinterName });
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The error is logged and swallowed, so callers see only a null result.
				Log.Exception(LogLevel.Error, ex, "Error while trying to add Checked Printer name");
			}
			Log.Exit();
			return strCheckedPrinterName;
		}

		/// <summary>
		/// To assign the Ok button text.
		/// </summary>
		public string OkButtonText { get { return ResourceSystem.GetString("OKButton"); } }

		/// <summary>
		/// To assign the Cancel button text.
		/// </summary>
		public string CancelButtonText { get { return ResourceSystem.GetString("CancelButton"); } }

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Initializes a new instance of the NewConfigurationDialog class.
		/// </summary>
		public NewConfigurationDialogBox()
		{
			// A failure anywhere in setup is logged and swallowed, so the window can still be
			// shown with only part of its setup done.
			try
			{
				Log.Enter();
				InitializeComponent();
				// Binding paths in the markup resolve against this window's own properties, such
				// as PrintQueueListEnabled and the button texts.
				this.DataContext = this;
				this.Title = ResourceSystem.GetString("STR_NewConfiguration");
				Log.Msg(LogLevel.Verbose, "Window Title:" + this.Title);
				defaultRadioctrl.Content = ResourceSystem.GetString("STR_StandardDefault");
				printersRadioctrl.Content = ResourceSystem.GetString("STR_SelectPrinter");
				this.SetDialogPosition();
			}
			catch (Exception ex)
			{
				Log.Exception(LogLevel.Error, ex, "Error while instantiating Apply To Printers Dialog box");
			}
			Log.Exit();
		}

		/// <summary>
		/// Called when cancel button clicked.
		/// </summary>
		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.SelectedPrinter = null;
		}

		/// <summary>
		/// Called when ok button is clicked.
		/// </summary>
		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			// When the default option is chosen, SelectedPrinter carries the localized
			// standard-default text instead of a printer name.
			if (PrintQueueListEnabled)
				SelectedPrinter = FindSelectedPrinter(_listradiobutton);
			else
				SelectedPrinter = ResourceSystem.GetString("STR_StandardDefault");
			this.DialogResult = true;
		}

		/// <summary>
		/// Called when radio button checked.
		/// </summary>
		private void OnChecked(object sender, System.Windows.RoutedEventArgs e)
		{
			Log.Enter();

			// The option is recognized by its element name: a name containing "default" selects
			// default settings, and any other name selects the printer list.
			if ((e.OriginalSource as RadioButton).Name.Contains("default"))
			{
				Log.Msg(LogLevel.Verbose, "Getting Default Settings");
				// The check guards the case where this handler runs before OkButton has been
				// connected during InitializeComponent.
				if (this.OkButton != null)
				{
					OkButton.IsEnabled = true;
				}

				PrintQueueListEnabled = false;
				Log.Msg(LogLevel.Verbose, "Is PrintQueueList Enabled, PrintQueueListEnabled={0}", new object[] { PrintQueueListEnabled });
			}
			else
			{
				// Switching to the printer option enables OK only if a printer in the list is
				// already checked.
				if (FindSelectedPrinter(_listradiobutton) != null)
				{
					OkButton.IsEnabled = true;
				}
				else
				{
					OkButton.IsEnabled = false;
				}
				Log.Msg(LogLevel.Verbose, "Is Ok Button Enabled, OkButton.IsEnabled={0}", new object[] { OkButton.IsEnabled });
				PrintQueueListEnabled = true;
				Log.Msg(LogLevel.Verbose, "Is PrintQueueList Enabled, PrintQueueListEnabled={0}", new object[] { PrintQueueListEnabled });
			}

			Log.Exit();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			Log.Enter();
			ShowProgressRing();
			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += (obj, o) =>
			{
				// DoWork runs on a pool thread, and GetPrinterList is expected to place the name
				// list in o.Result.
				PrinterSelectorDialogBox.GetPrinterList(o);
			};
			bw.RunWorkerAsync();
			// The handler is attached after the worker starts. The completed event is posted to
			// this UI thread, which cannot run it until Window_Loaded returns, so the subscription
			// is in place by then.
			bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(GetPrinterCompleted);
			this.defaultRadioctrl.Focus();
			HotkeyManager.RegisterWindow(this);
			// Hotkeys need the window registered with HotkeyManager first, so RegisterHot runs
			// after RegisterWindow.
			this.RegisterHot();
			Log.Exit();
		}

		#region HotKeyResisteration
		/// <summary>
		/// To Registert hotkeys.
		/// </summary>
		private void RegisterHot()
		{
			FrameworkElement fwlmntNewConfigGrid = this.NewConfigGrid;
			bool createIfParentNotFound = true;
			RadioButton targetStandardDefault = this.defaultRadioctrl;
			RadioButton targetSelectPrinter = this.printersRadioctrl;

			// Each target passes the same control three times. The keys S, U, O and C are scoped
			// to NewConfigGrid, which is created as a parent if it is not found.
			HotkeyManager.RegisterControl(HotkeyManager.CreateHotKeyTarget(targetStandardDefault, targetStandardDefault, targetStandardDefault), "S", fwlmntNewConfigGrid, createIfParentNotFound, true);
			HotkeyManager.RegisterControl(HotkeyManager.CreateHotKeyTarget(targetSelectPrinter, targetSelectPrinter, targetSelectPrinter), "U", fwlmntNewConfigGrid, createIfParentNotFound, true);
			HotkeyManager.RegisterControl(HotkeyManager.CreateHotKeyTarget(this.OkButton, this.OkButton, this.OkButton), "O", fwlmntNewConfigGrid, createIfParentNotFound, true);
			HotkeyManager.RegisterControl(HotkeyManager.CreateHotKeyTarget(this.CancelBtn, this.CancelBtn, this.CancelBtn), "C", fwlmntNewConfigGrid, createIfParentNotFound, true);
		}
		#endregion
	}
	#endregion NewConfigurationDialogBox
}
