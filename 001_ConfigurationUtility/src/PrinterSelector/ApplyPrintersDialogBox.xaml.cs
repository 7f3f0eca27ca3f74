/*
 * Shows a modal list of print queues found on a background worker and returns the checked ones,
 * each with its supported configuration version. When the window loads, it shows a searching
 * message and starts the worker. When the worker finishes, the adorner is hidden and one checkbox
 * is built per queue name. Each check change rechecks every box so OK is enabled only while at
 * least one is checked. OK reads the checked boxes into SelectedPrinters before closing, so
 * callers should read that property only after a true dialog result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Threading;

using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.PrinterHandlerSystem;
using ConfigurationUtility.Resource;
using ConfigurationUtility.Utils;
using ConfigurationUtility.Hotkeys;

namespace ConfigurationUtility.PrinterSelector
{
    /// <summary>
    /// Interaction logic for ApplyPrintersDialogBox.xaml
    /// </summary>
    public partial class ApplyPrintersDialogBox : Window
    {
        #region Constructor

        /// <summary>
        /// Exceptions during setup are logged and swallowed, so the window can still be shown
        /// partly initialised; Log.Exit runs either way. DataContext is the window itself so the
        /// XAML bindings resolve to the properties below.
        /// </summary>
        public ApplyPrintersDialogBox()
        {
            try
            {
                Log.Enter();
                InitializeComponent();
                DataContext = this;
                Title = ResourceSystem.GetString("STR_ApplyConfiguration");
                SetDialogPosition();
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Error, e, "Error while instantiating Apply To Printers Dialog box");
            }
            Log.Exit();
        }
        #endregion

        #region Setters and Getters
        /// <summary>
        /// Maps queue name to supported version. It stays null until OK is pressed with at least
        /// one checkbox present.
        /// </summary>
        public Dictionary<string,string> SelectedPrinters
        {
            get { return _selectedPrinters; }
            set { _selectedPrinters = value; }
        }
        public String SelectPrintersText
        {
            get { return ResourceSystem.GetString("STR_SelectedPrinters"); }
        }

        /// <summary>
        /// Enum.Parse throws if the application resource text is not a FlowDirection member name,
        /// such as LeftToRight.
        /// </summary>
        public FlowDirection AppFlowDirection
        {
            get
            {
                return (FlowDirection)Enum.Parse(typeof(FlowDirection), Application.Current.Resources["defaultFlowDirection"].ToString());
            }
        }

        public String OkButtonText
        {
            get { return ResourceSystem.GetString("OKButton"); }
        }

        public String CancelButtonText
        {
            get { return ResourceSystem.GetString("CancelButton"); }
        }

        #endregion

        #region Private Variable declaration

        /// <summary>
        /// Kept in the same order as the queue names so the OK handler can walk every box.
        /// </summary>
        List<CheckBox> _listcheckbox = new List<CheckBox>();
        List<string> _printQList = new List<string>();
        Dictionary<string, string> _selectedPrinters;

        #endregion

        #region UI Event Handler

        #region Set position of Apply To Printers Dialog Box

        /// <summary>
        /// Places the dialog relative to the main window's restored rectangle, giving a 300 by 210
        /// box. For a main window at (50,40), the result is Left 250, Top 140, Right 550, Bottom
        /// 350.
        /// </summary>
        private void SetDialogPosition()
        {
            Log.Enter();

            NativeMethods.WINDOWPLACEMENT wp = NativeMethods.GetWindowPlacement(Application.Current.MainWindow);
            NativeMethods.WINDOWPLACEMENT wp1 = new NativeMethods.WINDOWPLACEMENT();
            wp1.normalPosition.Left = Convert.ToInt32(wp.normalPosition.Left + 200, CultureInfo.InvariantCulture);
            wp1.normalPosition.Top = Convert.ToInt32(wp.normalPosition.Top + 100, CultureInfo.InvariantCulture);
            wp1.normalPosition.Right = Convert.ToInt32(wp.normalPosition.Left + 500, CultureInfo.InvariantCulture);
            wp1.normalPosition.Bottom = Convert.ToInt32(wp.normalPosition.Top + 310, CultureInfo.InvariantCulture);
            NativeMethods.SetWindowPlacement(this, wp1, false);

            Log.Exit();
        }

        #endregion

        #region Cancel Button Event Handler
        /// <summary>
        /// Setting DialogResult closes the modal window, and ShowDialog returns false.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion

        #region Ok Button Event Handler
        /// <summary>
        /// The selection must be collected before DialogResult is set, because setting it closes
        /// the window.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            FindSelectedPrinters(_listcheckbox);
            if (SelectedPrinters != null)
            {
                this.DialogResult = true;
            }
        }
        #endregion

        #endregion

        #region Methods

        #region Populating Print Queue names in dialog box after finding print queues

        /// <summary>
        /// Clearing first also removes the searching message added by ShowProgressRing.
        /// </summary>
        private void PopulatePrinterNames()
        {
            Log.Enter();
            listboxPrinters.Items.Clear();
            Log.Msg(LogLevel.Verbose, "No of Print Queues Selected, _printQList.Count={0}", new object[] { _printQList.Count });
            // With no queues, only an italic notice is added and no checkbox exists, so OK stays
            // disabled as declared in the XAML.
            if (_printQList.Count == 0)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.SetValue(TextBlock.FontStyleProperty, FontStyles.Italic);
                textBlock.Text = ResourceSystem.GetString("STR_NoPrintQueueTitle");
                listboxPrinters.Items.Add(textBlock);
            }
            else
            {
                foreach (string pq in _printQList)
                {
                    Log.Msg(LogLevel.Verbose, "Printer Name, pq={0}", new object[] { pq });

                    CheckBox cb = new CheckBox();
                    // The queue name doubles as the automation id, and the TextBlock text is what
                    // FindSelectedPrinters later reads back as the key.
                    AutomationProperties.SetAutomationId(cb, pq);
                    cb.Checked += new RoutedEventHandler(CheckboxCheckChanged);
                    cb.Unchecked += new RoutedEventHandler(CheckboxCheckChanged);
                    TextBlock textBlock = new TextBlock();
                    textBlock.Text = pq;
                    cb.Content = textBlock;
                    _listcheckbox.Add(cb);
                    listboxPrinters.Items.Add(cb);
                }
            }

            Log.Exit();
        }

        #endregion

        #region Showing Progress Ring in Dialog box, when get Print Queue names is in progress
        private void ShowProgressRing()
        {
            Log.Enter();
            TextBlock textBlock = new TextBlock();
            textBlock.TextAlignment = TextAlignment.Right;
            textBlock.Text = ResourceSystem.GetString("STR_SearchingForPrinters");
            listboxPrinters.Items.Add(textBlock);
            // Forces a render pass so the message is visible before the worker starts.
            listboxPrinters.Refresh();
            Log.Exit();
        }
        #endregion

        #region Check Box check change event and find if atleast one check box is checked
        /// <summary>
        /// Recomputes from scratch rather than tracking a count. With three boxes, unchecking the
        /// only checked one makes the loop find none, so OK stays disabled.
        /// </summary>
        private void CheckboxCheckChanged(object sender, RoutedEventArgs e)
        {
            Log.Enter();
            OkButton.IsEnabled = false;
            if (_listcheckbox.Count > 0)
            {
                Log.Msg(LogLevel.Verbose, "No of check boxes indicating no. of available Print Queues, _listcheckbox.Count={0}", new object[] { _listcheckbox.Count });

                for (int i = 0; i < _listcheckbox.Count; i++)
                {
                    if (_listcheckbox[i].IsChecked == true)
                    {
                        OkButton.IsEnabled = true;
                        break;
                    }
                }
            }
            Log.Exit();
        }
        #endregion

        #region Find the selected Print Queue names from Apply to Printers dialog box

        /// <summary>
        /// Builds a fresh dictionary on every call. If the list is empty, SelectedPrinters keeps
        /// its earlier value. A repeated queue name makes Add throw; that is caught and logged,
        /// and SelectedPrinters is set to null.
        /// </summary>
        public void FindSelectedPrinters(List<CheckBox> checkedboxlist)
        {
            Log.Enter();

            try
            {
                if (checkedboxlist.Count > 0)
                {
                    SelectedPrinters = new Dictionary<string, string>();
                    for (int i = 0; i < checkedboxlist.Count; i++)
                    {
                        if (checkedboxlist[i].IsChecked == true)
                        {
                            TextBlock tblock = checkedboxlist[i].Content as TextBlock;
                            // A missing or empty value from the printer falls back to 1.0. For
                            // example, an empty string yields the pair (name, "1.0").
                            string supportedVersion = PrinterHandler.LoadFromPrinter(tblock.Text, "PDCUVersionSupported");
                            if (string.IsNullOrEmpty(supportedVersion))
                            {
                                supportedVersion = "1.0";
                            }
                            SelectedPrinters.Add(tblock.Text, supportedVersion);
                        }
                    }
                    Log.Msg(LogLevel.Verbose, "Selected Printer Queue names to apply configuration, SelectedPrinters={0}", new object[] { SelectedPrinters });
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Error while trying to add Selected Printer List");
                SelectedPrinters = null;
            }

            Log.Exit();
        }
        #endregion

        /// <summary>
        /// Toggles rather than sets. The XAML starts the adorner visible, so the single call after
        /// loading hides it.
        /// </summary>
        private void StartStopWait()
        {
            LoadingAdorner.IsAdornerVisible = !LoadingAdorner.IsAdornerVisible;
        }
        #endregion
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Log.Enter();
            ShowProgressRing();
            // DoWork runs off the UI thread. GetPrinterCompleted later casts the worker result to
            // List<string>, so GetPrinterList is expected to store that list in the event args'
            // Result.
            BackgroundWorker getPrinterList = new BackgroundWorker();
            getPrinterList.DoWork += (obj, o) =>
            {
                PrinterSelectorDialogBox.GetPrinterList(o);
            };
            getPrinterList.RunWorkerAsync();
            // The worker was created on the UI thread, so the completion handler runs there and
            // may touch controls directly.
            getPrinterList.RunWorkerCompleted += new RunWorkerCompletedEventHandler(GetPrinterCompleted);
            listboxPrinters.Focus();
            HotkeyManager.RegisterWindow(this);
            RegisterHotkey();
            Log.Exit();
        }

        private void RegisterHotkey()
        {
            // All three shortcuts are scoped to the dialog's root grid.
            FrameworkElement activeParent = ApplyPrinter;
            bool enableTextInput = true;
            HotkeyManager.RegisterControl(HotkeyManager.CreateHotKeyTarget(listboxPrinters, listboxPrinters, listboxPrinters, null, null), "S", activeParent, enableTextInput, false);
            HotkeyManager.RegisterControl(HotkeyManager.CreateHotKeyTarget(OkButton, OkButton, OkButton, null, null), "O", activeParent, enableTextInput, true);
            HotkeyManager.RegisterControl(HotkeyManager.CreateHotKeyTarget(CancelBtn, CancelBtn, CancelBtn, null, null), "C", activeParent, enableTextInput, true);
        }

        /// <summary>
        /// Runs once per load. It hides the loading adorner, replaces the queue list with the
        /// worker result and rebuilds the list box.
        /// </summary>
        private void GetPrinterCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            StartStopWait();
            _printQList = (List<string>)e.Result;
            PopulatePrinterNames();
            listboxPrinters.Refresh();
        }
    }

    #region Class for Refresh Control Extension
    public static class Extensionclass
    {
        /// <summary>
        /// Invoke blocks until the dispatcher has run queued work at Render priority or higher.
        /// Pending layout and drawing therefore happen before the caller continues.
        /// </summary>
        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }
        private static Action EmptyDelegate = delegate () { };
    }
    #endregion
}
