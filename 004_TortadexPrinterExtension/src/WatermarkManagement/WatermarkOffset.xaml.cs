namespace Tortadex.PrinterExtension.WatermarkManagement
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Tortadex.Common.Resources;
    using Tortadex.Common.WatermarkManagement;
    using Tortadex.Common.WatermarkManagement.Properties;
    using Tortadex.PrinterExtension.Extensions;
    using Tortadex.PrinterExtension.Hotkeys;

    /// <summary>
    /// Class that implements a user control for Watermark offsets
    /// </summary>
    public partial class WatermarkOffset
    {
        /// <summary>
        /// Watermark Offset View Model instance
        /// </summary>
        private WatermarkOffsetVM _OffsetVM = new WatermarkOffsetVM();

        /// <summary>
        /// Watermark Horizontal Offset dependency property
        /// </summary>
        public static readonly DependencyProperty WmkHorizontalOffsetProperty = DependencyProperty.Register(
                            "WmkHorizontalOffset",
                            typeof(int),
                            typeof(WatermarkOffset),
                            new PropertyMetadata(0, WmkHorizontalOffsetPropertyChangedCallback),
                            WatermarkHorizontalOffset.IsValidObject);

        /// <summary>
        /// Watermark Vertical Offset dependency property
        /// </summary>
        public static readonly DependencyProperty WmkVerticalOffsetProperty = DependencyProperty.Register(
                            "WmkVerticalOffset",
                            typeof(int),
                            typeof(WatermarkOffset),
                            new PropertyMetadata(0, WmkVerticalOffsetPropertyChangedCallback),
                            WatermarkVerticalOffset.IsValidObject);

        /// <summary>
        /// Hot key group element name
        /// </summary>
        public static readonly DependencyProperty HotKeyGroupElementNameProperty = DependencyProperty.Register("HotKeyGroupElementName", typeof(string), typeof(WatermarkOffset), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Initializes a new instance of the <see cref="WatermarkOffset"/> class
        /// </summary>
        public WatermarkOffset()
        {
            this.InitializeComponent();

            // Lets attach PropertyChanged handler
            this._OffsetVM.PropertyChanged += this.VM_PropertyChanged;

            this.MainGrid.DataContext = this._OffsetVM;

            // Set the automation properties
            this.OffsetInchesBtn.SetValue(AutomationProperties.NameProperty, ResourceSystem.GetString("WatermarkEditorOffsetUnitsInchesText"));

            this.OffsetMillimetersBtn.SetValue(AutomationProperties.NameProperty, ResourceSystem.GetString("WatermarkEditorOffsetUnitsMillimetersText"));

            // Set the content labels.
            this.OffsetRegionLabel.Text = ResourceSystem.GetString("WatermarkEditorOffsetRegionLabel");
            this.OffsetInchesBtn.Content = ResourceSystem.GetString("WatermarkEditorOffsetInchesLabel");
            this.OffsetMillimetersBtn.Content = ResourceSystem.GetString("WatermarkEditorOffsetMillimetersLabel");
            this.OffsetHorizontalLabel.Text = ResourceSystem.GetString("WatermarkEditorOffsetHorizontalLabel");
            this.OffsetVerticalLabel.Text = ResourceSystem.GetString("WatermarkEditorOffsetVerticalLabel");

            this.Loaded += this.WatermarkOffset_Loaded;
        }

        /// <summary>
        /// Gets or sets the horizontal offset of the watermark
        /// </summary>
        public int WmkHorizontalOffset
        {
            get { return (int)this.GetValue(WmkHorizontalOffsetProperty); }

            set { this.SetValue(WmkHorizontalOffsetProperty, value); }
        }

        /// <summary>
        /// Gets or sets the vertical offset of the watermark
        /// </summary>
        public int WmkVerticalOffset
        {
            get { return (int)this.GetValue(WmkVerticalOffsetProperty); }

            set { this.SetValue(WmkVerticalOffsetProperty, value); }
        }

        /// <summary>
        /// Gets or sets the name of the hot key group element.
        /// </summary>
        /// <value>
        /// The name of the hot key group element.
        /// </value>
        public string HotKeyGroupElementName
        {
            get { return (string)this.GetValue(HotKeyGroupElementNameProperty); }

            set { this.SetValue(HotKeyGroupElementNameProperty, value); }
        }

        /// <summary>
        /// Property changed callback for WmkHorizontalOffsetProperty
        /// </summary>
        /// <param name="d">Dependency object reference</param>
        /// <param name="e">Event args containing changed value</param>
        private static void WmkHorizontalOffsetPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WatermarkOffset watermarkOffsetInstance = d as WatermarkOffset;
            watermarkOffsetInstance._OffsetVM.HorizontalOffset = (int)e.NewValue;
        }

        /// <summary>
        /// Property changed callback for WmkVerticalOffsetProperty
        /// </summary>
        /// <param name="d">Dependency object reference</param>
        /// <param name="e">Event args containing changed value</param>
        private static void WmkVerticalOffsetPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WatermarkOffset watermarkOffsetInstance = d as WatermarkOffset;
            watermarkOffsetInstance._OffsetVM.VerticalOffset = (int)e.NewValue;
        }

        /// <summary>
        /// View model Property Changed
        /// </summary>
        /// <param name="sender">Reference to the sender object</param>
        /// <param name="e">Event arguments containing the particular property name that just changed</param>
        private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "VerticalOffset":
                    {
                        int offset = this.WmkVerticalOffset;
                        if (!offset.Equals(this._OffsetVM.VerticalOffset))
                        {
                            this.WmkVerticalOffset = this._OffsetVM.VerticalOffset;
                        }

                        break;
                    }

                case "HorizontalOffset":
                    {
                        if (!this.WmkHorizontalOffset.Equals(this._OffsetVM.HorizontalOffset))
                        {
                            this.WmkHorizontalOffset = this._OffsetVM.HorizontalOffset;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Handles the PreviewKeyDown event of the HorizontalOffsetUpDown control.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The arguments for the event</param>
        private void HorizontalOffsetUpDown_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.HorizontalOffsetUpDown.NumericUpDown_PreviewKeyDown(sender, e, true);
        }

        /// <summary>
        /// Handles the PreviewKeyDown event of the VerticalOffsetUpDown control.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The arguments for the event</param>
        private void VerticalOffsetUpDown_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.VerticalOffsetUpDown.NumericUpDown_PreviewKeyDown(sender, e, false);
        }

        /// <summary>
        /// Handles the Loaded event of the WatermarkOffset control.
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The arguments for the event</param>
        private void WatermarkOffset_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.HotKeyGroupElementName))
            {
                const bool isPrinterEditor = true;
                IHotkeyTarget target = HotkeyManager.CreateHotKeyTarget(this.OffsetRegionLabel, this.OffsetRegionLabel, this.OffsetInchesBtn);
                HotkeyManager.RegisterControl(target, HotkeyDefs.WmkEditorOffset, this.HotKeyGroupElementName, !isPrinterEditor);

                this.HorizontalOffsetUpDown.PopupTarget = this.OffsetHorizontalLabel;
                HotkeyManager.RegisterControl(this.HorizontalOffsetUpDown, HotkeyDefs.WmkEditorHorizontalOffset, this.HotKeyGroupElementName, !isPrinterEditor);

                this.VerticalOffsetUpDown.PopupTarget = this.OffsetVerticalLabel;
                HotkeyManager.RegisterControl(this.VerticalOffsetUpDown, HotkeyDefs.WmkEditorVerticalOffset, this.HotKeyGroupElementName, !isPrinterEditor);
            }
        }
    }
}
