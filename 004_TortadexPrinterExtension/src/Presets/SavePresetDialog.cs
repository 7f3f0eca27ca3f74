/*
 * Shows a modal dialog for naming a preset to save, listing the existing presets from the view
 * model. It prefills the name when the active preset is a user preset. On OK it compares the typed
 * name case-insensitively with the listed presets and asks for overwrite confirmation on a match.
 * The dialog closes with a true result unless the user declines. The caller reads SavePresetName
 * afterwards.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using Tortadex.Common.Diagnostics;
using Tortadex.Common.Presets;
using Tortadex.Common.Resources;

namespace Tortadex.PrinterExtension.Presets
{
    public partial class SavePresetDialog : Window
    {
        // Provide a dependency property to host the indecator for which was selected when the dialog appear
        public static readonly DependencyProperty SavePresetNameProperty =
            DependencyProperty.Register("SavePresetName", typeof(string), typeof(SavePresetDialog),
                                        new PropertyMetadata(""));

        public SavePresetDialog(PresetsVM presetsVM, PresetData activePreset)
        {
            this.InitializeComponent();

            // Only a user preset prefills the name; a null preset or one from another source
            // leaves the default empty name.
            if ( (activePreset != null) && (activePreset.Source == PresetType.PRESET_USER) )
            {
                SavePresetName = activePreset.Name;
            }

            // The list binds to the view model's presets, while the rest of the dialog binds to
            // the dialog's own properties.
            presetList.DataContext = presetsVM;
            this.DataContext = this;

            presetList.MaxLength = PresetManager.GetMaxPresetNameLength();
        }

        private void OnOkay(object sender, RoutedEventArgs e)
        {
            MessageBoxResult yesno = MessageBoxResult.Yes;

            // Entries that are not PresetData, such as null separator rows, are skipped. Typing
            // "draft" when "Draft" is listed triggers the prompt, and only the first match is
            // asked about.
            foreach (object item in presetList.Items)
            {
                PresetData res = item as PresetData;
                if ( (res != null) && (res.Name.Equals(presetList.Text, StringComparison.CurrentCultureIgnoreCase)) )
                {
                    string warning = ResourceSystem.GetString("PresetSaveOverwriteText");
                    warning = string.Format(warning, this.presetList.Text);
                    string title = ResourceSystem.GetString("PresetSaveOverwriteWindowTitleText");
                    yesno = MessageBox.Show(warning,
                                            title,
                                            MessageBoxButton.YesNo,
                                            MessageBoxImage.Warning);
                    break;
                }
            }

            // Answering No leaves the dialog open so the user can pick another name.
            if (yesno == MessageBoxResult.Yes)
            {
                DialogResult = true;
                Close();
            }
        }

        public string DialogTitle
        {
            get { return ResourceSystem.GetString("PresetSaveDialogTitleText"); }
        }

        public string OKButtonLabel
        {
            get { return Tortadex.Common.Resources.ResourceSystem.GetString("OKButton"); }
        }

        public string CancelButtonLabel
        {
            get { return Tortadex.Common.Resources.ResourceSystem.GetString("CancelButton"); }
        }

        public string SavePresetDialogLabel
        {
            get { return ResourceSystem.GetString("PresetSaveDialogText"); }
        }

        public string SavePresetName
        {
            get { return (string) GetValue(SavePresetNameProperty); }
            set { SetValue(SavePresetNameProperty, value); }
        }
    }
}
