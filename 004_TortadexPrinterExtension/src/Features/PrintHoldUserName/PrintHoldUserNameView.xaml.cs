using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using Tortadex.Common.Resources;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.Hotkeys;
using static Tortadex.Common.Diagnostics.Log;

namespace Tortadex.PrinterExtension.Features.PrintHoldUserName
{
   /// <HTMLDOC>
   /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView">
   /// <IMPL>
   /// The right hand side menu for PrintHold User Name selection
   /// </IMPL>
   /// </DEF>
   /// </HTMLDOC>
   [FeatureStackId(FeatureStackId.PrintHoldUserName)]
   public partial class PrintHoldUserNameView : ConstrainableView, IContentFeatureView<BaseData>, IConstrainableView
   {
      public static readonly DependencyProperty UseLoggedInUserNameLabelProperty = DependencyProperty.Register("UseLoggedInUserNameLabel", typeof(String), typeof(PrintHoldUserNameView), new PropertyMetadata(""));

      // IContentFeatureView members
      private String _featureDisplayName;

      private BaseData _content;

      // IConstrainableView members
      private int _minLength;

      // IConstrainableView members
      private int _maxLength;

      private String _currentUserName;

      public PrintHoldUserNameView()
      {
         this.InitializeComponent();
         DataContext = this;
         this.Loaded += PrintHoldUserNameView_Loaded;
      }

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView.ExecutePrintHoldUserNameView_Loaded">
      /// <SYNTAX>private void PrintHoldUserNameView_Loaded(object sender, RoutedEventArgs e)</SYNTAX>
      /// <IMPL>
      /// Event handler.  PrintHoldUserNameView loaded event.
      /// </IMPL>
      /// </DEF>
      /// </HTMLDOC>
      private void PrintHoldUserNameView_Loaded(object sender, RoutedEventArgs e)
      {
         UseLoggedInUserNameLabel = ResourceSystem.GetString("PrintHoldUseLoggedInUserNameLabel");

         // This window is the parent of the Workflow swatch. Register the control as it's
         // own feature so the child level commands can be activated/deactivated and 
         // the parent can be deactivated when the user types the hotkey for the
         // Use Logged In User Name checkbox.
         HotkeyManager.RegisterControl(this,
                                       HotkeyDefs.PrintHoldUseLoggedInUserName,
                                       "Collection",
                                       false);

         // This window has the feature scoped commands. Register the control so the feature commands
         // can be scoped and activated when this window is active.
         IHotkeyTarget hotkeyTarget = HotkeyManager.CreateHotKeyTarget(userNameControl,
                                                                       userNameLabel,
                                                                       userNameTextBox,
                                                                       constraintIcon);
         HotkeyManager.RegisterControl(hotkeyTarget,
                                       HotkeyDefs.PrintHoldUserName,
                                       "Collection",
                                       false);
      }

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView.ExecuteGetWarningHelpIds">
      /// <SYNTAX>protected override IEnumerable&lt;long&gt; GetWarningConstraint()</SYNTAX>
      /// <IMPL>
      /// Returns the collection of warning messages to show when constraint icon is clicked.
      /// </IMPL>
      /// </DEF>
      /// </HTMLDOC>
      protected override IEnumerable<long> GetWarningConstraint()
      {
         if (_content != null)
         {
            return _content.WarningHelpIds;
         }
         return null;
      }

