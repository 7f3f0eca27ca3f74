using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Controls;
using System.ComponentModel;

namespace Tortadex.PrinterExtension.Presets
{
    using Tortadex.Common.Help;
    using Tortadex.PrinterExtension.Common;
    using Tortadex.PrinterExtension.Hotkeys;
    using Microsoft.Win32;
    using Tortadex.Common.Resources;
    using Tortadex.Common.Presets;
   
    /// <summary>
    /// Interaction logic for ManagePresetsDialog.xaml
    /// </summary>
    public partial class ManagePresetsDialog : Window
    {
        private PresetsVM _presetsVM;

        #region Constructor
        /// <summary>
        /// Show the preset manager dialog.
        /// </summary>
        /// <param name="presetsVM">The presets to display in the management window.</param>
        /// <param name="activePreset">Active preset.</param>
        public ManagePresetsDialog(PresetsVM presetsVM, PresetData activePreset)
        {
            InitializeComponent();
            this._presetsVM= presetsVM;
            if(_presetsVM.Items.Where(x=>x!=null && x.Source==PresetType.user).Count()>0)
            {
                presetList.Focus();
            }
            else
            {
                importButton.Focus();
            }
            this.DataContext = this;
            presetList.DataContext = _presetsVM;
            SystemParameters.StaticPropertyChanged += new PropertyChangedEventHandler(OnStaticPropertyChanged);
            this.Closed += (s, args) => SystemParameters.StaticPropertyChanged -= new PropertyChangedEventHandler(OnStaticPropertyChanged);
        }
        private void OnStaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("HighContrast"))
            {
                this.Tag = "HighContrast";
            }
        }

        #endregion

        #region Event Routines

        /// <summary>
        /// Set up hotkeys.
        /// </summary>
        /// <param name="sender">Sender information.</param>
        /// <param name="e">Event arguments.</param>
        private void PresetManagerWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Make window receive key strokes
            HotkeyManager.RegisterWindow(this);

            // Register groups
            string groupName = PresetMgrGridRoot.Name;

            // Register controls
            bool bInitiallyEnabled = true;

            IHotkeyTarget control = HotkeyManager.CreateHotKeyTarget(lblabel, lblabel, lblabel, null, null);
            HotkeyManager.RegisterControl(control, HotkeyDefs.PresetMgrList, groupName, false);

            control = HotkeyManager.CreateHotKeyTarget(this.renameButton, this.renameButton, this.renameButton, null, null);
            HotkeyManager.RegisterControl(control, HotkeyDefs.PresetMgrRename, groupName, bInitiallyEnabled);

            control = HotkeyManager.CreateHotKeyTarget(this.deleteButton, this.deleteButton, this.deleteButton, null, null);
            HotkeyManager.RegisterControl(control, HotkeyDefs.PresetMgrDelete, groupName, bInitiallyEnabled);
            
            control = HotkeyManager.CreateHotKeyTarget(this.importButton, this.importButton, this.importButton, null, null);
            HotkeyManager.RegisterControl(control, HotkeyDefs.PresetMgrImport, groupName, bInitiallyEnabled);
            
            control = HotkeyManager.CreateHotKeyTarget(this.exportButton, this.exportButton, this.exportButton, null, null);
            HotkeyManager.RegisterControl(control, HotkeyDefs.PresetMgrExport, groupName, bInitiallyEnabled);

            // Force first focus to text block if in high contrast. This ensures that when pressing Alt-R
            // the row in the table/list is selected and highlighted. Otherwise, with no control focused,
            // you can't tell which row is set to be focused because the table is not focused.
            // Note that this is a special test for High Contrast because the SystemParameters.HighContrast
            // value does not dynamically update when you change it in Windows -- you currently need to reboot
            // Windows to change its value after start.
            if (_presetsVM.Items.Where(x => x != null && x.Source == PresetType.user).Count() > 0)
            {
                if (this.Tag!= null && this.Tag.Equals("HighContrast"))
                {
                    lblabel.Focus();
                    this.Tag = string.Empty;
                }
                else
                {
                    presetList.Focus();   
                }
            }
            else
            {
                importButton.Focus();
            }
        }
       
        /// <summary>
        /// Called when the delete menu item is clicked.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The routed event arguments.</param>
        private void OnDelete(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBoxResult.Yes;
                     
                string presettoDelete = ResourceSystem.GetString("PresetConfirmDeleteText");
                int index = this.presetList.SelectedIndex;
                presettoDelete = string.Format(presettoDelete, (presetList.SelectedItem as PresetData).Name);
                string title = ResourceSystem.GetString("PresetConfirmDeleteTitleText");
                result = MessageBox.Show(presettoDelete, title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                bool bReset = false;
                if (result == MessageBoxResult.Yes)
                {
                    bReset = PresetManager.DeletePreset(presetList.SelectedItem as PresetData);
                }
            
                // if preset deleted, make something in the list selected
                if (bReset)
                {
                    if (presetList.Items.Count == 0)
                    {
                        importButton.Focus();
                        return;
                    }
                    else if (index <= 0)
                    {
                        presetList.SelectedIndex = 0;
                    }
                    else if (index >= presetList.Items.Count)
                    {
                        presetList.SelectedIndex = index - 1;
                    }
                    else
                    {
                        presetList.SelectedIndex = index;
                    }
                } 
            lblabel.Focus();
        }

        /// <summary>
        /// Called when the rename menu item is clicked.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The routed event arguments.</param>
        private void OnRename(object sender, RoutedEventArgs e)
        {
            PresetData oldPrinterPreset = presetList.SelectedItem as PresetData;
            RenameDialog modalDialog = new RenameDialog(
                oldPrinterPreset.Name,
                new RenameDialog.IsUnique(IsUniqueName),
                ResourceSystem.GetString("PresetRenameTitleText"),
                ResourceSystem.GetString("PresetRenameLabelText"),
                PresetManager.GetMaxPresetNameLength());
            modalDialog.Owner = this;
            bool? dialogResult = modalDialog.ShowDialog();

            if (dialogResult.HasValue && dialogResult.Value)
            {
                // We have a new name for the data!
                PresetManager.RenamePreset(presetList.SelectedItem as PresetData, modalDialog.NewName);
            }
            PresetData itemToSelected = _presetsVM.Items.Where(p => p != null && p.Name.Equals(modalDialog.NewName)).FirstOrDefault();
            if(itemToSelected!=null)
            {
                presetList.SelectedItem = itemToSelected;
            }
            else
            {
                presetList.SelectedItems.Clear();
            }
            lblabel.Focus();
        }

        /// <summary>
        /// Called when the Import menu item is clicked.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The routed event arguments.</param>
        private void OnImport(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            // Customize dialog
            dialog.Filter = ResourceSystem.GetString("PresetFileDialogPresetFilter") + " (*.preset)|*.preset|" + ResourceSystem.GetString("PresetFileDialogShowAllFilter") + " (*.*)|*.*";
            dialog.Title = ResourceSystem.GetString("PresetImportFileDialogTitle");

            // Show modal dialog
            bool? result = dialog.ShowDialog(this);

            // Figure out where we want to save the file
            List<ImportInfo> importList = new List<ImportInfo>();
            if (result.HasValue && result.Value)
            {
                IEnumerable<PresetData> presetsInfo = PresetManager.GetPresetInfo(dialog.FileName);
                if (presetsInfo.Count() <= 0)
                {
                    string errorTitle = ResourceSystem.GetString("PresetImportErrorTitle");
                    string error = ResourceSystem.GetString("PresetImportError");
                    MessageBox.Show(error, errorTitle);
                    return;
                }

                // Prompt for existing IDs
                foreach (PresetData preset in presetsInfo)
                {
                    ImportInfo iInfo = new ImportInfo(ImportAction.NoOp,preset,string.Empty);

                    // Validate the length
                    string presetName = preset.Name;
                    if (presetName.Length > PresetManager.GetMaxPresetNameLength())
                    {
                        presetName = presetName.Remove(PresetManager.GetMaxPresetNameLength());
                    }
                    
                    PresetData existingPrinterPresetName = _presetsVM.Items.Where(x => x != null && x.Name.Equals(presetName) && (x.Source).Equals(preset.Source)).SingleOrDefault();
                    if (existingPrinterPresetName != null)
                    {
                        // Found at the file name level, so factory preset or user preset are both in collision now!
                        // Get a new name
                        string uniqueName = GetUniqueName(existingPrinterPresetName);

                        ImportPresetNameCollisionDialog dialog2 = new ImportPresetNameCollisionDialog(existingPrinterPresetName.Name, uniqueName);
                        dialog2.Owner = this;
                        dialog2.ShowDialog();
                        iInfo.Action = dialog2.NameCollisionAction;
                        iInfo.NewPresetName = uniqueName;
                    }

                    importList.Add(iInfo);
                }

                // Do the import
                PresetManager.ImportPresets(importList);
            }
            if (importList.Count>1)
            {
                presetList.SelectedItems.Clear();
                foreach (ImportInfo item in importList)
                {
                    PresetData importedPresetItem = _presetsVM.Items.FirstOrDefault(p => p != null && (p.Name.Equals(item.NewPresetName) || (string.IsNullOrEmpty(item.NewPresetName) && p.Name.Equals(item.Preset.Name))));
                    if(importedPresetItem!=null)
                    {
                        presetList.SelectedItems.Add(importedPresetItem);
                    }
                }
            }
            else if(importList.Count==1)
            {
                presetList.SelectedItem = _presetsVM.Items.FirstOrDefault(p => p != null && (p.Name.Equals(importList[0].NewPresetName) || (string.IsNullOrEmpty(importList[0].NewPresetName) && p.Name.Equals(importList[0].Preset.Name))));
            }
            lblabel.Focus();
        }
        
        /// <summary>
        /// Determines a unique file name from an existing preset.
        /// 
        /// </summary>
        /// <param name="existingPresetName">Name of known preset to start from.</param>
        /// <returns>Returns a new unique filename.</returns>
        private string GetUniqueName(PresetData existingPresetName)
        {
            // Perform extra validation of the unique name
            // Only valid additions at this point will be of the form "(x)" where (x) is an
            // integer. If such a string exists, remove it, convert its value to an int, and
            // keep trying the next value until a free name is found.
            string baseName = existingPresetName.Name;
            Regex regEx = new Regex(@"\(\d+\)$");
            Match matchResult = regEx.Match(baseName);
            int newID = -1;
            if (!String.IsNullOrEmpty(matchResult.Value))
            {
                // pull out the number and increment it, then strip (#) from the baseName and trim the end
                regEx = new Regex(@"(\d+)");
                matchResult = regEx.Match(matchResult.Value);
                if (Int32.TryParse(matchResult.Value, out newID))
                {
                    baseName = baseName.Remove(baseName.LastIndexOf("(", StringComparison.CurrentCultureIgnoreCase));
                    baseName = baseName.Trim();
                    ++newID;
                }
            }
            if (newID <= 0)
            {
                newID = 1;
            }
            const string format = "PresetImportNewName";
            string appendFormat = ResourceSystem.GetString(format);

            

            // Now loop until a valid spot is found.
            while (true)
            {
                string newIDFormat = newID.ToString("#", System.Globalization.CultureInfo.CurrentCulture);
                string appendage = " " + String.Format(appendFormat, newIDFormat);
                string newPresetName = String.Format("{0}{1}", baseName, appendage);
                if (newPresetName.Length > PresetManager.GetMaxPresetNameLength())
                {
                    newPresetName = baseName.Remove(PresetManager.GetMaxPresetNameLength() - appendage.Length) + appendage;
                }
                PresetData existingPrinterPresetName = _presetsVM.Items.Where(x => x != null && x.Name.Equals(newPresetName) && (x.Source).Equals(existingPresetName.Source)).SingleOrDefault();
                if (existingPrinterPresetName == null)
                {
                    // This is OVER! :) WE'VE FOUND IT!
                    return newPresetName;
                }

                // Otherwise, go back around and try again...
                ++newID;
               
            }
        }

        /// <summary>
        /// Called when the export menu item is clicked.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The routed event arguments.</param>
        private void OnExport(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();

            // Customize dialog
            dialog.Filter = ResourceSystem.GetString("PresetFileDialogPresetFilter") + " (*.preset)|*.preset|" + ResourceSystem.GetString("PresetFileDialogShowAllFilter") + " (*.*)|*.*";
            dialog.FileName = ResourceSystem.GetString("PresetExportFileDialogFileName");
            dialog.Title = ResourceSystem.GetString("PresetExportFileDialogTitle");

            // Show modal dialog
            bool? result = dialog.ShowDialog(this);

            // Figure out where we want to save the file
            if (result.HasValue && result.Value)
            {
                List<PresetData> presetList = new List<PresetData>();
                foreach (var v in this.presetList.SelectedItems)
                    presetList.Add(v as PresetData);

                if (!PresetManager.ExportPresets(presetList, dialog.FileName))
                {
                    string exportError = ResourceSystem.GetString("PresetExportError");
                    string exportErrorTitle = ResourceSystem.GetString("PresetExportErrorTitle");
                    MessageBox.Show(exportError, exportErrorTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            lblabel.Focus();
        }

        /// <summary>
        /// Called when the Help menu item is clicked.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The routed event arguments.</param>
        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // F1 help
            long topicID = 7558;
            HelpSystem.LaunchHelpTopic(topicID);
        }

        /// <summary>
        /// Called when the Close menu item is clicked.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The routed event arguments.</param>
        private void OnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Called when the selection changes, so as to enable
        /// or disable the Delete and Rename buttons.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The routed event arguments.</param>
        private void OnPresetSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (presetList != null)
            {
                if (presetList.SelectedItems.Count == 1)
                {
                    this.EnableDeleteRenameButtons = true;
                }
                else
                {
                    this.EnableDeleteRenameButtons = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// function to handle keydown events 
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The key event arguments.</param>
        private void manageDialog_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                e.Handled = true;
                this.OnHelp(null, null);
            }
        }

        /// <summary>
        /// Called when Rename has been selected and prompts for a new Name
        /// </summary>
        /// <param name="presetName">
        /// Name of preset to validate.
        /// </param>
        /// <returns>Returns true if the preset is unique.</returns>
        private bool IsUniqueName(string presetName)
        {
            bool isUnique = false;

            PresetData exists = (_presetsVM.Items.Where(x => x != null && 
                x.Name.Equals(presetName.Trim(), StringComparison.CurrentCultureIgnoreCase))).FirstOrDefault();
            if(exists==null)
                isUnique = true;
            return isUnique;
        }

        #region public Properties
            #region Build bindings
            /// <summary>
            /// Delete label.
            /// </summary>
            public string DeleteLabel
            {
                get
                {
                    return ResourceSystem.GetString("DeleteLabel");
                }
            }

            /// <summary>
            /// Rename label.
            /// </summary>
            public string RenameLabel
            {
                get
                {
                    return ResourceSystem.GetString("RenameLabel");
                }
            }

            /// <summary>
            /// Help label.
            /// </summary>
            public string HelpLabel
            {
                get
                {
                    return ResourceSystem.GetString("HelpLabel");
                }
            }

            /// <summary>
            /// Close label.
            /// </summary>
            public string CloseLabel
            {
                get
                {
                    return ResourceSystem.GetString("CloseLabel");
                }
            }


            /// <summary>
            /// Get localized Text from the resource dictionary for the dialog title label.
            /// </summary>
            public string DialogTitle
            {
                get
                {
                    return ResourceSystem.GetString("PresetManageDialogTitleText");
                }
            }

            /// <summary>
            /// Get localized Text from the resource dictionary for the list label.
            /// </summary>
            public string PresetListLabel
            {
                get
                {
                    return ResourceSystem.GetString("PresetListLabel");
                }
            }

            /// <summary>
            /// Get localized Text from the resource dictionary for the import button.
            /// </summary>
            public string ImportLabel
            {
                get
                {
                    return ResourceSystem.GetString("ImportLabel");
                }
            }

            /// <summary>
            /// Get localized Text from the resource dictionary for the export button.
            /// </summary>
            public string ExportLabel
            {
                get
                {
                    return ResourceSystem.GetString("ExportLabel");
                }
            }
            #endregion

            /// <summary>
            /// Get/Set whether the Delete and Rename buttons are enabled.
            /// </summary>
            public bool EnableDeleteRenameButtons
            {
                get { return (bool)GetValue(ManagePresetsDialog.EnableDeleteRenameButtonsProperty); }
                set { SetValue(ManagePresetsDialog.EnableDeleteRenameButtonsProperty, value); }
            }

        #endregion public Properties

        #region Data
        /// <summary>
        /// If the delete and rename buttons in the
        /// dialog are enabled or not.
        /// </summary>
        public static readonly DependencyProperty EnableDeleteRenameButtonsProperty =
            DependencyProperty.Register("EnableDeleteRenameButtons",
            typeof(bool),
            typeof(ManagePresetsDialog),
            new PropertyMetadata(false));
        #endregion Data

        private void lblabel_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // If we are focusing the view, then fake a
            // DOWN arrow key to initialize the selection.
            TextBlock tb=sender as TextBlock;
            if (tb.IsKeyboardFocused)
            {
                if (_presetsVM.Items.Where(x => x != null && x.Source == PresetType.user).Count() > 0)
                {
                    HotkeyManager.SendKey(Key.Down);    
                }
                else
                {
                    importButton.Focus();
                }
            }
        }
    }
}
