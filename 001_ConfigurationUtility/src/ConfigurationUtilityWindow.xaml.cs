/*
 * Builds and runs the main window of a printer driver configuration editor. Tabs and feature
 * controls are generated from the option XML, and each feature gets a view, a schema, a model and
 * a presenter. The window then tracks whether the current configuration differs from the initial
 * one, which drives the title asterisk and the Save, Save As, Reset and Apply states. Button and
 * menu clicks pass through the validation and mandatory-feature checks before reaching
 * MenuHandler. When it is constructed with file paths, the window runs in a command-prompt save
 * mode where Apply writes those files and closes without a save prompt.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Threading;
using ConfigurationUtility.Resource;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Framework.View;
using ConfigurationUtility.Framework.Presenter;
using ConfigurationUtility.Framework.Schema;
using ConfigurationUtility.Framework;
using ConfigurationUtility.Framework.Model;
using ConfigurationUtility.Utils;
using System.Printing;
using System.Xml;
using ConfigurationUtility.PrinterHandlerSystem;
using ConfigurationUtility.MenuHandlerSystem;
using ConfigurationUtility.Extensions;
using ConfigurationUtility.SchemaCoreData;
using ConfigurationUtility.XmlData;
using System.IO;
using System.Globalization;
using ConfigurationUtility.Hotkeys;
using ConfigurationUtility.PrinterSelector;
using ConfigurationUtility.CmdFramework;

namespace ConfigurationUtility
{
    /// <summary>
    /// Interaction logic for ConfigurationUtilityWindow.xaml
    /// </summary>
    public sealed partial class ConfigurationUtilityWindow : Window, INotifyPropertyChanged, IDisposable
    {
        #region Fields

        /// <summary>
        /// Target paths given on the command line. Set only in command-prompt save mode, where
        /// Apply saves to each of them and the Closed handler deletes any that are still zero bytes
        /// long.
        /// </summary>
        private List<string> _configFilesForSave;
        /// <summary>
        /// True while the current configuration matches the initial one. HandleActionController
        /// recomputes it after every action and every configuration change, and it is passed to
        /// New, Open and the closing prompt.
        /// </summary>
        private bool _isChangeSaved = true;
        /// <summary>
        /// Models that can fail validation (editable combo, spin edit, text box), in creation
        /// order. ValidateFeatures walks them before save-type actions, and each one has its
        /// ShowError routed to OnShowError.
        /// </summary>
        private List<IValidatable> _cachedValidatables = new List<IValidatable>();
        /// <summary>
        /// Mandatory-feature rules read from the option XML. The key is (feature name, option),
        /// where an empty option means any option. The value is [required feature, required option
        /// or empty for any, error string resource key]. Keys must be unique because LoadControls
        /// adds them with Dictionary.Add.
        /// </summary>
        private Dictionary<Tuple<string, string>, List<string>> _mandatoryFeatureDic = new Dictionary<Tuple<string, string>, List<string>>();
        /// <summary>
        /// Maps a feature name, or a fax dialing prefix error key, to the resource key of the error
        /// text that OnShowError shows when that key is reported.
        /// </summary>
        private Dictionary<string, string> _errorTextFeature = new Dictionary<string, string>();

        /// <summary>
        /// Backing fields for the bindable enable properties below. Apply starts enabled and the
        /// others start disabled until HandleActionController first runs.
        /// </summary>
        private bool _resetIsEnabled;
        private bool _saveIsEnabled;
        private bool _saveAsIsEnabled;
        private bool _applyIsEnabled = true;
        /// <summary>
        /// True when the window was opened with files to save from the command prompt.
        /// NewOpenIsEnabled exposes its inverse and can also change it.
        /// </summary>
        private bool _isSaveFromCommandPrompt;
        /// <summary>
        /// File name with extension of the configuration named by the last FileNameChanged event.
        /// The closing prompt shows it unless the title still names a new configuration.
        /// </summary>
        private string _xdcFileName = string.Empty;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Constructor to initialize component.
        /// </summary>
        /// <param name="configFiles">List of configuration files fromm command prompt</param>
        public ConfigurationUtilityWindow(List<string> configFiles = null)
        {
            Log.Enter();
            InitializeComponent();
            try
            {
                // The window is its own binding source, so the enable flags and menu strings
                // declared below are what its bindings read.
                DataContext = this;
                LoadUIFactory();
                // AddTabinUI must run before LoadControls, which finds each feature collection
                // through the Name of a tab created here.
                AddTabinUI();
                // Subscribing before LoadControls means that if applying the XDC_FILE_PATH file at
                // its end raises FileNameChanged or ConfigurationChanged, the title and button
                // states already follow it.
                RegisterEvent();
                LoadControls();                
                LoadLogo();

                // A non-empty file list switches to command-prompt save mode. Null or an empty
                // list gives the normal interactive mode.
                if (configFiles != null && configFiles.Count > 0)
                {
                    Log.Msg(LogLevel.Info, "UI opened only to save Configuration");
                    _isSaveFromCommandPrompt = true;
                    _configFilesForSave = configFiles;
                    // In this mode Apply is the command that writes the files.
                    // HandleActionController later makes it follow ResetIsEnabled.
                    ApplyIsEnabled = false;//As we dont have printer name in this case, disable apply button
                }
                else
                {
                    _isSaveFromCommandPrompt = false;
                }
                // Restores the size and position that the closing handler stores through
                // SaveWindowPlacement.
                Utils.Extensions.LoadWindowPlacement(this);
            }
            catch (Exception e)
            {
                // A failure anywhere in setup, including a duplicate rule key thrown from
                // LoadControls, is logged and the window is closed.
                Log.Msg(LogLevel.Critical, "Exception message: " + e);
                Close();
            }
            Log.Exit();
        }

        /// <summary>
        /// The setter cuts the part before the first hyphen to 20 characters. Example:
        /// 'VeryLongConfigurationName - Printer Driver Configuration Utility' has a 26-character
        /// first part, so Title becomes 'VeryLongConfiguratio... - Printer Driver Configuration
        /// Utility'. The last segment is kept, so extra hyphens in a file name do not change the
        /// suffix. A value without a hyphen leaves Title as it was.
        /// </summary>
        public string strTitle
        {
            get { return Title; }
            set
            {
                if (value.Contains("-"))
                {
                    string[] splitTitle = value.Split('-');
                    if (splitTitle[0].Length > 20)
                    {
                        Title = splitTitle[0].Substring(0, 20) + "... - " + splitTitle[splitTitle.Length - 1].Trim();
                    }
                    else
                    {
                        Title = value;
                    }
                }
            }
        }

        /// <summary>
        /// Only suppresses finalization. The finalizer is what calls UnRegisterEvent, so after
        /// Dispose the handlers are detached only by calling UnRegisterEvent directly.
        /// </summary>
        public void Dispose() 
        {
            System.GC.SuppressFinalize(this);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Detaches this window's handlers from the MenuHandler and SchemaCore events when the
        /// object is finalized.
        /// </summary>
        ~ConfigurationUtilityWindow()
        {
            UnRegisterEvent();
        }

        /// <summary>
        /// FileNameChanged drives the title. ConfigurationChanged runs HandleActionController, so
        /// each configuration change refreshes the asterisk and the button states.
        /// </summary>
        public void RegisterEvent()
        {
            Log.Enter();
            MenuHandler.FileNameChanged += OnFileNameChanged;
            SchemaCore.ConfigurationChanged += HandleActionController;
            Log.Exit();
        }

        /// <summary>
        /// Mirrors RegisterEvent. Removing a handler that was never added has no effect on a C#
        /// event.
        /// </summary>
        public void UnRegisterEvent()
        {
            Log.Enter();
            MenuHandler.FileNameChanged -= OnFileNameChanged;
            SchemaCore.ConfigurationChanged -= HandleActionController;
            Log.Exit();

        }
        public void LoadLogo()
        {
            // The logo is looked up beside the executing assembly. When the file is absent the
            // image is left unchanged.
            string logoPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\logo_105x36.png";
            if (File.Exists(logoPath))
            {
                manufacturerLogo.Source = new BitmapImage(new Uri(logoPath, UriKind.RelativeOrAbsolute));
            }
        }
        /// <summary>
        /// Raised through NotifyPropertyChanged by the enable properties so bound controls pick up
        /// new states.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #region Event Handlers
        /// <summary>
        /// This function will be fired when the main window is loaded
        /// </summary>

        private void Window_OnLoad(object sender, System.EventArgs e)
        {
            // The printer query runs on its own thread so loading the window does not wait for it.
            Thread printerListThread = new Thread(PopulatePrinterList);
            printerListThread.Start();

            // Registers hot-key groups for each tab and for the menus and main buttons, passing
            // each control in all three roles of its target.
            HotkeyManager.RegisterWindow(this);
            foreach (object tabItem in tabControl.Items)
            {
                FrameworkElement frameWorkElement = (tabItem as FrameworkElement);
                HotkeyManager.RegisterGroup(HotkeyManager.CreateHotKeyTarget(frameWorkElement, frameWorkElement, frameWorkElement), this, true, true);
            }
            HotkeyManager.RegisterGroup(HotkeyManager.CreateHotKeyTarget(Filenemu, Filenemu, Filenemu), this, true, true);
            HotkeyManager.RegisterGroup(HotkeyManager.CreateHotKeyTarget(Helpmenu, Helpmenu, Helpmenu), this, true, true);
            HotkeyManager.RegisterGroup(HotkeyManager.CreateHotKeyTarget(BtnSave, BtnSave, BtnSave), this, true, true);
            HotkeyManager.RegisterGroup(HotkeyManager.CreateHotKeyTarget(BtnApply, BtnApply, BtnApply), this, true, true);
            HotkeyManager.RegisterGroup(HotkeyManager.CreateHotKeyTarget(BtnExit, BtnExit, BtnExit), this, true, true);
        }

        /// <summary>
        /// This function populates the list of printers
        /// </summary>
        private void PopulatePrinterList()
        {
            try
            {
                // Exceptions are caught here because an unhandled exception on a secondary thread
                // would end the whole process.
                PrinterHandler.GetSupportedPQList();
            }
            catch (Exception e)
            {
                Log.Msg(LogLevel.Error, e.Message);
            }
        }

        /// <summary>
        /// Returns false if any cached model fails Validate, or if a mandatory rule is broken after
        /// showing that rule's error tooltip. Example: with key (Duplex, On) and value [PaperSize,
        /// A4, STR_Err], when Duplex is currently On and PaperSize is absent or set to anything but
        /// A4, STR_Err is shown and false is returned. Rules whose trigger feature is not in the
        /// current configuration are skipped.
        /// </summary>
        private bool MandatoryFeaturesVerify()
        {
            Log.Enter();
            if (!ValidateFeatures())
            {
                return false;
            }
            // Current configuration keyed by feature name. Each value's Item1 is the selected
            // option that the rule options are compared against.
            var configDictionary = SchemaCore.GetCurrentConfigurations();
            try
            {
                foreach (KeyValuePair<Tuple<string, string>, List<string>> featureToMonitor in _mandatoryFeatureDic)
                {
                    if (configDictionary.ContainsKey(featureToMonitor.Key.Item1))
                    {

                        // An empty option in the key makes the rule apply whatever option the
                        // trigger feature has.
                        if (featureToMonitor.Key.Item2.Equals(string.Empty) || configDictionary[featureToMonitor.Key.Item1].Item1 == featureToMonitor.Key.Item2)
                        {
                            // Value[0] must be present, and Value[1], when not empty, must also be
                            // its selected option. Each rule list therefore needs three entries,
                            // in the order LoadControls builds them.
                            if (!configDictionary.ContainsKey(featureToMonitor.Value[0]) || (!featureToMonitor.Value[1].Equals(string.Empty) && !(configDictionary[featureToMonitor.Value[0]].Item1 == featureToMonitor.Value[1])))
                            {
                                ShowToolTip(featureToMonitor.Value[2]);
                                Log.Msg(LogLevel.Verbose, "Mandatory feature : " + featureToMonitor.Key.Item1);
                                // The first broken rule stops the scan, so only one tooltip is
                                // shown at a time.
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception during the scan is logged and the method falls through to return
                // true, so the action goes ahead.
                Log.Msg(LogLevel.Critical, "Exception:" + e);
            }
            Log.Exit();
            return true;
        }

        /// <summary>
        /// Shows a message given by resource key and formatted through MessageFormatterExtentions.
        /// An empty result closes the tooltip instead.
        /// </summary>
        private void ShowToolTip(string message)
        {
            Log.Enter();
            string result = ResourceSystem.GetString(message);
            result = Extensions.MessageFormatterExtentions.FormatMessage(result, message);
            if (!string.IsNullOrEmpty(result))
            {
                tooltip.Text = result;

                // An already open tooltip is closed first, with StaysOpen set while closing, and
                // then reopened with StaysOpen cleared, so it shows again with the new text.
                if (((ToolTip)ToolTipTextBlock.ToolTip).IsOpen)
                {
                    ((ToolTip)ToolTipTextBlock.ToolTip).StaysOpen = true;
                    ((ToolTip)ToolTipTextBlock.ToolTip).IsOpen = false;
                }
                ((ToolTip)ToolTipTextBlock.ToolTip).StaysOpen = false;
                ((ToolTip)ToolTipTextBlock.ToolTip).IsOpen = true;
            }
            else
            {
                ((ToolTip)ToolTipTextBlock.ToolTip).IsOpen = false;
            }
            Log.Exit();
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so the setters below need no
        /// string literal.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {

            // Nothing is raised until some binding has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This function gets executed when the file name gets changed
        /// </summary>
        /// <param name="sender">source window</param>
        /// <param name="e">parameter contains the file name</param>
        private void OnFileNameChanged(object sender, FeatureEventArgs<string> e)
        {
            Log.Enter("With file name {0}", new object[] { e.Data });
            // e.Data carries the full path of the configuration file, or an empty string when none
            // is loaded.
            var fileName = e.Data;
            // An empty path means no file is loaded, so the title shows the localized
            // new-configuration name.
            if (fileName.Equals(string.Empty))
            {
                fileName = ResourceSystem.GetString("STR_NewConfiguration");
                Log.Msg(LogLevel.Verbose, "File name : " + fileName);
            }
            else
            {
                // Example: 'C:\cfg\office.v2.xdc' stores 'office.v2.xdc' here. The next line keeps
                // the text after the last backslash and before the first dot, giving 'office'.
                _xdcFileName = Path.GetFileName(fileName);
                fileName = fileName.Substring(fileName.LastIndexOf("\\") + 1).Split('.')[0];
                Log.Msg(LogLevel.Verbose, "File name : " + fileName);
            }
            // Goes through strTitle, so a long name is cut to 20 characters before ' - '.
            strTitle = fileName + " - Printer Driver Configuration Utility";
            Log.Exit();
        }


        /// <summary>
        /// This function gets executed when user try to close main window
        /// </summary>
        /// <param name="sender">source window</param>
        /// <param name="e">canceleventargument</param>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            Log.Enter();
            // In command-prompt mode Apply has already written the files before calling Close, so
            // closing skips the prompt and the placement save.
            if (_isSaveFromCommandPrompt)
            {
                Log.Msg(LogLevel.Verbose, "SaveFromCommandPrompt:Save Yes/No popup will not be shown");
                Log.Exit();
                return;
            }
            MessageBoxResult messageBoxResult = MessageBoxResult.No;
            try
            {
                // Recovers the shown name from the title: the text before the first hyphen, with a
                // leading unsaved marker removed.
                string[] fileNameArray = Title.Split('-');
                string xdcFileName = string.Empty;

                if (fileNameArray[0].StartsWith("*"))
                {
                    fileNameArray[0] = fileNameArray[0].TrimStart('*');
                }
                // Only a loaded file's name is passed to the prompt. A new configuration gets an
                // empty name.
                if (!fileNameArray[0].Trim().Equals(ResourceSystem.GetString("STR_NewConfiguration")))
                {
                    xdcFileName = _xdcFileName;
                }
                // The prompt receives whether changes are saved. Yes saves and then closes, No
                // closes, and Cancel keeps the window open.
                messageBoxResult = Utility.ShowWarningMessage(_isChangeSaved, xdcFileName);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    // A failed validation or mandatory check cancels the close, leaving the window
                    // open with the tooltip pointing to the problem.
                    if (!MandatoryFeaturesVerify())
                    {
                        Log.Msg(LogLevel.Verbose, "Mandatory Feature validation fails: Main window does not close");
                        e.Cancel = true;
                        Log.Exit();
                        return;
                    }
                    // An empty path makes the same Save call as the Save button.
                    MenuHandler.Save(string.Empty);
                }
                // Placement is saved only when the window really closes. A result other than Yes,
                // No or Cancel neither saves placement nor cancels.
                if (messageBoxResult == MessageBoxResult.Yes || messageBoxResult == MessageBoxResult.No)
                {
                    Utils.Extensions.SaveWindowPlacement(this);
                }
                else if (messageBoxResult == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception exception)
            {
                // If anything throws, the close goes ahead unless e.Cancel was already set.
                Log.Exception(LogLevel.Critical, exception);
            }
            Log.Exit();
        }

        /// <summary>
        /// This function get executed when main window gets closed
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            //For Cmd Line
            if (_isSaveFromCommandPrompt)
            {
                //Delete all 0 kb files created by process
                foreach (string fileToSave in _configFilesForSave)
                {
                    // Any target that is still zero bytes long when the window closes is deleted.
                    if (File.Exists(fileToSave) && new FileInfo(fileToSave).Length == 0)
                    {
                        Log.Msg(LogLevel.Verbose, "Deleting 0 kb " + fileToSave + "file.. ");
                        File.Delete(fileToSave);
                    }
                }
                Log.Msg(LogLevel.Verbose, "SaveFromCommandPrompt:Cleaning up command prompt");
                // Ends the process with a success code once that cleanup is done.
                App.ExitFromApplication(ErrorCode.E_SUCCESS, false);
            }
        }

        /// <summary>
        /// This function will do all the required changes UI specific. 
        /// This works based on the config files
        /// </summary>
        private void LoadControls()
        {
            // For each tab, builds a scrolling stack of feature controls from the Collection whose
            // displayid equals the tab Name. Each Feature element must supply ControlType,
            // AutomationID and OptionXPath. It may also supply Visible, Mandatory, TextLength,
            // DefaultValue, HotKeys, IsNumber, IsFaxNumber, IsFaxDialingPrefix, GroupName and
            // Visibility. Features whose model is invalid are logged and left out.
            Log.Enter();
            SelectionFeatureView selectionFeatureView = null;
            SelectionFeatureSchema model = null;
            // Tracks the group currently being filled, keyed by tab name plus group name.
            // Ungrouped features do not reset it, so grouping follows the last group seen in the
            // tab.
            KeyValuePair<string, StackPanel> stackPanelFramework = new KeyValuePair<string, StackPanel>("", null);
            StackPanel groupPanelFramework = null;
            GroupBox groupBox = null;
            // isGroupPanel means this feature opened a new group box that must be added to the
            // tab. isGroupPanelInvalid means it joined the open group, whose box is already in the
            // tab. When both are false, the feature goes straight into the tab.
            bool isGroupPanel = false;
            bool isGroupPanelInvalid = false;

            for (int tabitemcount = 0; tabitemcount < tabControl.Items.Count; tabitemcount++)
            {
                isGroupPanel = false;
                isGroupPanelInvalid = false;
                ScrollViewer scrollViewer = new ScrollViewer();
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                StackPanel collectionContainer = new StackPanel();
                collectionContainer.Margin = new Thickness(10, 10, 0, 0);
                scrollViewer.Content = collectionContainer;
                TextBlock noteTextBlock = new TextBlock();
                noteTextBlock.Text = ResourceSystem.GetString("STR_TabHeader");
                noteTextBlock.FontSize = 12;
                noteTextBlock.Height = 30;
                collectionContainer.Children.Add(noteTextBlock);
                // Selecting each tab in turn gives the loop its TabItem. The first tab is selected
                // again after the loop.
                tabControl.SelectedItem = tabControl.Items[tabitemcount];
                TabItem _selectedTabItem = (TabItem)tabControl.SelectedItem;
                string _collectiondisplayid = _selectedTabItem.Name;
                // The tab Name, set from displayid in AddTabinUI, finds its Collection again.
                string xpath = string.Format("/Collections/Collection[@displayid=\"{0}\"]", _collectiondisplayid);

                foreach (XmlNode nodes in OptionXMLData.GetXml().SelectNodes(xpath))
                {
                    // These XPaths start with '/', so they are evaluated from the document root
                    // whatever node they run on. The feature lookups below rely on that and on the
                    // displayid pair to reach a single Feature.
                    xpath = string.Format("/Collections/Collection[@displayid=\"{0}\"]/Features/Feature/@displayid", _collectiondisplayid);
                    foreach (XmlNode childNodes in nodes.SelectNodes(xpath))
                    {
                        string _displayNameInMetrics = ResourceSystem.GetString(childNodes.InnerText);
                        string _controlType = string.Empty;
                        // The text length limits stay 0 when TextLength or the attribute is
                        // missing or empty.
                        int textLengthMax = 0;
                        int textLengthMin = 0;
                        string _HotKey = string.Empty;
                        string _automationId = string.Empty;
                        string _optionXPath = string.Empty;
                        // attNodes is the Feature's name attribute. Its text is the feature key
                        // used by schemas, mandatory rules and error-text lookups.
                        xpath = string.Format("/Collections/Collection[@displayid=\"{0}\"]/Features/Feature[@displayid=\"{1}\"]/@name", _collectiondisplayid, childNodes.InnerText);
                        XmlNode attNodes = childNodes.SelectSingleNode(xpath);
                        string XPath = string.Format("/Collections/Collection[@displayid=\"{0}\"]/Features/Feature[@displayid=\"{1}\"]", _collectiondisplayid, childNodes.InnerText);
                        string XPath_HotKey = string.Format("/Collections/Collection[@displayid=\"{0}\"]/Features/Feature[@displayid=\"{1}\"]/HotKeys", _collectiondisplayid, childNodes.InnerText);
                        XmlNode featureNode = childNodes.SelectSingleNode(XPath);
                        XmlNode hotKeysFeatureNode = childNodes.SelectSingleNode(XPath_HotKey);

                        bool isFeatureVisible = true;
                        if (featureNode != null)
                        {
                            //Get Attribute feature visible
                            if (featureNode.Attributes["Visible"] != null)
                            {
                                // Only the exact text 'false' hides. The flag is applied only when
                                // this feature opens a new group box, where it collapses the whole
                                // box.
                                if ((featureNode.Attributes["Visible"]).InnerText == "false")
                                {
                                    isFeatureVisible = false;
                                }
                            }
                            
                            if (featureNode["Mandatory"] != null)
                            {
                                // Stored as [featurename, featureoption, errorstring] in that
                                // order, which MandatoryFeaturesVerify reads by index.
                                List<string> mandatoryFeaturesInverify = new List<string>() { featureNode["Mandatory"].Attributes["featurename"].InnerText, featureNode["Mandatory"].Attributes["featureoption"].InnerText, featureNode["Mandatory"].Attributes["errorstring"].InnerText };
                                // Dictionary.Add throws on a repeated (name, option) pair. That
                                // exception leaves LoadControls, and the constructor's catch then
                                // closes the window.
                                _mandatoryFeatureDic.Add(new Tuple<string, string>(attNodes.InnerXml, featureNode["Mandatory"].Attributes["option"].InnerText), mandatoryFeaturesInverify);
                            }
                            if (featureNode["TextLength"] != null)
                            {
                                // The same rule applies here: one TextLength entry per feature
                                // name, or Add throws.
                                _errorTextFeature.Add(attNodes.InnerXml, featureNode["TextLength"].Attributes["errortext"].InnerText);
                                if (featureNode["TextLength"].Attributes["maxlength"] != null && featureNode["TextLength"].Attributes["maxlength"].InnerText != "")
                                {
                                    // Parsed with the invariant culture, so '30' reads the same in
                                    // any locale. Non-numeric text throws FormatException.
                                    textLengthMax = Convert.ToInt32(featureNode["TextLength"].Attributes["maxlength"].InnerText, CultureInfo.InvariantCulture);
                                }

                                if (featureNode["TextLength"].Attributes["minlength"] != null && featureNode["TextLength"].Attributes["minlength"].InnerText != "")
                                {
                                    textLengthMin = Convert.ToInt32(featureNode["TextLength"].Attributes["minlength"].InnerText, CultureInfo.InvariantCulture);
                                }
                            }
                            // ControlType is read without a null check, so every Feature element
                            // must have it.
                            _controlType = featureNode["ControlType"].InnerText;
                            // A missing or empty FeatureHK leaves _HotKey empty and is only
                            // logged. RegisterHotKey still receives the empty string.
                            if (hotKeysFeatureNode != null && hotKeysFeatureNode["FeatureHK"] != null && !hotKeysFeatureNode["FeatureHK"].InnerText.Equals(string.Empty))
                            {
                                _HotKey = hotKeysFeatureNode["FeatureHK"].InnerText;
                            }
                            else
                            {
                                Log.Msg(LogLevel.Verbose, "Hot key missing for Feature: " + _displayNameInMetrics);
                            }
                            // Each case builds a view, a schema and a model. An invalid model
                            // makes continue skip the rest of this feature, so it is never added
                            // to the tab or to a group.
                            switch (_controlType)
                            {
                                case "ComboBox":
                                    CheckComboUserControlView checkComboUserControlView = new CheckComboUserControlView();
                                    checkComboUserControlView.RegisterHotKey(_HotKey, _selectedTabItem);
                                    selectionFeatureView = checkComboUserControlView;
                                    // The schema is keyed by the feature name and carries the
                                    // localized display name.
                                    model = new SelectionFeatureSchema(new BaseData(attNodes.InnerXml, _displayNameInMetrics));
                                    SelectionFeatureModel selectionFeatureModel = new SelectionFeatureModel(model);
                                    if (selectionFeatureModel.IsValid)
                                    {
                                        SelectionFeaturePresenter presenter = new SelectionFeaturePresenter(selectionFeatureView, selectionFeatureModel);
                                        Log.Msg(LogLevel.Verbose, "Combo box Added for " + _displayNameInMetrics);
                                    }
                                    else
                                    {
                                        Log.Msg(LogLevel.Error, "Invalid model for " + _displayNameInMetrics);
                                        // Inside a switch, continue targets the enclosing foreach
                                        // and moves on to the next feature.
                                        continue;
                                    }
                                    break;
                                case "EditableComboBox":

                                    CheckEditableComboUserControlView checkEditableComboUserControlView = new CheckEditableComboUserControlView(textLengthMax);
                                    checkEditableComboUserControlView.RegisterHotKey(_HotKey, _selectedTabItem);
                                    selectionFeatureView = checkEditableComboUserControlView;
                                    model = new SelectionFeatureSchema(new BaseData(attNodes.InnerXml, _displayNameInMetrics));
                                    // DefaultValue, when present, seeds the schema's selection
                                    // before the model is built from it.
                                    if (featureNode["DefaultValue"] != null)
                                    {
                                        model.InitializeOptionSelection(featureNode["DefaultValue"].InnerText);
                                    }
                                    EditableSelectionFeatureModel editableSelectionFeatureModel = new EditableSelectionFeatureModel(model);
                                    if (editableSelectionFeatureModel is IValidatable)
                                    {
                                        StoreValidatableModel(editableSelectionFeatureModel as IValidatable);
                                    }
                                    if (editableSelectionFeatureModel.IsValid)
                                    {
                                        EditableSelectionFeaturePresenter presenter = new EditableSelectionFeaturePresenter(selectionFeatureView, editableSelectionFeatureModel);
                                        Log.Msg(LogLevel.Verbose, "Editable Combo box Added for " + _displayNameInMetrics);
                                    }
                                    else
                                    {
                                        Log.Msg(LogLevel.Error, "Invalid model for " + _displayNameInMetrics);
                                        continue;
                                    }
                                    break;
                                case "SpinEdit":
                                    SpinEditUserControl spinEditUserControl = new SpinEditUserControl();
                                    spinEditUserControl.RegisterHotKey(_HotKey, _selectedTabItem);
                                    selectionFeatureView = spinEditUserControl;
                                    SpinEditFeatureSchema editModel = new SpinEditFeatureSchema(new BaseData(attNodes.InnerXml, _displayNameInMetrics));
                                    model = editModel;
                                    if (featureNode["DefaultValue"] != null)
                                    {
                                        editModel.InitializeOptionSelection(featureNode["DefaultValue"].InnerText);
                                    }
                                    // Min and max come from TextLength. SelectionOption is then
                                    // set from the schema's current selection, which includes any
                                    // DefaultValue.
                                    SpinEditFeatureModel spinEditFeatureModel = new SpinEditFeatureModel(editModel, textLengthMin, textLengthMax);
                                    spinEditFeatureModel.SelectionOption = editModel.GetSelection();
                                    if (spinEditFeatureModel != null)
                                    {
                                        StoreValidatableModel(spinEditFeatureModel);
                                    }
                                    if (spinEditFeatureModel.IsValid)
                                    {
                                        SpinEditableFeaturePresenter presenter = new SpinEditableFeaturePresenter(spinEditUserControl, spinEditFeatureModel);
                                        Log.Msg(LogLevel.Verbose, "SpinEdit Added for " + _displayNameInMetrics);
                                    }
                                    else
                                    {
                                        Log.Msg(LogLevel.Error, "Invalid model for " + _displayNameInMetrics);
                                        continue;
                                    }
                                    break;
                                case "TextBox":
                                    // The text box is created with the max length from TextLength,
                                    // which is 0 when none was given.
                                    TextBoxUserControl textBoxUserControl = new TextBoxUserControl(textLengthMax);
                                    textBoxUserControl.RegisterHotKey(_HotKey, _selectedTabItem);
                                    selectionFeatureView = textBoxUserControl;
                                    if (featureNode["IsNumber"] != null && featureNode["IsNumber"].InnerText.Equals("True"))
                                    {
                                        (selectionFeatureView as TextBoxUserControl).IsNumber = true;
                                    }
                                    if (featureNode["IsFaxNumber"] != null && featureNode["IsFaxNumber"].InnerText.Equals("True"))
                                    {
                                        (selectionFeatureView as TextBoxUserControl).IsFaxNumber = true;
                                    }
                                    if (featureNode["IsFaxDialingPrefix"] != null)
                                    {
                                        // The errortext value is mapped to itself, so OnShowError
                                        // shows it as a resource key when a model reports exactly
                                        // that text. Add throws if two features use the same
                                        // errortext.
                                        _errorTextFeature.Add(featureNode["IsFaxDialingPrefix"].Attributes["errortext"].InnerText, featureNode["IsFaxDialingPrefix"].Attributes["errortext"].InnerText);
                                        // Only 'True' with a capital T switches the flag on, as
                                        // for IsNumber and IsFaxNumber above.
                                        if (featureNode["IsFaxDialingPrefix"].InnerText.Equals("True"))
                                        {
                                            (selectionFeatureView as TextBoxUserControl).IsFaxDialingPrefix = true;
                                        }
                                    }
                                    model = new SelectionFeatureSchema(new BaseData(attNodes.InnerXml, _displayNameInMetrics));
                                    if (featureNode["DefaultValue"] != null)
                                    {
                                        model.InitializeOptionSelection(featureNode["DefaultValue"].InnerText);
                                    }
                                    EditableFeatureModel editableFeatureModel = new EditableFeatureModel(model, textLengthMin, textLengthMax);
                                    if (editableFeatureModel != null)
                                    {
                                        StoreValidatableModel(editableFeatureModel);
                                    }
                                    if (editableFeatureModel.IsValid)
                                    {
                                        EditableFeaturePresenter presenter = new EditableFeaturePresenter(selectionFeatureView, editableFeatureModel);
                                        Log.Msg(LogLevel.Verbose, "TextBox Added for " + _displayNameInMetrics);
                                    }
                                    else
                                    {
                                        Log.Msg(LogLevel.Error, "Invalid model for " + _displayNameInMetrics);
                                        continue;
                                    }
                                    break;
                                case "Slider":
                                    SliderUserControl sliderUserControl = new SliderUserControl();
                                    sliderUserControl.RegisterHotKey(_HotKey, _selectedTabItem);
                                    selectionFeatureView = sliderUserControl;
                                    model = new SelectionFeatureSchema(new BaseData(attNodes.InnerXml, _displayNameInMetrics));

                                    SelectionFeatureModel selectionFeatureModelSlider = new SelectionFeatureModel(model);
                                    if (selectionFeatureModelSlider.IsValid)
                                    {
                                        SelectionFeaturePresenter presenter = new SelectionFeaturePresenter(selectionFeatureView, selectionFeatureModelSlider);
                                        Log.Msg(LogLevel.Verbose, "Combo box Added for " + _displayNameInMetrics);
                                    }
                                    else
                                    {
                                        Log.Msg(LogLevel.Error, "Invalid model for " + _displayNameInMetrics);
                                        continue;
                                    }
                                    break;
                                default:
                                    break;
                            }                              

                            // Display name and automation id are set only for features that got
                            // past the switch.
                            selectionFeatureView.FeatureDisplayName = _displayNameInMetrics;
                            _automationId = featureNode["AutomationID"].InnerText;
                            selectionFeatureView.AutomationId = _automationId;
                            _optionXPath = featureNode["OptionXPath"].InnerText;

                            //For group name
                            if (featureNode["GroupName"] != null)
                            {
                                string newGroupName = featureNode["GroupName"].InnerText;

                                //To concatenate tab and group name as group name is common for each tabs.
                                string tabNameAndGroupName = _selectedTabItem.Name + newGroupName;
                                // A change of key opens a new GroupBox. Example in one tab: A(G1),
                                // B(G1), C(none), D(G1), E(G2), F(G1). This gives one G1 box
                                // holding A, B and D, then C after that box, then a G2 box with E,
                                // then a second G1 box with F.
                                if (!stackPanelFramework.Key.Equals(tabNameAndGroupName))
                                {
                                    isGroupPanel = true;
                                    groupBox = new GroupBox();
                                    // Fixed width and negative left margin. The box is added to
                                    // the tab further down, followed by a spacer label 20 high.
                                    groupBox.Width = 570;
                                    groupBox.Margin = new Thickness(-30, 0, 0, 0);
                                    groupBox.Header = ResourceSystem.GetString(newGroupName);
                                    groupPanelFramework = new StackPanel();
                                    stackPanelFramework = new KeyValuePair<string, StackPanel>(tabNameAndGroupName, groupPanelFramework);
                                    groupPanelFramework.Margin = new Thickness(10, 10, 0, 0);
                                    groupBox.Content = groupPanelFramework;
                                    groupPanelFramework.Children.Add(selectionFeatureView);
                                    Log.Msg(LogLevel.Verbose, newGroupName + "is created");
                                    if (featureNode["Visibility"] != null)
                                    {
                                        // DicGroupVisibility maps (localized trigger feature name,
                                        // option) to the group box to show or hide, keeping the
                                        // first box registered for a pair. DicFeatureVisibility
                                        // maps (option, feature name) to the localized group name
                                        // and this feature's view, also keeping the first entry.
                                        Tuple<string, string> tupleForGroupBox = new Tuple<string, string>(ResourceSystem.GetString(featureNode["Visibility"].Attributes["featurename"].InnerText), featureNode["Visibility"].Attributes["featureoption"].InnerText);
                                        if (!Utility.DicGroupVisibility.ContainsKey(tupleForGroupBox))
                                        {
                                            Utility.DicGroupVisibility.Add(tupleForGroupBox, groupBox);
                                        }
                                        Tuple<string, string> tupleForFeatureControls = new Tuple<string, string>(featureNode["Visibility"].Attributes["featureoption"].InnerText, attNodes.InnerText);
                                        Tuple<string, FrameworkElement> tupleForFeature = new Tuple<string, FrameworkElement>(ResourceSystem.GetString(newGroupName), selectionFeatureView);
                                        if (!Utility.DicFeatureVisibility.ContainsKey(tupleForFeatureControls))
                                        {
                                            Utility.DicFeatureVisibility.Add(tupleForFeatureControls, tupleForFeature);
                                        }
                                    }
                                }
                                else
                                {
                                    isGroupPanel = false;
                                    isGroupPanelInvalid = true;
                                    // Reuses the open group's panel. groupBox still refers to that
                                    // group's box, so a Visibility entry here registers the same
                                    // box.
                                    groupPanelFramework = stackPanelFramework.Value;
                                    groupPanelFramework.Children.Add(selectionFeatureView);
                                    if (featureNode["Visibility"] != null)
                                    {
                                        Tuple<string, string> tupleForGroupBox = new Tuple<string, string>(ResourceSystem.GetString(featureNode["Visibility"].Attributes["featurename"].InnerText), featureNode["Visibility"].Attributes["featureoption"].InnerText);
                                        if (!Utility.DicGroupVisibility.ContainsKey(tupleForGroupBox))
                                        {
                                            Utility.DicGroupVisibility.Add(tupleForGroupBox, groupBox);
                                        }
                                        Tuple<string, string> tupleForFeatureControls = new Tuple<string, string>(featureNode["Visibility"].Attributes["featureoption"].InnerText, attNodes.InnerText);
                                        Tuple<string, FrameworkElement> tupleForFeature = new Tuple<string, FrameworkElement>(ResourceSystem.GetString(newGroupName), selectionFeatureView);
                                        if (!Utility.DicFeatureVisibility.ContainsKey(tupleForFeatureControls))
                                        {
                                            Utility.DicFeatureVisibility.Add(tupleForFeatureControls, tupleForFeature);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // An ungrouped feature is added straight to the tab. The open
                                // group stays open for later features with the same group name.
                                isGroupPanel = false;
                                isGroupPanelInvalid = false;
                            }
                        }
                        if (!isGroupPanel && !isGroupPanelInvalid)
                        {
                            collectionContainer.Children.Add(selectionFeatureView);
                        }
                        else if (isGroupPanel)
                        {
                            if (!isFeatureVisible)
                            {
                                groupBox.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                groupBox.Visibility = Visibility.Visible;
                            }
                            collectionContainer.Children.Add(groupBox);
                            Label spacingLabel = new Label();
                            spacingLabel.Height = 20;
                            collectionContainer.Children.Add(spacingLabel);
                        }
                    }
                }
                // The built tab replaces any previous TabItem content.
                _selectedTabItem.Content = scrollViewer;
            }
            // Returns to the first tab once all tabs are built.
            tabControl.SelectedItem = tabControl.Items[0];
            // Settings from a configuration path stored in the application properties are applied
            // only after every tab's controls exist.
            if (System.Windows.Application.Current.Properties["XDC_FILE_PATH"] != null)
            {
                Log.Msg(LogLevel.Verbose, "Reading Config file path from app property");
                string configurationFilePath = System.Windows.Application.Current.Properties["XDC_FILE_PATH"].ToString();
                if (configurationFilePath != null)
                {
                    Log.Msg(LogLevel.Verbose, "Apply setting from file " + configurationFilePath);
                    MenuHandler.ApplySettingsToUI(configurationFilePath, false);
                }
            }
            Log.Exit();
        }
        /// <summary>
        /// Subscribes OnShowError and caches the model for ValidateFeatures. Null is ignored.
        /// </summary>
        private void StoreValidatableModel(IValidatable validatableModel)
        {
            Log.Enter();
            if (validatableModel != null)
            {
                validatableModel.ShowError += OnShowError;
                _cachedValidatables.Add(validatableModel);
            }
            Log.Exit();
        }

        /// <summary>
        /// Shows the error text mapped to the key a model reports. An empty or unmapped key passes
        /// an empty message to ShowToolTip instead.
        /// </summary>
        private void OnShowError(object sender, FeatureEventArgs<string> e)
        {
            Log.Enter();
            if (e.Data != "" && _errorTextFeature.ContainsKey(e.Data))
            {
                ShowToolTip(_errorTextFeature[e.Data]);
            }
            else
            {
                ShowToolTip("");
            }
            Log.Exit();
        }

        /// <summary>
        /// Stops at the first model whose Validate returns false, so later models are not
        /// validated. With no cached models it returns true.
        /// </summary>
        private bool ValidateFeatures()
        {
            Log.Enter();
            bool isValid = true;
            foreach (IValidatable validatableElement in this._cachedValidatables)
            {
                if (!validatableElement.Validate())
                {
                    isValid = false;
                    break;
                }
            }
            Log.Exit();
            return isValid;
        }

        /// <summary>
        /// Registers the factories for the menu handler and printer selector implementations. The
        /// constructor runs this before any other setup step.
        /// </summary>
        private void LoadUIFactory()
        {
            Log.Enter();
            AppSpecificFactory.SetFactory<IMenuHandlerImpl>(() => { return new MenuHandlerImpl(); });
            AppSpecificFactory.SetFactory<IPrinterSelectorDialogBoxImpl>(() => { return new PrinterSelectorDialogBoxImpl(); });
            Log.Exit();
        }

        /// <summary>
        /// Sets the initial new-configuration title and adds one tab per Collection displayid, in
        /// document order.
        /// </summary>
        private void AddTabinUI()
        {
            Log.Enter();
            strTitle = ResourceSystem.GetString("STR_NewConfiguration") + " - Printer Driver Configuration Utility";
            foreach (XmlNode attNodes in OptionXMLData.GetXml().SelectNodes("/Collections/Collection/@displayid"))
            {
                try
                {
                    TabItem tabItem = new TabItem();
                    tabItem.Header = ResourceSystem.GetString(attNodes.InnerText);
                    // Name holds the displayid that LoadControls uses to find the Collection. WPF
                    // throws on a Name that is not a valid identifier, and the catch then drops
                    // only that tab.
                    tabItem.Name = attNodes.InnerText;
                    Log.Msg(LogLevel.Verbose, "Adding tab for" + ResourceSystem.GetString(attNodes.InnerText));
                    tabControl.Items.Add(tabItem);
                }
                catch (Exception e)
                {
                    Log.Msg(LogLevel.Critical, "Exception :" + e);
                }
            }
            Log.Exit();
        }
        #region Action Handlers

        /// <summary>
        /// Property to decide whether the reset button needs to be disabled/enabled
        /// </summary>
        public bool ResetIsEnabled
        {
            get { return _resetIsEnabled; }
            // Each of these setters raises PropertyChanged even when the value is unchanged.
            set { _resetIsEnabled = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Property to decide whether the save button needs to be disabled/enabled
        /// </summary>
        public bool SaveIsEnabled
        {
            get { return _saveIsEnabled; }
            set { _saveIsEnabled = value;  NotifyPropertyChanged();}
        }

        /// <summary>
        /// Property to decide whether the save as button needs to be disabled/enabled
        /// </summary>
        public bool SaveAsIsEnabled
        {
            get { return _saveAsIsEnabled; }
            set { _saveAsIsEnabled = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Property to decide whether the Apply button needs to be disabled/enabled
        /// </summary>
        public bool ApplyIsEnabled
        {
            get { return _applyIsEnabled; }
            set { _applyIsEnabled = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Property to decide whether the New Open button needs to be disabled/enabled
        /// </summary>
        public bool NewOpenIsEnabled
        {
            // The inverse of the command-prompt mode flag: New and Open are disabled in that mode.
            // Setting this property switches the mode itself.
            get { return !_isSaveFromCommandPrompt; }
            set { _isSaveFromCommandPrompt = !value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// This function gets executed when save/reset/save as /exit button or menu items gets clicked
        /// This function will will decide what action needs to be performned on the two
        /// </summary>
        /// <param name="sender">source control</param>
        /// <param name="e">Parameter specifies what button is clicked</param>
        private void HandleActions(object sender, RoutedEventArgs e)
        {
            Log.Enter();
            Control selectedAction = null;
            // Menu items and buttons are told apart only to read Name, which selects the action
            // below.
            if (e.OriginalSource is MenuItem)
            {
                selectedAction = e.OriginalSource as MenuItem;
            }
            else if (e.OriginalSource is Button)
            {
                selectedAction = e.OriginalSource as Button;
            }
            // Every action except Exit and Reset must first pass validation and the mandatory
            // rules. A failure returns early, so HandleActionController is not run. Names are
            // tested with Contains, so 'BtnExit' and 'BtnReset' pass as well.
            if (!selectedAction.Name.Contains("Exit") && !selectedAction.Name.Contains("BtnExit") && !selectedAction.Name.Contains("Reset") && !MandatoryFeaturesVerify())
            {
                return;
            }
            switch (selectedAction.Name)
            {
                case "New":
                    Log.Msg(LogLevel.Verbose, "User select new When change in Ui is " + _isChangeSaved.ToString());
                    // New receives whether changes are saved and reports whether a new
                    // configuration was started. Only then is the title reset.
                    if (MenuHandler.New(_isChangeSaved))
                    {
                        strTitle = ResourceSystem.GetString("STR_NewConfiguration") + " - Printer Driver Configuration Utility";
                    }
                    break;
                case "Open":
                    Log.Msg(LogLevel.Verbose, "User select Open When change in Ui is " + _isChangeSaved.ToString());
                    MenuHandler.Open(_isChangeSaved);
                    break;
                case "Reset":
                case "BtnReset":
                    Log.Msg(LogLevel.Verbose, "User do reset UI");
                    MenuHandler.Reset();
                    break;
                case "Save":
                case "BtnSave":
                    Log.Msg(LogLevel.Verbose, "User trying to save UI config");
                    // An empty path is the plain Save. The command-prompt branch below passes each
                    // target path instead.
                    MenuHandler.Save(string.Empty);
                    break;
                case "SaveAs":
                    Log.Msg(LogLevel.Verbose, "User trying to saveAs UI config");
                    MenuHandler.SaveAs();
                    break;
                case "ApplyPrinter":
                case "BtnApply":
                    //If window is opened from cmd prompt, file is saved without showing UI
                    if (!_isSaveFromCommandPrompt)
                    {
                        Log.Msg(LogLevel.Verbose, "User trying to Apply UI config to printer");
                        MenuHandler.ApplyToPrinter();
                    }
                    else
                    {
                        Log.Msg(LogLevel.Verbose, "SaveFromCommandPrompt:Saving configurations");
                        // Each target file is saved and reported as a success in turn, then Close
                        // runs. In this mode the closing handler skips its prompt and the closed
                        // handler ends the process.
                        foreach (string fileToSave in _configFilesForSave)
                        {
                            Log.Msg(LogLevel.Verbose, "SaveFromCommandPrompt:Saving configuration to "+fileToSave);
                            MenuHandler.Save(fileToSave);
                            CmdErrorHandler.DisplayResult(ErrorCode.E_SUCCESS, fileToSave);
                        }
                        Log.Msg(LogLevel.Verbose, "SaveFromCommandPrompt:Closing UI");
                        //No pop up should be shown, so invoking save explicityly and then closing UI
                        this.Close();
                    }
                    break;
                case "About":
                    Log.Msg(LogLevel.Verbose, "User selects About menu option");
                    MenuHandler.About();
                    break;
                case "Help":
                    Log.Msg(LogLevel.Verbose, "User selects help menu option");
                    ResourceSystem.LaunchHelp();
                    break;
                case "Exit":
                case "BtnExit":
                    Log.Msg(LogLevel.Verbose, "User press on Exit button/menu option");
                    Close();
                    break;
                default:
                    break;
            }
            // Refreshes the title and button states after the action, including for names that
            // match no case.
            HandleActionController(sender, e);
            Log.Exit();
        }

        public void HandleActionController(object sender, EventArgs e)
        {
            // Recomputes the saved state and button enablement from SchemaCore. The same method
            // also runs on every ConfigurationChanged event.
            Log.Enter();
            //Set SaveAs button enable/disable for all cases
            SaveAsIsEnabled = !SchemaCore.IsDictionaryEmpty();
            _isChangeSaved = SchemaCore.IsInitialDictionarySameAsCurrent();

            //Set Title bar
            if (SchemaCore.GetCurrentConfigurations().Count > 0 && !_isChangeSaved)
            {
                // Adds the unsaved marker once. Clearing it below keeps the text after the first
                // '*': '*office - Printer Driver Configuration Utility' becomes 'office - Printer
                // Driver Configuration Utility'.
                if (!strTitle.StartsWith("*"))
                {
                    strTitle = "*" + strTitle;
                }
            }
            else if (strTitle.Contains("*"))
            {
                strTitle = strTitle.Split('*')[1];
            }
            // Resulting states: an empty configuration turns Save and Save As off. A non-empty,
            // unsaved configuration turns Save, Save As and Reset on. A non-empty, saved one turns
            // Save As on and Save and Reset off.
            ResetIsEnabled = !_isChangeSaved;

            if (!SaveAsIsEnabled)
            {
                SaveIsEnabled = false;
            }
            else
            {
                SaveIsEnabled = !_isChangeSaved;
            }

            // In command-prompt mode, Save and Save As stay off. Apply, which writes the target
            // files, is enabled only while there are unsaved changes.
            if (_isSaveFromCommandPrompt)
            {
                Log.Msg(LogLevel.Verbose, "SaveFromCommandPrompt:Save/SaveAs will be disabled");
                SaveIsEnabled = SaveAsIsEnabled = false;
                ApplyIsEnabled = ResetIsEnabled;
            }

            Log.Exit("with value ResetIsEnabled = {0}", new object[] { ResetIsEnabled });
        }

        #endregion Action Handlers

        #region Menu Items
        /// <summary>
        /// File Menu
        /// </summary>
        public String MenuItemNew
        {
            // Localized menu and button texts, exposed as properties for binding because the
            // window is its own DataContext. Each read looks the string up again.
            get { return ResourceSystem.GetString("STR_MenuItem_New"); }
        }

        /// <summary>
        /// Open Menu
        /// </summary>
        public String MenuItemOpen
        {
            get { return ResourceSystem.GetString("STR_MenuItem_Open"); }
        }

        /// <summary>
        /// Reset Menu
        /// </summary>
        public String MenuItemReset
        {
            get { return ResourceSystem.GetString("STR_MenuItem_Reset"); }
        }

        /// <summary>
        /// Save Menu
        /// </summary>
        public String MenuItemSave
        {
            get { return ResourceSystem.GetString("STR_MenuItem_Save"); }
        }

        /// <summary>
        /// SaveAs Menu
        /// </summary>
        public String MenuItemSaveAs
        {
            get { return ResourceSystem.GetString("STR_MenuItem_SaveAs"); }
        }

        /// <summary>
        /// Apply Menu
        /// </summary>
        public String MenuItemApplyToPrinter
        {
            get { return ResourceSystem.GetString("STR_MenuItem_ApplyToPrinter"); }
        }

        /// <summary>
        /// Exit Menu
        /// </summary>
        public String MenuItemExit
        {
            get { return ResourceSystem.GetString("STR_MenuItem_Exit"); }
        }

        /// <summary>
        /// File Menu header
        /// </summary>
        public String MenuTitleFile
        {
            get { return ResourceSystem.GetString("STR_MenuTitle_File"); }
        }

        /// <summary>
        /// Help Menu Header
        /// </summary>
        public String MenuTitleHelp
        {
            get { return ResourceSystem.GetString("STR_MenuTitle_Help"); }
        }

        /// <summary>
        /// Help->About Menu
        /// </summary>
        public String MenuItemAbout
        {
            get { return ResourceSystem.GetString("STR_MenuItem_About"); }
        }

        /// <summary>
        /// Apply Button Text
        /// </summary>
        public String BtnApplyToPrinter
        {
            get { return ResourceSystem.GetString("STR_Button_Apply"); }
        }

        /// <summary>
        /// Gets the Current Flow Direction
        /// </summary>
        public FlowDirection AppFlowDirection
        {
            // Parses the defaultFlowDirection application resource by enum name, for example
            // 'RightToLeft'. A missing resource or an unknown name throws.
            get { return (FlowDirection)Enum.Parse(typeof(FlowDirection), Application.Current.Resources["defaultFlowDirection"].ToString()); }
        }
        #endregion

        #endregion

        #endregion
    }
}
