/*
 * Lets the user pick watermark alignment and position mode, and keeps the alignment in step
 * between the control's public dependency properties and a private positioning VM. An outside
 * change flows through the property-changed callbacks into the VM. A change made in the grid
 * returns through the VM's PropertyChanged event and is written back only when it differs. Hotkeys
 * are registered after loading, once a group name is known.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement.Properties;
using Tortadex.PrinterExtension.Hotkeys;
using System.ComponentModel;
using System.Windows.Automation;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    /// <summary>
    /// Interaction logic for WatermarkPositioning.xaml
    /// </summary>
    public partial class WatermarkPositioning : UserControl
    {
        /// <summary>
        /// One VM per control, created before the constructor runs so it can be wired up right
        /// after InitializeComponent.
        /// </summary>
        private WatermarkPositioningVM _positioningVM = new WatermarkPositioningVM();

        public WatermarkPositioning()
        {
            InitializeComponent();

            // The change callbacks do not run for the defaults, so the VM is given them here.
            _positioningVM.HorizontalAlignment = WmkHorizontalAlignment;
            _positioningVM.VerticalAlignment = WmkVerticalAlignment;
            _positioningVM.PropertyChanged += VM_PropertyChanged;
            // Sets the context on the inner grid rather than on the control, so bindings a parent
            // places on this control's own properties still resolve against the parent's context.
            MainGrid.DataContext = _positioningVM;

            PositionRegionLabel.Text = ResourceSystem.GetString("WatermarkEditorPositionRegionLabel");
            PositionAbsoluteBtn.Content = ResourceSystem.GetString("WatermarkEditorPositionAbsoluteLabel");
            // The automation name uses the separate Text string, while the button shows the Label
            // string.
            PositionAbsoluteBtn.SetValue(AutomationProperties.NameProperty, ResourceSystem.GetString("WatermarkEditorPositionAbsoluteText"));
            PositionRelativeBtn.Content = ResourceSystem.GetString("WatermarkEditorPositionRelativeLabel");
            PositionRelativeBtn.SetValue(AutomationProperties.NameProperty, ResourceSystem.GetString("WatermarkEditorPositionRelativeText"));

            // add hotkeys
            Loaded += WatermarkPositioning_Loaded;
        }

        /// <summary>
        /// Runs on Loaded rather than in the constructor because values set in markup, such as
        /// HotKeyGroupElementName, are applied after construction. At constructor time that
        /// property still holds its empty default. A blank name registers no hotkeys.
        /// </summary>
        private void WatermarkPositioning_Loaded(object sender, RoutedEventArgs e)
        {
            // add hotkeys
            if (!string.IsNullOrWhiteSpace(HotKeyGroupElementName))
            {
                // create hotkey for radio button to activate grid
                IHotkeyTarget target = HotkeyManager.CreateHotKeyTarget(PositionRegionLabel, PositionRegionLabel, PositionAbsoluteBtn);
                HotkeyManager.RegisterControl(target, HotkeyDefs.WmkEditorPosition, HotKeyGroupElementName);

                // use hotkey template instead of color/border for active element
                DataTemplate template = (DataTemplate)FindResource("positionGridHotkeyTemplate");
                // create hotkey for grid
                target = HotkeyManager.CreateHotKeyTarget(PositioningGrid, TopLeft, TopLeft, null, template);
                HotkeyManager.RegisterControl(target, HotkeyDefs.WmkEditorPositionGrid, HotKeyGroupElementName);
            }
        }

        /// <summary>
        /// Copies a VM alignment change to the matching dependency property. The Equals check keeps
        /// a value that came from the property itself from being set on it a second time.
        /// </summary>
        private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "VerticalAlignment")
            {
                if (!WmkVerticalAlignment.Equals(_positioningVM.VerticalAlignment))
                {
                    this.WmkVerticalAlignment = _positioningVM.VerticalAlignment;
                }
                return;
            }

            if (e.PropertyName == "HorizontalAlignment")
            {
                if (!WmkHorizontalAlignment.Equals(_positioningVM.HorizontalAlignment))
                {
                    this.WmkHorizontalAlignment = _positioningVM.HorizontalAlignment;
                }
            }
        }

        public BaseData WmkHorizontalAlignment
        {
            get => (BaseData)GetValue(WmkHorizontalAlignmentProperty);
            set => SetValue(WmkHorizontalAlignmentProperty, value);
        }

        /// <summary>
        /// Starts at WatermarkHorizontalAlignment.Default, and WPF rejects any value that fails
        /// IsValidObject by throwing ArgumentException from SetValue. The change callback does not
        /// run for the default, so the constructor hands the default to the VM.
        /// </summary>
        public static readonly DependencyProperty WmkHorizontalAlignmentProperty =
            DependencyProperty.Register("WmkHorizontalAlignment",
            typeof(BaseData), typeof(WatermarkPositioning),
            new PropertyMetadata(WatermarkHorizontalAlignment.Default, WmkHorizontalAlignmentPropertyChangedCallback),
            WatermarkHorizontalAlignment.IsValidObject);

        private static void WmkHorizontalAlignmentPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is WatermarkPositioning ctrl)
            {
                ctrl._positioningVM.HorizontalAlignment = (BaseData)e.NewValue;
            }
        }

        public BaseData WmkVerticalAlignment
        {
            get => (BaseData)GetValue(WmkVerticalAlignmentProperty);
            set => SetValue(WmkVerticalAlignmentProperty, value);
        }

        public static readonly DependencyProperty WmkVerticalAlignmentProperty =
            DependencyProperty.Register("WmkVerticalAlignment",
            typeof(BaseData), typeof(WatermarkPositioning),
            new PropertyMetadata(WatermarkVerticalAlignment.Default, WmkVerticalAlignmentPropertyChangedCallback),
            WatermarkVerticalAlignment.IsValidObject);

        private static void WmkVerticalAlignmentPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is WatermarkPositioning ctrl)
            {
                ctrl._positioningVM.VerticalAlignment = (BaseData)e.NewValue;
            }
        }

        /// <summary>
        /// Names the hotkey group used at load time; the empty default turns hotkey registration
        /// off.
        /// </summary>
        public static readonly DependencyProperty HotKeyGroupElementNameProperty =
            DependencyProperty.Register("HotKeyGroupElementName",
            typeof(string), typeof(WatermarkPositioning), new PropertyMetadata(""));

        public string HotKeyGroupElementName
        {
            get => (string)GetValue(HotKeyGroupElementNameProperty);
            set => SetValue(HotKeyGroupElementNameProperty, value);
        }
    }
}