      public String UseLoggedInUserNameLabel
      {
         get
         {
            return (String) GetValue(UseLoggedInUserNameLabelProperty);
         }
         set
         {
            SetValue(UseLoggedInUserNameLabelProperty, value);
         }
      }

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView.ExecuteConstraintHelpIds">
      /// <SYNTAX>public List&lt;Object&gt; ConstraintHelpIds</SYNTAX>
      /// <IMPL>
      /// Implements the <see cref="IConstrainableView"/> interface.  Returns the HelpIds
      /// and WarningHelpIds values as a List
      /// </IMPL>
      /// <RETURN>List&lt;Object&gt;</RETURN>
      /// </DEF>
      /// </HTMLDOC>
      public List<Object> ConstraintHelpIds
      {
         get
         {
            if (FeatureContent != null)
            {
               return new List<Object> {HelpIds, FeatureContent.WarningHelpIds};
            }
            return new List<Object> {HelpIds, null};
         }
      }

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.Printer.Features.PrintHoldUserName.PrintHoldUserNameView.ExecuteFeatureDisplayName">
      /// <SYNTAX>public string FeatureDisplayName</SYNTAX>
      /// <IMPL>
      /// Returns the display name of the this feature.
      /// </IMPL>
      /// </DEF>
      /// </HTMLDOC>
      public string FeatureDisplayName
      {
         get
         {
            return _featureDisplayName;
         }
         set
         {
            _featureDisplayName = value;
            NotifyPropertyChanged("FeatureDisplayName");
         }
      }

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView.ExecuteFeatureContent">
      /// <SYNTAX>public BaseData FeatureContent</SYNTAX>
      /// <IMPL>
      /// Returns / Sets the <see cref="BaseData"/> selected in the PrintHoldUserName view.
      /// </IMPL>
      /// </DEF>
      /// </HTMLDOC>
      public BaseData FeatureContent
      {
         get
         {
            return _content;
         }
         set
         {
            if (value != null && _content != value)
            {
               _content = new BaseData(value.Id, value.DisplayName);
               Msg(LogLevel.Info, "Content = {0}{1}", _content.Id, _content.DisplayName);
               
               userNameTextBox.Text = FeatureContent.DisplayName;
               userNameTextBox.CaretIndex = userNameTextBox.Text.Length;
               if (_content.Id.Length == 0)
               {
                  useLoggedInUserNameCheckBox.IsChecked = true;
               }
               else
               {
                  _currentUserName = String.Empty;
                  useLoggedInUserNameCheckBox.IsChecked = false;
               }

               NotifyPropertyChanged("FeatureContent");
               UpdateConstraintIcon();
            }
         }
      }

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView.EventFeatureContentChangedView">
      /// <SYNTAX>public event EventHandler&lt;FeatureEventArgs&lt;BaseData&gt;&gt; FeatureContentChanged</SYNTAX>
      /// <IMPL>
      /// Implements <see cref="IContentFeatureView{T}"/>.
      /// </IMPL>
      /// <GROUP id="Events"/>
      /// </DEF>
      /// </HTMLDOC>
      public event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged
      {
         add
         {
            this._featureContentChanged += value;
         }
         remove
         {
            this._featureContentChanged -= value;
         }
      }

      private EventHandler<FeatureEventArgs<BaseData>> _featureContentChanged = (s, e) => { };

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView.MinimumLength">
      /// <SYNTAX>public int MinimumLength</SYNTAX>
      /// <IMPL>
      /// Implements <see cref="IConstrainableView"/>.
      /// </IMPL>
      /// </DEF>
      /// </HTMLDOC>
      public int MinimumLength
      {
         get
         {
            return _minLength;
         }
         set
         {
            if (_minLength != value)
            {
               _minLength = value;
               NotifyPropertyChanged("MinimumLength");
               UpdateConstraintIcon();
            }
         }
      }

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView.MaximumLength">
      /// <SYNTAX>public int MaximumLength</SYNTAX>
      /// <IMPL>
      /// Implements <see cref="IConstrainableView"/>.
      /// </IMPL>
      /// </DEF>
      /// </HTMLDOC>
      public int MaximumLength
      {
         get
         {
            return _maxLength;
         }
         set
         {
            if (_maxLength != value)
            {
               _maxLength = value;
               NotifyPropertyChanged("MaximumLength");
               UpdateConstraintIcon();
            }
         }
      }

