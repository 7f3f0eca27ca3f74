using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Linq;

using Tortadex.Common;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Presets;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Extensions;
using Tortadex.PrinterExtension.Hotkeys;
using Tortadex.PrinterExtension.Messaging;
using Tortadex.PrinterExtension.Utils;

namespace Tortadex.PrinterExtension.Presets
{
    /// <summary>
    /// Implement load and save presets functionality for ESR.
    /// </summary>
    public partial class Presets : UserControl
    {
        public Presets()
        {
            InitializeComponent();

            _presetsVM = null;
            _activePreset = null;
        }

        // Provide a dependency property to control whether the presets UI is visible or not
        public static readonly DependencyProperty PresetVisibilityProperty =
                    DependencyProperty.Register("PresetVisibility", typeof(Visibility), typeof(Presets), new PropertyMetadata(Visibility.Collapsed));

        public Visibility PresetVisibility
        {
            get { return (Visibility)GetValue(PresetVisibilityProperty); }
            set { this.SetValue(PresetVisibilityProperty, value); }
        }

        public void InitializePreset()
        {
            _presetsVM = new PresetsVM();

            if (_presetsVM.Items.Count  > 0)
            {
                this.PresetVisibility = Visibility.Visible;
            }

            this.DataContext = _presetsVM;
            _activePreset = null;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.PresetsButton.ContextMenu.PlacementTarget = PresetsButton;
            this.PresetsButton.ContextMenu.Placement = PlacementMode.Bottom;
            this.PresetsButton.ContextMenu.IsOpen = true;
        }

        private void MenuItem_Load(object sender, RoutedEventArgs e)
        {
            _activePreset = (e.OriginalSource as MenuItem).Tag as PresetData;
            if (PresetManager.LoadPreset(_activePreset))
            {
                string successMessage = string.Format(
                    Tortadex.Common.Resources.ResourceSystem.GetString("PresetLoadSuccessfulMessageText"),
                    _activePreset.Name);
                DisplayMessage(true, successMessage);
            }
            else
            {
                Tortadex.Common.Diagnostics.Log.Msg(
                    LogLevel.MSG_RELEASE, 
                    string.Format("Failed to load preset {0}", _activePreset.Name));
                string errorMessage = string.Format(
                    Tortadex.Common.Resources.ResourceSystem.GetString("PresetLoadFailedMessageText"),
                    _activePreset.Name);
                DisplayMessage(false, errorMessage);
            }
        }

        private void MenuItem_Save(object sender, RoutedEventArgs e)
        {
            if (_activePreset != null)
            {
                //
                // If preset is selected then user want to save to it. 
                // However, need to save to USER preset. 
                // So, find a record that with same name and do overwrite.
                //
                _activePreset = _presetsVM.Items.SingleOrDefault(x => x != null && x.Name.Equals(_activePreset.Name) && x.Source == PresetType.PRESET_USER);
            }
            var savePresetDialog = new SavePresetDialog(_presetsVM, _activePreset)
            {
                Owner = Application.Current.MainWindow
            };
            var result = savePresetDialog.ShowDialog();
            string presetname = savePresetDialog.SavePresetName;
            if (result.HasValue && result.Value)
            {
                if (PresetManager.SavePreset(presetname))
                {
                    // Pick up correct entry that just got saved so tooltip can display the correct path.
                    _activePreset = _presetsVM.Items.Single(x => x != null && (x.Name.Equals(presetname) && x.Source == PresetType.PRESET_USER));
                    string successMessage = string.Format(
                        Tortadex.Common.Resources.ResourceSystem.GetString("PresetSavedSuccessfulMessageText"),
                        presetname);
                    DisplayMessage(true, successMessage);
                }
                else
                {
                    string errorMessage = string.Format(
                        Tortadex.Common.Resources.ResourceSystem.GetString("PresetSavedFailMessageText"),
                        presetname);
                    this.DisplayMessage(false, errorMessage);
                }
            }
        }
        
        private void MenuItem_Manage(object sender, RoutedEventArgs e)
        {
            var manageDialog = new ManagePresetsDialog(_presetsVM, _activePreset)
            {
                Owner = this.FindNamedVisualParent<Window>("MainWindow")
            };
            manageDialog.ShowDialog();
        }

        private void SetTooltip(string message)
        {
            accessiblePresetMessageTooltip.Content = message;
            if (accessiblePresetMessageTooltip.IsOpen)
            {
                accessiblePresetMessageTooltip.StaysOpen = true;
                accessiblePresetMessageTooltip.IsOpen = false;
            }

            accessiblePresetMessageTooltip.PlacementTarget = PresetsButton;
            accessiblePresetMessageTooltip.Placement = PlacementMode.Bottom;

            accessiblePresetMessageTooltip.IsOpen = true;
        }

        private void DisplayMessage(bool success, string message)
        {
            if (success)
            {
                MessagingSystem.SetMessage(message, MessagingSystem.IconType.OK);
                SetTooltip(MessagingSystem.Text.Value);
            }
            else
            {
                // Notify user that load preset failed
                MessagingSystem.SetMessage(message, MessagingSystem.IconType.Error);
                SetTooltip(MessagingSystem.Text.Value);
            }
        }

        private void PresetsButton_LostFocus(object sender, RoutedEventArgs e)
        {
            // We need to set the StaysOpen flag of the ToolTips to true so they do not hide while they still have 
            // the mouse over them or they have keyboard focus. But when the Launcher itself loses focus, 
            // we need to make sure the ToolTip is hidden.
            accessiblePresetMessageTooltip.StaysOpen = true;
            accessiblePresetMessageTooltip.IsOpen = false;
        }

        private void PresetsButton_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // When use mouse to click on the button, context menu will be open. But when user try to close it by click the button again
            // The context menu will not be closed and after that the button will not respond to the click anymore. This is the issue.

            // The delegate by AccessKey LauncherLibrary handling make a click event to the button. So, this is the root cause of the issue.
            // To fix the issue, we need to handle the contextMenu open event and set it to handled.
            e.Handled = true;
        }

        private void OnPresetsIconTextSizeChanged(object sender, SizeChangedEventArgs e)
        {
            TextBlock textblock = sender as TextBlock;
            textblock.UpdateToolTip();
        }

        private void PresetsButton_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.FindNamedVisualParent<Grid>("iconGrid") != null)
            {
                IHotkeyTarget hotKeyTarget = HotkeyManager.CreateHotKeyTarget(
                    visibilityTarget: PresetsButton as FrameworkElement, 
                    popupTarget: PresetsImage as FrameworkElement,
                    focusTarget: PresetsButton as FrameworkElement);

                HotkeyManager.RegisterControl(hotKeyTarget, HotkeyDefs.Presets, "iconGrid");
            }
        }

        private PresetsVM _presetsVM;
        private PresetData _activePreset;
    }
}
