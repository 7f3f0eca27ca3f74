/*
 * Shows the watermarks held by one WatermarkManagerVM and runs New, Copy, Edit, Rename, Delete and
 * Preview as modal dialogs on the VM's current selection. The VM comes from a field initializer,
 * so it already exists when the constructor binds the list to it and installs a filter that
 * combines the Watermarks collection with the "my watermarks" checkbox. After a confirmed dialog,
 * SelectLastItem selects the last visible entry and refocuses the list. A system HighContrast
 * change sets Tag, which the Loaded handler reads, and then clears, to choose the initial focus.
 * That handler also registers the hotkeys.
 */
using Tortadex.Common.Help;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement;
using Tortadex.Common.WatermarkManagement.Properties;
using Tortadex.PrinterExtension.Hotkeys;
using Tortadex.PrinterExtension.Common;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Data;
using Tortadex.PrinterExtension.DataConverter;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    public partial class WatermarkManagerWindow : Window
    {
        #region Constructor...

        // Sample text property
        public static readonly DependencyProperty SampleTextProperty =
            DependencyProperty.Register("SampleText", typeof(string), typeof(WatermarkManagerWindow), null);

        /// <summary>
        /// Constructor
        /// </summary>
        public WatermarkManagerWindow()
        {
            // Required to initialize variables and resources
            InitializeComponent();
            
            // Get a Watermark Manager VM and set as Datacontext
            watermarkList.DataContext = _watermarkManagerVM;
            // Both elements share the same VM instance, which the field initializer creates before
            // this constructor body runs.
            missingUserWm.DataContext = _watermarkManagerVM;

            // The list shows all watermarks, or the user's own while "my watermarks" is checked.
            MultiBinding userFilter = new MultiBinding { Converter = new WatermarksFilterUserDefinedMultiConverter() };
            // The converter receives its values in this order: the Watermarks collection, then the
            // checkbox state. "Watermarks" has no Source, so it resolves against watermarkList's
            // DataContext, the VM.
            userFilter.Bindings.Add(new Binding("Watermarks"));
            // An explicit Source makes IsChecked come from the checkbox rather than from the VM.
            userFilter.Bindings.Add(new Binding("IsChecked") { Source = showUserWatermarks });
            // The MultiBinding re-runs the converter whenever either inner binding reports a
            // change, so ticking the checkbox refilters the list.
            watermarkList.SetBinding(ItemsControl.ItemsSourceProperty, userFilter);

            // Set the SampleText to null so that the default can be filled in by the loaded control
            SampleText = null;

            // Initialize Focus
            if (_watermarkManagerVM.Watermarks.Count() > 0)
            {
                // The Loaded handler makes the same choice again and adds the high-contrast case.
                watermarkList.Focus();
            }
            else
            {
                newButton.Focus();
            }
            
            // Set to self to support binding use case.
            this.DataContext = this;
            // SystemParameters.StaticPropertyChanged is a static event. Unsubscribing on Closed
            // stops it from keeping this window alive and calling the handler after close.
            this.Closed += (s, args) => SystemParameters.StaticPropertyChanged -= OnStaticPropertyChanged;
            SystemParameters.StaticPropertyChanged += OnStaticPropertyChanged;            
        }

        #endregion

        #region Event Handlers...

        private void OnStaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any HighContrast change, whether switching it on or off, sets the marker.
            if (e.PropertyName.Equals("HighContrast"))
            {
                // Tag carries the marker to WatermarkManagerWindow_Loaded, which checks it and
                // resets it to an empty string.
                this.Tag = "HighContrast";
            }
        }

        //
        // Dialog Window Load Handler
        //
        private void WatermarkManagerWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The window is registered first. Each control below is then registered under the
            // group named by ManagerGridRoot.
            HotkeyManager.RegisterWindow(this);
            String HotKeyGroupElementName = ManagerGridRoot.Name;
            // The buttons pass NewGrp (true). The list label and the checkbox pass false.
            Boolean NewGrp = true;

            //
            // Register Watermark Manager Hotkeys
            //
            IHotkeyTarget wmkMgrListTxtBlk = HotkeyManager.CreateHotKeyTarget(listLabel, listLabel, listLabel);
            // The label serves as its own hotkey target in all three roles, like every control
            // registered here.
            HotkeyManager.RegisterControl(wmkMgrListTxtBlk, HotkeyDefs.WmkMgrList, HotKeyGroupElementName, false);

            IHotkeyTarget wmkMgrNewBttn = HotkeyManager.CreateHotKeyTarget(newButton, newButton, newButton);
            HotkeyManager.RegisterControl(wmkMgrNewBttn, HotkeyDefs.WmkMgrNew, HotKeyGroupElementName, NewGrp);

            IHotkeyTarget wmkMgrCopyBttn = HotkeyManager.CreateHotKeyTarget(copyButton, copyButton, copyButton);
            HotkeyManager.RegisterControl(wmkMgrCopyBttn, HotkeyDefs.WmkMgrCopy, HotKeyGroupElementName, NewGrp);

            IHotkeyTarget wmkMgrEditBttn = HotkeyManager.CreateHotKeyTarget(editButton, editButton, editButton);
            HotkeyManager.RegisterControl(wmkMgrEditBttn, HotkeyDefs.WmkMgrEdit, HotKeyGroupElementName, NewGrp);

            IHotkeyTarget wmkMgrRenameBttn = HotkeyManager.CreateHotKeyTarget(renameButton, renameButton, renameButton);
            HotkeyManager.RegisterControl(wmkMgrRenameBttn, HotkeyDefs.WmkMgrRename, HotKeyGroupElementName, NewGrp);

            IHotkeyTarget wmkMgrDeleteBttn = HotkeyManager.CreateHotKeyTarget(deleteButton, deleteButton, deleteButton);
            HotkeyManager.RegisterControl(wmkMgrDeleteBttn, HotkeyDefs.WmkMgrDelete, HotKeyGroupElementName, NewGrp);

            IHotkeyTarget wmkMgrPreviewBttn = HotkeyManager.CreateHotKeyTarget(previewButton, previewButton, previewButton);
            HotkeyManager.RegisterControl(wmkMgrPreviewBttn, HotkeyDefs.WmkMgrPreview, HotKeyGroupElementName, NewGrp);

            IHotkeyTarget wmkMgrMyWmksCB = HotkeyManager.CreateHotKeyTarget(showUserWatermarks, showUserWatermarks, showUserWatermarks);
            // The checkbox passes false, like the list label.
            HotkeyManager.RegisterControl(wmkMgrMyWmksCB, HotkeyDefs.WmkMgrMyWatermarks, HotKeyGroupElementName, false);

            // Initial Focus
            if (_watermarkManagerVM.Watermarks.Count() > 0)
            {
                // The marker is present only if HighContrast changed since the last clear. In that
                // case focus goes to the label, whose GotKeyboardFocus handler moves it on into
                // the list.
                if ((Tag != null && Tag.Equals("HighContrast")))
                {
                    // The Focusable setting on the TextBlock no longer
                    // works for High Contrast Mode.
                    listLabel.Focus();
                    // Clearing the marker makes the next load take the normal path unless another
                    // change arrives.
                    Tag = string.Empty;
                }
                else
                {
                    // Normal Contrast Mode
                    watermarkList.Focus();
                }                
            }
            else
            {
                newButton.Focus();
            }
        }

        //
        // Is Unique Name Wrapper
        //
        private bool IsUniqueName(String newName)
        {
            Boolean isUnique = false;
            // Entries that are null are skipped. The comparison ignores case under the current
            // culture, so an existing "Draft" makes "draft" count as 1. The selected watermark is
            // included in the count, so renaming it to its own name, in any case, is also a match.
            int countOfMatchingNames = _watermarkManagerVM.Watermarks.Count(x => x != null && x.TicketDisplayName.Equals(newName, StringComparison.CurrentCultureIgnoreCase));

            if (countOfMatchingNames == 0)
            {
                // The name is unique only when no entry matches. One or more matches keep the
                // default of false.
                isUnique = true;
            }
            return isUnique;
        }

        //
        // New Button Handler
        //
        private void OnNew(object sender, System.Windows.RoutedEventArgs e)
        {
            // The VM supplies a watermark for the editor to open in New mode.
            IReadOnlyWatermark tmpWatermark = _watermarkManagerVM.New();
            bool? result = new WatermarkEditorWindow(tmpWatermark, WatermarkEditorMode.New) { Owner = this }.ShowDialog();
            // ShowDialog returns null, false or true. Only true, a confirmed edit, triggers
            // reselection.
            if (result != null && result == true)
            {
                // This selects whatever is last in the currently filtered list, not necessarily
                // the item that was just added.
                SelectLastItem();
            }
        }

        //
        // Copy Button Handler
        //
        private void OnCopy(object sender, System.Windows.RoutedEventArgs e)
        {
            // Copy works from the VM's current selection. A cancelled dialog leaves the selection
            // unchanged.
            bool? result = new WatermarkEditorWindow(_watermarkManagerVM.Selection, WatermarkEditorMode.Copy) { Owner = this }.ShowDialog();
            if (result != null && result == true)
            {
                SelectLastItem();
            }
        }
        
        //
        // Edit Button Handler
        //
        private void OnEdit(object sender, System.Windows.RoutedEventArgs e)
        {
            bool? result = new WatermarkEditorWindow(_watermarkManagerVM.Selection, WatermarkEditorMode.Edit) { Owner = this }.ShowDialog();
            if (result != null && result == true)
            {
                // After an edit, selection moves to the last visible item, which may differ from
                // the edited one.
                SelectLastItem();
            }
        }

        //
        // Rename Button Handler
        //
        private void OnRename(object sender, System.Windows.RoutedEventArgs e)
        {
            IReadOnlyWatermark selectedItem = _watermarkManagerVM.Selection;

            // The dialog receives the current name as its starting text, IsUniqueName as the
            // duplicate check, localized title and label text, and the display-name length limit.
            RenameDialog renameDialog = new RenameDialog(selectedItem.TicketDisplayName,
                                                         new RenameDialog.IsUnique(IsUniqueName),
                                                         ResourceSystem.GetString("WatermarkRenameTitleText"),
                                                         ResourceSystem.GetString("WatermarkRenameLabelText"),
                                                         WatermarkTicketDisplayName.MaxLength);
            renameDialog.Owner = this;
            bool? result = renameDialog.ShowDialog();
            // This is the same test as in the other handlers: only an explicit true counts.
            if (result.HasValue && result.Value == true)
            {
                // The VM receives only the new name. It applies it to its own selection.
                _watermarkManagerVM.Rename(renameDialog.NewName);
                SelectLastItem();
            }
        }
        
        //
        // Delete Button Handler
        //
        private void OnDelete(object sender, System.Windows.RoutedEventArgs e)
        {
            // This initial value is always overwritten by MessageBox.Show below.
            MessageBoxResult result = MessageBoxResult.Yes;

            string messageBoxText = ResourceSystem.GetString("WatermarkConfirmDeleteText");
            // The selected watermark's display name is inserted into the localized confirmation
            // text through String.Format.
            messageBoxText = String.Format(messageBoxText, _watermarkManagerVM.Selection.TicketDisplayName);
            string caption = ResourceSystem.GetString("WatermarkConfirmDeleteTitleText");

            result = System.Windows.MessageBox.Show(messageBoxText, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);

            // The box offers only Yes and No, and any result other than Yes leaves the watermark
            // in place.
            if (result == MessageBoxResult.Yes)
            {
                _watermarkManagerVM.Delete();
                SelectLastItem();
            }
        }

        //
        // Preview Button Handler
        //
        private void OnPreview(object sender, System.Windows.RoutedEventArgs e)
        {
            // Preview is modal and its result is ignored, so neither the list nor the selection
            // changes afterwards.
            new WatermarkPreviewWindow(_watermarkManagerVM.Selection) { Owner = this }.ShowDialog();
        }

        //
        // Help Button Click
        //
        private void OnHelp(object sender, System.Windows.RoutedEventArgs e)
        {
            long helpId = 7563; // Watermark Manager id, help system usage
            HelpSystem.LaunchHelpTopic(helpId);
        }

        //
        // Close Button Handler
        //
        private void OnClose(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();            
        }

        //
        // OnHelp Key Down Handler call for F1
        //
        private void manageDialog_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                // Marking F1 handled stops it from routing any further.
                e.Handled = true;
                // OnHelp ignores its arguments, so passing nulls is acceptable here.
                OnHelp(null, null);
            }
        }

        /// <summary>
        /// Select the last item in the list
        /// </summary>
        private void SelectLastItem()
        {
            // Without this guard, an empty list would pass -1 to GetItemAt.
            if (watermarkList.Items.Count > 0)
            {
                // Items reflects the filtered ItemsSource, so "last" means last among the entries
                // currently shown.
                watermarkList.SelectedItem = watermarkList.Items.GetItemAt(watermarkList.Items.Count - 1);
                // Scrolling keeps the new selection visible in a long list before focus moves to
                // it.
                watermarkList.ScrollIntoView(watermarkList.SelectedItem);
                watermarkList.Focus();
            }
        }
        #endregion

        #region Localized Resources...

        /// <summary>
        /// WatermarkManager dialog title
        /// </summary>
        public string DialogTitle { get { return ResourceSystem.GetString("WatermarkManagerDialogTitle"); } }

        /// <summary>
        /// WatermarkManager dialog list label
        /// </summary>
        public string ListLabel { get { return ResourceSystem.GetString("WatermarkManagerDialogListLabel"); } }

        /// <summary>
        /// New button label
        /// </summary>
        public string NewLabel { get { return ResourceSystem.GetString("NewLabel"); } }

        /// <summary>
        /// Copy button label
        /// </summary>
        public string CopyLabel { get { return ResourceSystem.GetString("CopyLabel"); } }

        /// <summary>
        /// Preview button label
        /// </summary>
        public string PreviewLabel { get { return ResourceSystem.GetString("PreviewLabel"); } }

        /// <summary>
        /// Delete button label
        /// </summary>
        public string DeleteLabel { get { return ResourceSystem.GetString("DeleteLabel"); } }

        /// <summary>
        /// Edit button label
        /// </summary>
        public string EditLabel { get { return ResourceSystem.GetString("EditLabel"); } }

        /// <summary>
        /// Rename button label
        /// </summary>
        public string RenameLabel { get { return ResourceSystem.GetString("RenameLabel"); } }

        /// <summary>
        /// Import button label
        /// </summary>
        public string ImportLabel { get { return ResourceSystem.GetString("ImportLabel"); } }

        /// <summary>
        /// Export button label
        /// </summary>
        public string ExportLabel { get { return ResourceSystem.GetString("ExportLabel"); } }

        /// <summary>
        /// Close button label
        /// </summary>
        public string CloseLabel { get { return ResourceSystem.GetString("CloseLabel"); } }

        /// <summary>
        /// Help button label
        /// </summary>
        public string HelpLabel { get { return ResourceSystem.GetString("HelpLabel"); } }

        /// <summary>
        /// User watermark only filter
        /// </summary>
        public string UserOnlyWatermarksLabel { get { return ResourceSystem.GetString("WatermarkUserOnlyLabel"); } }

        /// <summary>
        /// Watermark Text Label
        /// </summary>
        public string TextLabel { get { return ResourceSystem.GetString("WatermarkTextLabel"); } }

        /// <summary>
        /// Watermark Owner Label
        /// </summary>
        public string OwnerLabel { get { return ResourceSystem.GetString("WatermarkOwnerLabel"); } }

        /// <summary>
        /// Sample Text label
        /// </summary>
        public string SampleTextLabel { get { return ResourceSystem.GetString("WatermarkSampleTextLabel"); } }

        /// <summary>
        /// Missing User Watermarks text
        /// </summary>
        public string MissingUserwatermarksText { get { return ResourceSystem.GetString("WatermarkManagerMissingUserWatermarks"); } }
        
        /// <summary>
        /// The CLR wrapper for SampleTextProperty. The constructor sets it to null so the control
        /// that displays it can supply its default.
        /// </summary>
        public String SampleText
        {
            get { return (String)GetValue(SampleTextProperty); }
            set { SetValue(SampleTextProperty, value); }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// This field initializer runs before the constructor body, which depends on the VM for
        /// data binding and for the initial focus choice.
        /// </summary>
        private WatermarkManagerVM _watermarkManagerVM = new WatermarkManagerVM();

        #endregion

        /// <summary>
        /// The list label acts as a stepping stone for focus: landing on it moves focus into the
        /// list, or to New when there are no watermarks.
        /// </summary>
        private void listLabel_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // This assumes the handler is attached only to a TextBlock.
            TextBlock t = sender as TextBlock;

            // GotKeyboardFocus also arrives from descendants. IsKeyboardFocused is true only when
            // the TextBlock itself holds focus.
            if (t.IsKeyboardFocused == true)
            {
                if (_watermarkManagerVM.Watermarks.Count() > 0)
                {
                    // HotkeyManager sends a synthesized Down key to carry focus onward from the
                    // label into the list.
                    HotkeyManager.SendKey(Key.Down);
                }
                else
                {
                    newButton.Focus();
                }
            }
        }
    }
}
