/*
 * Base view for feature controls that shares UI plumbing among them. It raises PropertyChanged for
 * the style-name property, delays hotkey registration until the popup target has loaded, and turns
 * mouse, Space-key and focus events on constraint icons into one ConstraintIconEnterLeave event.
 * That event carries true on enter, false on leave or lost focus, and null on Space. It also says
 * whether the popup must sit on the left because there is no room on the right. Text boxes in
 * derived views get no context menu and select all their text on focus.
 */
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Hotkeys;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Tortadex.PrinterExtension.Common
{
    public class DisplayUserControl : BaseFeatureView, INotifyPropertyChanged
	{
		private string _userControlStyle;

		/// <summary>
		/// Starting with an empty delegate lets the handlers below raise the event without a null
		/// check.
		/// </summary>
		public event EventHandler<ConstraintIconEventArgs> ConstraintIconEnterLeave = delegate { };
		public event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged = delegate { };
		public event PropertyChangedEventHandler PropertyChanged;

		public string UserControlStyle
		{
			get
			{
				return _userControlStyle;
			}
			set
			{
				// Only a real change raises PropertyChanged, so setting the same style name again
				// does not refresh bindings.
				if (value != _userControlStyle)
				{
					_userControlStyle = value;
					NotifyPropertyChanged("UserControlStyle");
				}
			}
		}

		/// <summary>
		/// The lambda captures the value given at set time, and each set adds another Loaded
		/// handler, so the registration happens whenever PopupTarget raises Loaded.
		/// </summary>
		public string Hotkey
		{
			set
			{
				// Setup hotkeys
				this.PopupTarget.Loaded += (o, e) =>
				{
					Tortadex.PrinterExtension.Hotkeys.HotkeyManager.RegisterControl(this, value, "Collection", false);
				};
			}
		}

		protected void OnConstraintIconMouseEnter(object sender, MouseEventArgs e)
		{
			// rightAligned is true when PopupHelper reports that a popup cannot be shown to the
			// right of the icon.
			bool rightAligned = !PopupHelper.CanShowRightPopup(sender as UIElement);

			ConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(true, rightAligned));
		}

		protected void OnConstraintIconMouseLeave(object sender, MouseEventArgs e)
		{
			bool rightAligned = !PopupHelper.CanShowRightPopup(sender as UIElement);

			ConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false, rightAligned));
		}

		protected void OnConstraintIconKeyDown(object sender, KeyEventArgs e)
		{
			UIElement uiElement = sender as UIElement;

			// If this a valid element and the assigned key was pressed
			if (uiElement != null && e != null && e.Key == Key.Space)
			{
				bool rightAligned = !PopupHelper.CanShowRightPopup(uiElement);
				PopupHelper.SetCursor(uiElement);
				ConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(null, rightAligned));
			}
		}

		/// <summary>
		/// Losing focus reports false, the same as the mouse leaving the icon.
		/// </summary>
		protected void OnConstraintIconLostFocus(object sender, RoutedEventArgs e)
		{
			bool rightAligned = !PopupHelper.CanShowRightPopup(sender as UIElement);

			ConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false, rightAligned));
		}

		protected void TextBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			// Marking the event handled keeps the text box's default context menu from opening.
			e.Handled = true;
		}

		protected void TextBoxCtrl_GotFocus(object sender, RoutedEventArgs e)
		{
			(sender as TextBox).SelectAll();
		}   

		/// <summary>
		/// CallerMemberName fills in the calling member's name when no argument is passed.
		/// </summary>
		protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