      /// <summary>
      /// Prevent the userNameTextBox from receiving the context menu
      /// Main Menu and Taskbar commands do not make sense in this context
      /// </summary>
      private void TextBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
      {
         e.Handled = true;
      }

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView.ExecuteCheckBoxHandler">
      /// <SYNTAX>private void useLoggedInUserNameCheckBox_Checked(object sender, RoutedEventArgs e)</SYNTAX>
      /// <IMPL>
      /// Event Handler.  User Name checkbox handler
      /// </IMPL>
      /// <PARAM name="sender"></PARAM>
      /// <PARAM name="e"></PARAM>
      /// </DEF>
      /// </HTMLDOC>
      private void useLoggedInUserNameCheckBox_Checked(object sender, RoutedEventArgs e)
      {
         _currentUserName = userNameTextBox.Text;
         //The _content needs to be set to empty.  The user name text box will be the value of the logged in stmart card user 
         userNameTextBox.Text = String.Empty;
         _content = new BaseData("", "");
         _featureContentChanged(sender, new FeatureEventArgs<BaseData>(_content));
         //slide the pincontrol out, when it finishes, setting the userNameControl to Collapsed
         Storyboard outStoryboard = Animations.GetContentOut(userNameControl);
         outStoryboard.Completed += (s, ea) => userNameControl.Visibility = System.Windows.Visibility.Collapsed;
         outStoryboard.Begin();
      }

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView.ExecuteUncheckBoxHandler">
      /// <SYNTAX>private void useLoggedInUserNameCheckBox_Unchecked(object sender, RoutedEventArgs e)</SYNTAX>
      /// <IMPL>
      /// Event Handler.  User Name checkbox handler
      /// </IMPL>
      /// <PARAM name="sender"></PARAM>
      /// <PARAM name="e"></PARAM>
      /// </DEF>
      /// </HTMLDOC>
      private void useLoggedInUserNameCheckBox_Unchecked(object sender, RoutedEventArgs e)
      {
         if (_currentUserName.Length > 0)
         {
            userNameTextBox.Text = _currentUserName;
            _content = new BaseData(_currentUserName, _currentUserName);
            _featureContentChanged(sender, new FeatureEventArgs<BaseData>(_content));
         }

         //slide the pincontrol in
         userNameControl.Opacity = 0;
         userNameControl.Visibility = Visibility.Visible;
         Storyboard inStoryboard = Animations.GetContentIn(userNameControl);
         inStoryboard.Begin();
      }

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView.ExecuteuserNameTextBoxLostFocusHandler">
      /// <SYNTAX>private void userNameTextBox_LostFocus(object sender, RoutedEventArgs e)</SYNTAX>
      /// <IMPL>
      /// Event Handler.  userNameTextBox lost focus handler
      /// </IMPL>
      /// <PARAM name="sender"></PARAM>
      /// <PARAM name="e"></PARAM>
      /// </DEF>
      /// </HTMLDOC>
      private void userNameTextBox_LostFocus(object sender, RoutedEventArgs e)
      {
         String userName = (sender as TextBox).Text;
         Msg(LogLevel.Verbose, "User name ='{0}'", userName);
         _content = new BaseData(userName, userName);
         _featureContentChanged(sender, new FeatureEventArgs<BaseData>(_content));
      }

      /// <HTMLDOC>
      /// <DEF ns="Tortadex.PrinterExtension.Features.PrintHoldUserName.PrintHoldUserNameView.ExecuteuserNameTextBoxGotFocusHandler">
      /// <SYNTAX>private void userNameTextBox_GotFocus(object sender, RoutedEventArgs e)</SYNTAX>
      /// <IMPL>
      /// Event Handler.  userNameTextBox got focus handler
      /// </IMPL>
      /// <PARAM name="sender"></PARAM>
      /// <PARAM name="e"></PARAM>
      /// </DEF>
      /// </HTMLDOC>
      private void userNameTextBox_GotFocus(object sender, RoutedEventArgs e)
      {
         userNameTextBox.SelectAll();
      }

      protected void OnConstraintIconMouseEnter(object sender, MouseEventArgs e)
      {
         this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(true));
      }

      protected void OnConstraintIconMouseLeave(object sender, MouseEventArgs e)
      {
         this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false));
      }

      protected void OnConstraintIconKeyDown(object sender, KeyEventArgs e)
      {
         if (e != null && e.Key == Key.Space)
         {
            this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs());
         }
      }

      protected void OnConstraintIconLostFocus(object sender, RoutedEventArgs e)
      {
         this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false));
      }

      public override FrameworkElement FocusTarget
      {
         get
         {
            return this.useLoggedInUserNameCheckBox;
         }
      }

      public override FrameworkElement AlternateFocusTarget
      {
         get
         {
            return this.constraintIcon;
         }
      }

      public override FrameworkElement PopupTarget
      {
         get
         {
            return this.useLoggedInUserNameCheckBox;
         }
      }

      public override FrameworkElement VisibilityTarget
      {
         get
         {
            return this.useLoggedInUserNameCheckBox;
         }
      }
   }
}
