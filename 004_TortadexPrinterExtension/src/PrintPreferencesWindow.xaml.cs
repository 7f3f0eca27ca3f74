namespace Tortadex.PrinterExtension
{
    using Tortadex.Common;
    using Tortadex.Common.COMAdapter;
    using Tortadex.Common.Diagnostics;
    using Tortadex.Common.Features;
    using Tortadex.Common.Help;
    using Tortadex.Common.PrintSchema;
    using Tortadex.Common.Properties;
    using Tortadex.Common.Resources;
    using Tortadex.Common.Constraints;
    using Tortadex.PrinterExtension.AskPrinter.AdornedControl;
    using Tortadex.PrinterExtension.Hotkeys;
    using Tortadex.PrinterExtension.Messaging;
    using Tortadex.PrinterExtension.Utils;
    using Tortadex.PrinterExtension.AskPrinter;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Linq;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Print Preferences dialog for the Tortadex print driver plug-in.
    /// </summary>
    public partial class PrintPreferencesWindow : IPreferencesWindow
    {
        #region Public Fields
        /// <summary>
        /// Number of steps needed to scroll across the whole scrollable width with the mouse wheel.
        /// </summary>
        public const int ScrollStepCount = 5;

        /// <summary>
        /// Dependency property corresponding to the Loading property of a Collection of Feature UIElements.
        /// Serves as the backing store for Loading.
        /// </summary>
        public static readonly DependencyProperty LoadingProperty
            = DependencyProperty.Register(
                "Loading",
                typeof(string),
                typeof(PrintPreferencesWindow),
                null);

        /// <summary>
        /// Dependency property corresponding to TopBottomSection Visibibility
        /// </summary>
        public static readonly DependencyProperty TopBottomSectionVisibilityProperty
            = DependencyProperty.Register(
                "TopBottomSectionVisibility",
                typeof(Visibility),
                typeof(PrintPreferencesWindow),
                new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Dependency property corresponding to LoadingSection Visibility
        /// </summary>
        public static readonly DependencyProperty LoadingSectionVisibilityProperty
            = DependencyProperty.Register(
                "LoadingSectionVisibility",
                typeof(Visibility),
                typeof(PrintPreferencesWindow),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Dependency property corresponding to the set of Collection objects to display in the Print Dialog.
        /// Serves as the backing store for Collections.
        /// </summary>
        public static readonly DependencyProperty CollectionsProperty
            = DependencyProperty.Register(
                "Collections",
                typeof(ObservableCollection<FeatureCollection>),
                typeof(PrintPreferencesWindow),
                new PropertyMetadata(new ObservableCollection<FeatureCollection>()));

        /// <summary>
        /// Describes if main window scrolling is enabled.
        /// </summary>
        public static bool IsMainWindowScrollingEnabled = true;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintPreferencesWindow"/> class.
        /// </summary>
        public PrintPreferencesWindow()
        {
            Log.Enter();

            Log.Msg(LogLevel.Detail, "Loading styles");
            LoadStyle();

            Log.Msg(LogLevel.Detail, "Loading ImageManager");
            ImageManager.Initialize();

            Log.Msg(LogLevel.Detail, "Before InitializeComponent");
            this.InitializeComponent();
            Log.Msg(LogLevel.Detail, "After InitializeComponent");

            if (PrintSchemaCore.IsFaxDriver)
            {
                TonerToolbarButton.Visibility = Visibility.Hidden;
                TonerToolbarButton.Width = 0;

                AskPrinterToolbarButton.Visibility = Visibility.Hidden;
                AskPrinterToolbarButton.Width = 0;
            }

            this.Loaded += WindowInterop.OnLoadedMainWindow;

            // Hook for changes in Display Settings
            SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;

            // Hook for changes in Windows Accessibility Settings
            SystemParameters.StaticPropertyChanged += OnStaticPropertyChanged;

            string printQueue = AppSpecificFactory.Make<IPrinterExtensionContext>().Queue.Name;

            if (printQueue.StartsWith("\\\\") || !IsAdmin(printQueue))
            {
                // Handling the case for network printer.
                // As the network printer need not have same capabilities as device/server.
                this.AskPrinterToolbarButton.Visibility = Visibility.Hidden;
            }

            // Initialize localized UI strings.
            this.Title = string.Format(ResourceSystem.GetString("PrintingPreferencesWithName"), printQueue);
            this.Loading = ResourceSystem.GetString("Loading");
            this.buttonOK.Content = ResourceSystem.GetString("OKButton");
            this.buttonCancel.Content = ResourceSystem.GetString("CancelButton");
            printingPreferencesText.Text = ResourceSystem.GetString("PrintingPreferences");

            // Register Hotkey Manager for this window
            HotkeyManager.RegisterWindow(this);

            CheckForGenericLogo();
            this.Canceled = true;

            Log.Exit("Created");
        }
        #endregion

        #region EventHandlers
        private void OnStaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("HighContrast"))
            {
                Log.Msg(LogLevel.DevVerbose, "HighContrast changed to IsHighContrast = {0}", SystemParameters.HighContrast);

                LoadStyle();

                ImageManager.ReloadImages();

                HotkeyManager.Reset();
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Property to determine said dialog was canceled.
        /// </summary>
        public bool Canceled { get; set; }

        /// <summary>
        /// Gets or sets the message to display while loading capabilites.
        /// </summary>
        public string Loading
        {
            get
            {
                return (string)this.GetValue(PrintPreferencesWindow.LoadingProperty);
            }

            set
            {
                this.SetValue(PrintPreferencesWindow.LoadingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value to determine if the TopBottom Section is Visible
        /// </summary>
        public Visibility TopBottomSectionVisibility
        {
            get
            {
                return (Visibility)this.GetValue(PrintPreferencesWindow.TopBottomSectionVisibilityProperty);
            }

            set
            {
                this.SetValue(PrintPreferencesWindow.TopBottomSectionVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value to determine if the Loading Section is Visible
        /// </summary>
        public Visibility LoadingSectionVisibility
        {
            get
            {
                return (Visibility)this.GetValue(PrintPreferencesWindow.LoadingSectionVisibilityProperty);
            }

            set
            {
                this.SetValue(PrintPreferencesWindow.LoadingSectionVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the set of Feature UIElements.
        /// </summary>
        public ObservableCollection<FeatureCollection> Collections
        {
            get
            {
                return (ObservableCollection<FeatureCollection>)this.GetValue(PrintPreferencesWindow.CollectionsProperty);
            }

            set
            {
                this.SetValue(PrintPreferencesWindow.CollectionsProperty, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether tonerbutton is visible or not.
        /// If fax driver is selected then toner button should be invisible
        /// </summary>
        public bool IsTonerButtonVisible
        {
            get
            {
                if (PrintSchemaCore.IsFaxDriver)
                {
                    return false;
                }

                return true;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Checks if user have admin writes for the print queue
        /// </summary>
        /// <param name="printQueue">print queue name</param>
        /// <returns>Admin/Not</returns>
        public bool IsAdmin(string printQueue)
        {
            int iRet = 0;
            IntPtr printerHandle = IntPtr.Zero;

            NativeMethods.PRINTER_DEFAULTS pd = new NativeMethods.PRINTER_DEFAULTS();
            pd.DesiredAccess = 0x4;  //Permission Administrative

            iRet = NativeMethods.OpenPrinter(printQueue, out printerHandle, ref pd);
            if (printerHandle != IntPtr.Zero)
            {
                NativeMethods.ClosePrinter(printerHandle);
            }
            if (printerHandle == IntPtr.Zero || iRet == 0)
            {
                return false;
            }

            return true;
        }
        #endregion
        
        #region Private Functions
        /// <summary>
        /// This function removes the manufacturer logo if its empty else will construct the accesssable name
        /// </summary>
        private void CheckForGenericLogo()
        {
            Log.Enter();
            string ManufacturerName = PropertyBag.GetManufacturer();
            if (ManufacturerName == "Generic" || string.IsNullOrEmpty(ManufacturerName) || (manufacturerLogo.Source == null) || (int)manufacturerLogo.Source.Width == 1)
            {
                RemoveLogoAndBar();
            }
            else
            {
                string accessableNameString = string.Format(ResourceSystem.GetString("ManufacturerLogoTextWithName"), PropertyBag.GetManufacturer());
                AutomationProperties.SetName(manufacturerLogo, accessableNameString);
            }

            Log.Exit();
        }

        /// <summary>
        /// Remove logo and Verticle bar this called if manufacturer doesnt contain any logo
        /// </summary>
        private void RemoveLogoAndBar()
        {
            printingPreferencesText.Margin = new Thickness(manufacturerLogo.Margin.Left, printingPreferencesText.Margin.Top, printingPreferencesText.Margin.Right, printingPreferencesText.Margin.Bottom);
            titleBar.Children.Remove(manufacturerLogo);
            titleBar.Children.Remove(verticalBar);
        }

        /// <summary>
        /// PreviewMouseWheel handler - Dynamic scroll bar
        /// </summary>
        /// <param name="sender">sender value</param>
        /// <param name="e">event object</param>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer sv = sender as ScrollViewer;

            if (IsMainWindowScrollingEnabled && sv.ComputedVerticalScrollBarVisibility.ToString() == "Collapsed")
            {
                double adjustedOffset = sv.ScrollableWidth / PrintPreferencesWindow.ScrollStepCount;

                if (e.Delta > 0)
                {
                    adjustedOffset = -adjustedOffset;
                }

                adjustedOffset = sv.HorizontalOffset + adjustedOffset;

                if (adjustedOffset < 0)
                {
                    adjustedOffset = 0;
                }
                else if (adjustedOffset > sv.ScrollableWidth)
                {
                    adjustedOffset = sv.ScrollableWidth;
                }

                sv.ScrollToHorizontalOffset(adjustedOffset);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Hotkey registration Event Handler
        /// </summary>
        /// <param name="sender">sender value</param>
        /// <param name="args">event object</param>
        private void CollectionLoaded(object sender, EventArgs args)
        {
            FrameworkElement frameWkElement = sender as FrameworkElement;
            if (frameWkElement != null)
            {
                FrameworkElement headingElt = frameWkElement.FindName("collectionHeading") as FrameworkElement;
                FrameworkElement headerElement = frameWkElement.FindName("Header") as FrameworkElement;
                FrameworkElement targetElt = headerElement;
                frameWkElement.Loaded -= CollectionLoaded;
                IHotkeyTarget hkGenericTarget = HotkeyManager.CreateHotKeyTarget(headerElement, headingElt, targetElt, null, null);
                HotkeyManager.RegisterGroup(hkGenericTarget, this, false);
            }
        }

        /// <summary>
        /// Hotkey registration Event Handler for toolbar buttons.
        /// </summary>
        /// <param name="sender">sender value</param>
        /// <param name="e">event object</param>
        private void ToolbarCollectionLoaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement fw = sender as FrameworkElement;
            if (fw != null)
            {
                FrameworkElement targetElt = toolbarCollectionAnchor;
                FrameworkElement parent = iconGrid;
                FrameworkElement containerElt = iconGrid;
                DataTemplate template =
                    Application.Current.Resources["toolBarCollectionHotkeyTemplate"] as DataTemplate;

                IHotkeyTarget hkGenericTarget =
                    HotkeyManager.CreateHotKeyTarget(containerElt, targetElt, parent, null, template);
                HotkeyManager.RegisterGroup(hkGenericTarget, this, true);
            }
        }

        /// <summary>
        /// Syncrhonously wirtes all deleayed writables
        /// </summary>
        /// <param name="sender">sender it</param>
        /// <param name="e">event object</param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            SyncDelayedWritables();
            StoreHistory();

            if (ValidateFeatures())
            {
                Canceled = false;
                Close();
            }
        }

        /// <summary>
        /// Validate the selections
        /// </summary>
        /// <returns>Status Indicator</returns>
        private bool ValidateFeatures()
        {
            IEnumerable<IValidatable> validatableFeatures = FeatureStackFactory.GetValidatables();
            bool fRet = true;

            foreach (IValidatable validatableFeature in validatableFeatures)
            {
                if (!validatableFeature.Validate())
                {
                    fRet = false;
                }
            }

            return fRet;
        }

        /// <summary>
        /// Syncrhonously wirtes all deleayed writables
        /// </summary>
        private void SyncDelayedWritables()
        {
            IEnumerable<IDelayedWritable> writables = FeatureStackFactory.GetDelayedWritables();

            foreach (IDelayedWritable writable in writables)
            {
                writable.Write();
            }
        }

        /// <summary>
        /// Store all combo boxess history at the time of OK button click
        /// </summary>
        private void StoreHistory()
        {
            IEnumerable<ISerializable> historyStorables = FeatureStackFactory.GetHistoryStorable();
            foreach (ISerializable hStorable in historyStorables)
            {
                if (!hStorable.UpdateJobAccountingUserPropertyBag())
                {
                    Log.Msg(LogLevel.Warning, " {0} Combobox history store fails", hStorable.ToString());
                }
            }
        }
        /// <summary>
        /// Cancel Button click Event Handler
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event object</param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Window.KeyDown Event Handler
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event object</param>
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                e.Handled = true;
                this.ShowHelp(null);
            }
        }

        /// <summary>
        /// Collection.KeyDown Event Handler (forwards an F1 keystroke to ShowHelp)
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event object</param>
        private void Collection_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                e.Handled = true;
                this.ShowHelp(sender as FrameworkElement);
            }
        }

        /// <summary>
        /// Help Button Click Event Handler (forwards event to ShowHelp)
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event object</param>
        private void CollectionHelpButton_Click(object sender, RoutedEventArgs e)
        {
            this.ShowHelp(sender as FrameworkElement);
        }

        /// <summary>
        /// Handler method for Help
        /// </summary>
        /// <param name="sourceElement">framework element</param>
        private void ShowHelp(FrameworkElement sourceElement)
        {
            const int kDefaultHelpId = 7500;
            long helpId = kDefaultHelpId;

            if (sourceElement != null)
            {
                FeatureCollection featureCollection = sourceElement.DataContext as FeatureCollection;
                if (featureCollection != null)
                {
                    helpId = (int)featureCollection.HelpId;
                }
            }

            bool result = HelpSystem.LaunchHelpTopic(helpId);

            Log.Msg(LogLevel.DevVerbose, "HelpSystem launch success = {0}.", result ? Boolean.TrueString : Boolean.FalseString);
        }

        /// <summary>
        /// To ignore bounce when mouse wheel scrolling
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event object</param>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // This prevents bounce back animation from happening on mouse wheel scrolling /
            // if the boundaries are already hit.
            e.Handled = true;
        }

        /// <summary>
        /// Loads the style
        /// </summary>
        private void LoadStyle()
        {
            Log.Enter();
            if (SystemParameters.HighContrast == false)
            {
                LoadCustomStyle();
            }
            else
            {
                LoadHighContrastStyle();
            }

            Log.Exit();
        }

        /// <summary>
        /// Load custom style
        /// </summary>
        private void LoadCustomStyle()
        {
            Log.Enter();
            ResourceDictionary resourceDictionary = this.FindResourceDict("branding");
            if (resourceDictionary == null)
            {
                resourceDictionary = this.FindResourceDict("highcontrast");
                if (resourceDictionary != null)
                {
                    Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                }

                try
                {
                    string filePath = ResourceSystem.GetFilePath("Styles\\branding.xaml", UriKind.Absolute);

                    using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        resourceDictionary = (ResourceDictionary)XamlReader.Load(fileStream);

                        resourceDictionary.Source = new Uri(filePath, UriKind.Absolute);
                    }

                    Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
                }
                catch (Exception e)
                {
                    Log.Exception(LogLevel.DevVerbose, e, "Problem loading Custom style");
                }
            }

            Log.Exit();
        }

        /// <summary>
        /// Load high contrast style
        /// </summary>
        private void LoadHighContrastStyle()
        {
            Log.Enter();
            try
            {
                List<string> filesToRemove = new List<string>() { "branding", "highcontrast" };
                ResourceDictionary resourceDictionary = null;

                foreach (var file in filesToRemove)
                {
                    resourceDictionary = this.FindResourceDict(file);
                    if (resourceDictionary != null)
                    {
                        Log.Msg(LogLevel.DevVerbose, "Removing {0} dictionary", file);
                        Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                        break;
                    }
                }

                Uri fileHighContrastResource = new Uri("Styles/highcontrast.xaml", UriKind.Relative);

                resourceDictionary = new ResourceDictionary() { Source = fileHighContrastResource };

                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.DevVerbose, e, "Problem loading Highcontrast style");
            }

            Log.Exit();
        }

        /// <summary>
        /// Event when display setting are changed.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event object</param>
        private void OnDisplaySettingsChanged(object sender, EventArgs e)
        {
            Log.Enter();
            WindowPlacementHelper.ReloadWindowPlacement(this);
            Log.Exit();
        }

        /// <summary>
        /// Window.Closing Event Handler
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event object</param>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SystemEvents.DisplaySettingsChanged -= this.OnDisplaySettingsChanged;
            SystemParameters.StaticPropertyChanged -= this.OnStaticPropertyChanged;
            WindowPlacementHelper.SaveWindowPlacement(this);
        }
        #endregion
        
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            WindowPlacementHelper.LoadWindowPlacement(this);
        }

        /// <summary>
        /// Instantiates feature collections and their child-elements.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event object</param>
         private async void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            Log.Enter();

            this.Collections.CollectionChanged += this.CollectionAdded;

            await CollectionDefinitions.AddCollections(this.Collections);

            Tortadex.PrinterExtension.Presets.Presets presetControl = this.PresetsToolbarButton;
            presetControl.InitializePreset();
            //Set Initialising WatermarksInitialized property to notify Event handler that feature initialisation has done
            this.WatermarksToolbarButton.WatermarksInitialized = true;
            Log.Exit();
        }

        /// <summary>
        /// NotifyCollectionChangedEvent
        /// </summary>
        /// <param name="sender">sender value</param>
        /// <param name="e">event object</param>
        private void CollectionAdded(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Log.Enter();

            this.Collections.CollectionChanged -= this.CollectionAdded;

            this.TopBottomSectionVisibility = Visibility.Visible;
            this.LoadingSectionVisibility = Visibility.Collapsed;

            //To Bring Foreground to screen when capabilities has loaded. This is for Outlook case.
            IntPtr handle = new WindowInteropHelper(this).Handle;
            WindowInterop.FlashWindow(handle);

            Log.Exit();
        }

        /// <summary>
        /// Reaval is the function that performs
        /// a reload of AskPrinter(BiDi) data on
        /// Features and UI
        /// </summary>
        public async void Refresh()
        {
            FeatureStackFactory.Clear();
            ConstraintFactory.Clear();
            PrintSchemaCore.SavePrintTicket();
            PrintSchemaCore.LoadCapabilities();
            this.Collections.CollectionChanged += this.CollectionAdded;

            FeatureCollection helpCollection = null;
            foreach (FeatureCollection eachCollection in Collections)
            {
                if(eachCollection.HelpId == HelpTopicId.PrintHold && !BidiInterface.m_bPrinterAndHold)
                {
                    helpCollection = eachCollection;
                    break;
                }
            }
            if (helpCollection != null)
            {
                Collections.Remove(helpCollection);
            }
            await CollectionDefinitions.AddCollections(this.Collections);

            this.DisplayMessage(true, ResourceSystem.GetString("AskPrinterUpdateSuccessMessage"));
        }

        /// <summary>
        /// Used to display success or failure of refresh operation
        /// </summary>
        /// <param name="success">True for success, False for failure</param>
        /// <param name="message">success or failure message to display</param>
        private void DisplayMessage(bool success, string message)
        {
            if (success)
            {
                MessagingSystem.SetMessage(message, MessagingSystem.IconType.OK);
            }
            else
            {
                MessagingSystem.SetMessage(message, MessagingSystem.IconType.Error);
            }
        }

        /// <summary>
        /// FindResourceDict
        /// </summary>
        /// <param name="name">resource name</param>
        /// <returns>resource</returns>
        private ResourceDictionary FindResourceDict(string name)
        {
            ResourceDictionary resourceDictionary = null;
            foreach (ResourceDictionary rd in Application.Current.Resources.MergedDictionaries)
            {
                resourceDictionary = rd;
                if ((rd.Source != null) && rd.Source.OriginalString.Contains(name))
                {
                    break;
                }

                resourceDictionary = null;
            }

            return resourceDictionary;
        }
    }
}
