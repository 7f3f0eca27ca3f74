using Tortadex.Common.WatermarkManagement;
using Tortadex.Common.Resources;
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Tortadex.PrinterExtension.Hotkeys;
using System.Windows.Automation;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    /// <summary>
    /// Interaction logic for WatermarkPreview.xaml
    /// </summary>
    public partial class WatermarkPreview : UserControl
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public WatermarkPreview()
        {
            InitializeComponent();

            PreviewGridRoot.DataContext = _previewVM;

            ViewBox.Loaded += new RoutedEventHandler(ViewBox_Loaded);
            Loaded += new RoutedEventHandler(WatermarkPreview_Loaded);

            SampleTextToggleBtn.ToolTip = ResourceSystem.GetString("ShowSampleTextButtonTooltip");
            AutomationProperties.SetName(SampleTextToggleBtn, ResourceSystem.GetString("ShowSampleTextButtonTooltip"));
            PortraitToggleBtn.ToolTip = ResourceSystem.GetString("TogglePortraitPreivewButtonTooltip");
            AutomationProperties.SetName(PortraitToggleBtn, ResourceSystem.GetString("TogglePortraitPreivewButtonTooltip"));
            LandscapeToggleBtn.ToolTip = ResourceSystem.GetString("ToggleLandscapePreivewButtonTooltip");
            AutomationProperties.SetName(LandscapeToggleBtn, ResourceSystem.GetString("ToggleLandscapePreivewButtonTooltip"));
        }

        #endregion

        #region Private Members

        private WatermarkPreviewVM _previewVM = new WatermarkPreviewVM();

        private WatermarkAdorner _watermarkAdorner;

        #endregion

        #region IReadOnlyWatermark DependencyProperty...

        /// <summary>
        /// The read only watermark dependency property.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(IReadOnlyWatermark), typeof(WatermarkPreview), new PropertyMetadata(WatermarkManager.GetDefaultWatermarkSelection(), new PropertyChangedCallback(WatermarkPropertyChangedCallback)));

        /// <summary>
        /// Read Only Watermark DependencyProperty accessor.
        /// </summary>
        public IReadOnlyWatermark Watermark
        {
            get
            {
                return (IReadOnlyWatermark)GetValue(WatermarkProperty);
            }

            set
            {
                SetValue(WatermarkProperty, value);
            }
        }

        private static void WatermarkPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WatermarkPreview watermarkPreview = d as WatermarkPreview;
            watermarkPreview._previewVM.Watermark = (IReadOnlyWatermark)e.NewValue;
        }

        #endregion

        #region ShowAdorner DependencyProperty...

        /// <summary>
        /// The show adorner dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowAdornerProperty = DependencyProperty.Register("ShowAdorner", typeof(bool), typeof(WatermarkPreview), new PropertyMetadata(false));

        /// <summary>
        /// The show adorner. If true a lock adorner is displayed if the watermark is system locked.
        /// </summary>
        public bool ShowAdorner
        {
            get
            {
                return (bool)GetValue(ShowAdornerProperty);
            }

            set
            {
                SetValue(ShowAdornerProperty, value);
            }
        }   

        #endregion

        #region ShowSampleText DependencyProperty...

        /// <summary>
        /// The show sample text dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowSampleTextProperty = DependencyProperty.Register("ShowSampleText", typeof(bool), typeof(WatermarkPreview), new PropertyMetadata(true));

        /// <summary>
        /// The show sample text if true shows sample text otherwise shows the full preview with its default setting.
        /// </summary>
        public bool ShowSampleText
        {
            get
            {
                return (bool)GetValue(ShowSampleTextProperty);
            }

            set
            {
                SetValue(ShowSampleTextProperty, value);
            }
        }

        #endregion

        #region ShowPreviewControls DependencyProperty...

        /// <summary>
        /// The show preview controls dependency property
        /// </summary>
        public static readonly DependencyProperty ShowPreviewControlsProperty = DependencyProperty.Register("ShowPreviewControls", typeof(bool), typeof(WatermarkPreview), new PropertyMetadata(false));
        
        /// <summary>
        /// The show preview controls if true shows preview controls
        /// </summary>
        public bool ShowPreviewControls
        {
            get
            {
                return (bool)GetValue(ShowPreviewControlsProperty);
            }

            set
            {
                SetValue(ShowPreviewControlsProperty, value);
            }
        }

        #endregion

        #region HotKeyGroupElementName...

        /// <summary>
        /// HotKey Group Element name
        /// </summary>
        public static readonly DependencyProperty HotKeyGroupElementNameProperty = DependencyProperty.Register("HotKeyGroupElementName", typeof(String), typeof(WatermarkPreview), new PropertyMetadata(""));
        
        /// <summary>
        /// HotKeyGroupElementName
        /// </summary>
        public String HotKeyGroupElementName
        {
            get
            {
                return (String)GetValue(HotKeyGroupElementNameProperty);
            }

            set
            {
                SetValue(HotKeyGroupElementNameProperty, value);
            }
        }

        #endregion

        #region Event Handlers...

        /// <summary>
        /// Viewbox loaded control and if we are showing the adorner then add it.
        /// </summary>
        /// <param name="sender">view box sender</param>
        /// <param name="e">event args</param>
        private void ViewBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (_watermarkAdorner != null)
            {
                AdornerLayer previousLayer = AdornerLayer.GetAdornerLayer(this);
                if (previousLayer != null)
                {
                    previousLayer.Remove(_watermarkAdorner);
                }
                _watermarkAdorner = null;
            }

            if (ShowAdorner)
            {
                AddAdorner(ViewBox);
            }
        }

        #endregion

        #region Helpers...

        /// <summary>
        /// Add the adorner to the specified target framework element
        /// </summary>
        /// <param name="target">target element</param>
        private void AddAdorner(FrameworkElement target)
        {
            if (Watermark != null)
            {
                if (Watermark.Source == WatermarkType.System || Watermark.IsUnknown == true)
                {
                    WatermarkAdorner watermarkAdorner = new WatermarkAdorner(target, true);
                    if (Watermark.Source == WatermarkType.System)
                    {
                        watermarkAdorner.ContentTemplate = (DataTemplate)Application.Current.Resources["watermarkPreviewLockAdornerTemplate"];
                    }
                    else if (Watermark.IsUnknown == true)
                    {
                        watermarkAdorner.ContentTemplate = (DataTemplate)Application.Current.Resources["watermarkPreviewWarningAdornerTemplate"];
                    }

                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                    adornerLayer.Add(watermarkAdorner);
                    _watermarkAdorner = watermarkAdorner;
                }
            }
        }
                        
        /// <summary>
        /// Handler for watermark preview loaded.
        /// </summary>
        /// <param name="sender"> sender</param>
        /// <param name="e"> cmd args</param>
        private void WatermarkPreview_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            RegisterHotkeys();
        }

        /// <summary>
        /// Register Hotkeys from within the Watermark Preview.
        /// </summary>
        private void RegisterHotkeys()
        {
            // Register only if a hotkey group element name is set.
            if (!string.IsNullOrWhiteSpace(HotKeyGroupElementName))
            {
                //
                // Watermarks Toggle For Sample Text
                //
                IHotkeyTarget wmkPreviewtoggleForSampleText = HotkeyManager.CreateHotKeyTarget(SampleTextToggleBtn, SampleTextToggleBtn, SampleTextToggleBtn);
                HotkeyManager.RegisterControl(wmkPreviewtoggleForSampleText, HotkeyDefs.WmkPreviewSampleText, HotKeyGroupElementName, true);

                //
                // Watermarks toggle orientation
                //
                IHotkeyTarget wmkPreviewToggleOrientation = HotkeyManager.CreateHotKeyTarget(PortraitToggleBtn, PortraitToggleBtn, PortraitToggleBtn);
                HotkeyManager.RegisterControl(wmkPreviewToggleOrientation, HotkeyDefs.WmkPreviewOrientation, HotKeyGroupElementName, true);
            }
        }

        /// <summary>
        /// Set focus to the preview control.
        /// </summary>
        /// <returns>True if focus set successfully otherwise False.</returns>
        public bool SetFocus()
        {
            if (ShowPreviewControls && ShowSampleText)
            {
                return SampleTextToggleBtn.Focus();
            }
            else if (!ShowSampleText)
            {
                return PortraitToggleBtn.Focus();
            }

            return false;
        }

        #endregion
    }
}
