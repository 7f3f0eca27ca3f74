/*
 * Modal dialog that asks for a name and saves the current watermark editor state under it. OK is
 * enabled only while the trimmed name is non-blank. On OK, a duplicate among known manageable
 * watermarks shows an error and blocks OK until the name is edited. Otherwise the editor saves,
 * and the dialog closes on success or shows an error on failure.
 */
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
	public partial class SaveWatermarkDialog : Window
	{
		private WatermarkEditorVM _editorVM;

		public SaveWatermarkDialog(WatermarkEditorVM editorVM)
		{
			InitializeComponent();

			_editorVM = editorVM;

			// Content.
			Title = ResourceSystem.GetString("WatermarkSaveDialogTitle");
			LabelBlk.Text = ResourceSystem.GetString("WatermarkSaveDialogLabel");
			BtnOK.Content = ResourceSystem.GetString("OKButton");
			BtnCancel.Content = ResourceSystem.GetString("CancelButton");
			// Pre-fills the trimmed current name; a blank name leaves OK disabled from the start.
			NameTxt.Text = editorVM.TicketDisplayName.Trim();
			if (string.IsNullOrWhiteSpace(NameTxt.Text))
			{
				BtnOK.IsEnabled = false;
			}
		}

		private void OnOkay(object sender, RoutedEventArgs e)
		{
			// Error checking. Make sure that a template is not already saved
			// with the same name. In the event that the name field was empty
			// this shouldn't even run as the button would be disabled.
			var name = NameTxt.Text.Trim();
			// Exact, case-sensitive match on the trimmed name; entries flagged IsUnknown are
			// skipped, so they never block a name, and so is the user's own watermark being
			// edited, which is saved in place under its name.
			var exists = WatermarkManager.GetManageableWatermarks()
				.Where(w => { return w.TicketDisplayName == name && !w.IsUnknown && !(w.Source == WatermarkType.User && w.Id == _editorVM.Id); })
				.FirstOrDefault();
			if (exists == null)
			{
				// A failed save keeps OK enabled, so the user can retry with the same name.
				var ret = _editorVM.Save(NameTxt.Text.Trim());
				if (ret)
				{
					DialogResult = true;
					Close();
				}
				else
				{
					ErrorBlk.Text = ResourceSystem.GetString("WatermarkSaveDialogErrorOther");
					ErrorPanel.Visibility = Visibility.Visible;
					OpenTooltip();
				}
			}
			else
			{
				ErrorBlk.Text = ResourceSystem.GetString("WatermarkSaveDialogErrorUnique");
				ErrorPanel.Visibility = Visibility.Visible;
				// Stays disabled until the next non-blank edit, when NameTxt_TextChanged enables
				// it again.
				BtnOK.IsEnabled = false;
				OpenTooltip();
			}
		}

		private void NameTxt_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Whitespace-only text counts as empty, matching the trimming used when saving.
			if (string.IsNullOrEmpty(NameTxt.Text) || NameTxt.Text.Trim().Length == 0)
			{
				BtnOK.IsEnabled = false;
				return;
			}
			else
			{
				BtnOK.IsEnabled = true;
			}
		}

		/// <summary>
		/// If the tooltip is already open, it is closed and reopened so it shows again with the new
		/// error text; otherwise it is just opened.
		/// </summary>
		private void OpenTooltip()
		{
			if (accessibleErrorTooltip.IsOpen)
			{
				accessibleErrorTooltip.StaysOpen = true;
				accessibleErrorTooltip.IsOpen = false;
			}
			accessibleErrorTooltip.IsOpen = true;
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			DialogResult = null;
			Close();
		}

	}
}
