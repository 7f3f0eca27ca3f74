/*
 * Asked for each imported preset whose name a preset of the same kind already has: replace the
 * existing preset, keep both (the imported one under a new, unique name), or skip it. Closing the
 * dialog any other way skips the preset.
 */
using System;
using System.Windows;
using System.Windows.Automation;

using Tortadex.Common.Presets;
using Tortadex.Common.Resources;

namespace Tortadex.PrinterExtension.Presets
{
    public partial class ImportPresetNameCollisionDialog : Window
    {
        public ImportPresetNameCollisionDialog(string existingName, string importedName)
        {
            InitializeComponent();

            NameCollisionAction = ImportAction.DoNotImport;

            Title = ResourceSystem.GetString("PresetImportDialogTitle");
            DuplicateNameBlk.Text = string.Format(ResourceSystem.GetString("PresetImportDialogDuplicateNameLabel"), existingName);
            ReplaceTitleBlk.Text = ResourceSystem.GetString("PresetImportDialogReplaceTitleLabel");
            ReplaceSubTitleBlk.Text = string.Format(ResourceSystem.GetString("PresetImportDialogReplaceSubTitleLabel"), existingName);
            KeepBothTitleBlk.Text = ResourceSystem.GetString("PresetImportDialogKeepBothTitleLabel");
            KeepBothSubTitleBlk.Text = string.Format(ResourceSystem.GetString("PresetImportDialogKeepBothSubTitleLabel"), importedName);
            DoNotImportTitleBlk.Text = ResourceSystem.GetString("PresetImportDialogDoNotImportTitleLabel");

            ReplaceButton.SetValue(AutomationProperties.NameProperty, ReplaceTitleBlk.Text + " " + ReplaceSubTitleBlk.Text);
            KeepBothButton.SetValue(AutomationProperties.NameProperty, KeepBothTitleBlk.Text + " " + KeepBothSubTitleBlk.Text);
            DoNotImportButton.SetValue(AutomationProperties.NameProperty, DoNotImportTitleBlk.Text);

            Loaded += (sender, e) => KeepBothButton.Focus();
        }

        /// <summary>
        /// The user's choice; DoNotImport until a choice is made.
        /// </summary>
        public ImportAction NameCollisionAction { get; private set; }

        private void OnReplace(object sender, RoutedEventArgs e)
        {
            Choose(ImportAction.Replace);
        }

        private void OnKeepBoth(object sender, RoutedEventArgs e)
        {
            Choose(ImportAction.KeepBoth);
        }

        private void OnDoNotImport(object sender, RoutedEventArgs e)
        {
            Choose(ImportAction.DoNotImport);
        }

        private void Choose(ImportAction action)
        {
            NameCollisionAction = action;
            DialogResult = true;
            Close();
        }
    }
}
