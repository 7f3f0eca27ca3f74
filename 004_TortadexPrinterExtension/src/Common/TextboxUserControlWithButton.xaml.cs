/*
 * Lets the user type or browse for an image file path, with a localized browse button that opens a
 * Windows Forms file dialog filtered to picture types and copies the chosen path into the text
 * box. Errors from the dialog are logged and the text is left unchanged. The overridden targets
 * point the base control's focus and popup handling at the text box, constraint icon and label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Resources;


namespace Tortadex.PrinterExtension.Common
{
    /// <summary>
    /// Interaction logic for TextBoxUserControlWithButton.xaml
    /// </summary>
    public partial class TextBoxUserControlWithButton : DisplayUserControl
    {
        public TextBoxUserControlWithButton()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the button field is only assigned once
            // the markup has loaded.
            buttonBrowse.Content = ResourceSystem.GetString("SendersImageBrowseButton");
        }

        private void buttonBrowse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (System.Windows.Forms.OpenFileDialog Dialog = new System.Windows.Forms.OpenFileDialog())
                {
                    Dialog.Title = "Open";
                    Dialog.CheckFileExists = true;
                    Dialog.CheckPathExists = true;
                    // Each label and pattern-list pair becomes one filter entry, and the first
                    // entry, covering all picture types, is selected by default.
                    Dialog.Filter =
                        ResourceSystem.GetString("AllPictureFiles") + "|*.bmp;*dib;*.png;*tiff;*tif;*.jpg;*.jpeg;*.jpe;*.jif;*.jfif;*.jfi;*.gif|" +
                        ResourceSystem.GetString("BitmapFiles") + "|*.bmp;*dib|" +
                        ResourceSystem.GetString("PNGFiles") + "|*.png|" +
                        ResourceSystem.GetString("TiffFiles") + "|*tiff;*tif|" +
                        ResourceSystem.GetString("JPGFiles") + "|*.jpg;*.jpeg;*.jpe;*.jif;*.jfif;*.jfi|" +
                        ResourceSystem.GetString("GIFFiles") + "|*.gif";
                    Dialog.RestoreDirectory = true;
                    Dialog.ReadOnlyChecked = true;
                    Dialog.ShowReadOnly = true;

                    if (Dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The loop leaves the last name in the box; with the dialog's default
                        // single selection there is only one.
                        foreach (string Filename in Dialog.FileNames)
                        {
                            TextBoxCtrl.Text = Filename;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Failed to select image file ");
            }
        }

        public override FrameworkElement FocusTarget
        {
            get { return TextBoxCtrl; }
        }

        public override FrameworkElement AlternateFocusTarget
        {
            get { return constraintIcon; }
        }

        public override FrameworkElement PopupTarget
        {
            get { return this.textBoxLabel; }
        }
    }
}
