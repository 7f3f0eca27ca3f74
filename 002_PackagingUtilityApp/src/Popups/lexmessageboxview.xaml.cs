/*
 * Shows a localized message box inside a popup window. The view only loads its XAML. The view
 * model turns an integer style into up to three buttons, each with a translated label, a return
 * code, a default flag and a margin, and picks an optional icon path. Callers construct the view
 * model with a container window, caption and message label keys and a style, then call Initialize
 * before display; until then every button stays collapsed. Pressing a button stores that button's
 * return code in ReturnCode and closes the container, while ClosePopupCommand cancels any close
 * that comes before a code is set.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.IO;
using System;
using Controls;
using System.Diagnostics.CodeAnalysis;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using System.Windows.Interop;

namespace PackagingUtility.App.Popups
{
    /// <summary>
    /// Interaction logic for SytatiaMessageBoxView.xaml
    /// </summary>
    public partial class SytatiaMessageBoxView : UserControl
    {
        public SytatiaMessageBoxView()
        {
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// State bound by the message box view; every button property is filled by
    /// ParseMessageBoxStyle, called through Initialize.
    /// </summary>
    public class SytatiaMessageBoxViewModel : ObservableObject
    {
        /// <summary>
        /// Label keys, not display text: each is passed to LocalizationModel.GetLabel to get the
        /// caption shown on a button.
        /// </summary>
        private const string sYesText_ = "LBL_YES";
        private const string sNoText_ = "LBL_NO";
        private const string sCancelText_ = "LBL_CANCEL";
        private const string sOKText_ = "LBL_OK";
        private const string sAbortText_ = "LBL_ABORT";
        private const string sRetryText_ = "LBL_RETRY";
        private const string sIgnoreText_ = "LBL_IGNORE";
        
        /// <summary>
        /// Bit flags combining a button-set value and an icon value, both decoded in
        /// ParseMessageBoxStyle.
        /// </summary>
        private int messageBoxStyle_;
        /// <summary>
        /// Caption and message hold label keys; their getters translate them on every read.
        /// </summary>
        private string containerTitle_ = "";
        private string messageContent_ = "";
        private string iconSource_ = "";
        private Visibility button1Visibility_ = Visibility.Collapsed;
        private Visibility button2Visibility_ = Visibility.Collapsed;
        private Visibility button3Visibility_ = Visibility.Collapsed;
        private string button1Content_ = "";
        private string button2Content_ = "";
        private string button3Content_ = "";
        private bool button1Default_ = false;
        private bool button2Default_ = false;
        private bool button3Default_ = false;
        /// <summary>
        /// Return codes are assigned only to buttons used by the chosen button set; the others keep
        /// 0 but are collapsed.
        /// </summary>
        private int button1ReturnCode_;
        private int button2ReturnCode_;
        private int button3ReturnCode_;
        private Thickness button1Margin_ = new Thickness();
        private Thickness button2Margin_ = new Thickness();
        private Thickness button3Margin_ = new Thickness();

        /// <summary>
        /// -1 means no button has been pressed yet; ClosePopupCommand cancels closing while it
        /// still holds -1.
        /// </summary>
        private int returnCode_ = -1;
        private PopupContainer container_;

        /// <summary>
        /// Configures no buttons; Initialize must be called after this and before the popup is
        /// shown.
        /// </summary>
        public SytatiaMessageBoxViewModel(PopupContainer container, string caption, string message, int style)
        {
            this.containerTitle_ = caption;
            this.messageContent_ = message;
            this.messageBoxStyle_ = style;
            container_ = container;
        }

        public int ReturnCode
        {
            get { return returnCode_; }
            set { returnCode_ = value; }
        }


        /// <summary>
        /// Builds a new brush on each read from res\images under the current working directory, not
        /// the executable's folder; if loading throws, the exception is swallowed and a brush with
        /// no image is returned.
        /// </summary>
        public ImageBrush BackgroundImage
        {
            get
            {
                var imgbrush = new ImageBrush();
                try
                {
                    BitmapImage bg = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "\\res\\images\\lightgreybackground.png", UriKind.Absolute));
                    imgbrush.ImageSource = bg;
                }
                catch (Exception e)
                {

                }
                return imgbrush;
            }
        }

        /// <summary>
        /// Follows the current localization, so Arabic-style RTL languages mirror the whole popup
        /// layout.
        /// </summary>
        public FlowDirection PopupFlowDirection
        {
            get
            {
                if (LocalizationModel.Current.IsRtl)
                    return FlowDirection.RightToLeft;
                else
                    return FlowDirection.LeftToRight;
            }
        }

        public string ContainerTitle
        {
            // The getter returns the translated label while the setter stores the raw key, so
            // assigning a key is what makes it display translated.
            get { return LocalizationModel.Current.GetLabel(this.containerTitle_); }
            set
            {
                this.containerTitle_ = value;
                RaisePropertyChanged("ContainerTitle");
            }
        }

        public string MessageContent
        {
            // Same key-in, translation-out behaviour as ContainerTitle.
            get { return LocalizationModel.Current.GetLabel(this.messageContent_); }
            set
            {
                this.messageContent_ = value;
                RaisePropertyChanged("MessageContent");
            }
        }

        public string IconSource
        {
            get { return this.iconSource_; }
            set
            {
                this.iconSource_ = value;
                RaisePropertyChanged("IconSource");
            }
        }

        public Visibility Button1Visibility
        {
            get { return this.button1Visibility_; }
            set
            {
                this.button1Visibility_ = value;
                RaisePropertyChanged("Button1Visibility");
            }
        }

        public Visibility Button2Visibility
        {
            get { return this.button2Visibility_; }
            set
            {
                this.button2Visibility_ = value;
                RaisePropertyChanged("Button2Visibility");
            }
        }

        public Visibility Button3Visibility
        {
            get { return this.button3Visibility_; }
            set
            {
                this.button3Visibility_ = value;
                RaisePropertyChanged("Button3Visibility");
            }
        }

        public Thickness Button1Margin
        {
            get { return this.button1Margin_; }
            set
            {
                this.button1Margin_ = value;
                RaisePropertyChanged("Button1Margin");
            }
        }

        public Thickness Button2Margin
        {
            get { return this.button2Margin_; }
            set
            {
                this.button2Margin_ = value;
                RaisePropertyChanged("Button2Margin");
            }
        }

        public Thickness Button3Margin
        {
            get { return this.button3Margin_; }
            set
            {
                this.button3Margin_ = value;
                RaisePropertyChanged("Button3Margin");
            }
        }

        public string Button1Content
        {
            get { return this.button1Content_; }
            set
            {
                this.button1Content_ = value;
                RaisePropertyChanged("Button1Content");
            }
        }

        public string Button2Content
        {
            get { return this.button2Content_; }
            set
            {
                this.button2Content_ = value;
                RaisePropertyChanged("Button2Content");
            }
        }

        public string Button3Content
        {
            get { return this.button3Content_; }
            set
            {
                this.button3Content_ = value;
                RaisePropertyChanged("Button3Content");
            }
        }

        public bool IsButton1Default
        {
            get { return this.button1Default_; }
            set
            {
                this.button1Default_ = value;
                RaisePropertyChanged("IsButton1Default");
            }
        }

        public bool IsButton2Default
        {
            get { return this.button2Default_; }
            set
            {
                this.button2Default_ = value;
                RaisePropertyChanged("IsButton2Default");
            }
        }

        public bool IsButton3Default
        {
            get { return this.button3Default_; }
            set
            {
                this.button3Default_ = value;
                RaisePropertyChanged("IsButton3Default");
            }
        }

        /// <summary>
        /// Each read creates a new RelayCommand; executing it records this button's return code and
        /// closes the container.
        /// </summary>
        public ICommand Button1ClickCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // The return code is set before Close so that ClosePopupCommand sees a value
                    // other than -1 and lets the close go ahead.
                    this.ReturnCode = button1ReturnCode_;
                    container_.Close();
                });
            }
        }

        public ICommand Button2ClickCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.ReturnCode = button2ReturnCode_;
                    container_.Close();
                });
            }
        }

        public ICommand Button3ClickCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.ReturnCode = button3ReturnCode_;
                    container_.Close();
                });
            }
        }

        public ICommand ClosePopupCommand
        {
            get
            {
                // Cancels a close request while ReturnCode is still -1; for example, after button
                // 2 of a YESNO box stores IDNO, a later close request is allowed.
                return new RelayCommand<System.ComponentModel.CancelEventArgs>((args) =>
                {
                    args.Cancel = (this.ReturnCode == -1);
                });
            }
        }
        public ICommand PopupActivatedCommand
        {
            get
            {
                return new RelayCommand<EventArgs>((args) =>
                {
                    // Gets the native handle of the container window and greys the system-menu
                    // Close item, leaving the buttons as the way to dismiss the popup.
                    WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(this.container_);
                    NativeMethods.EnableSysmenu(wih.Handle, SYSMENU.SC_CLOSE, MENUFLAGS.MF_GRAYED);
                });
            }
        }

        /// <summary>
        /// Must run once after construction; it sets the button layout, labels, return codes,
        /// default button and icon.
        /// </summary>
        public void Initialize()
        {
            this.ParseMessageBoxStyle();
        }

        /// <summary>
        /// Button sets are tested in a fixed order with (style &amp; mask) == mask, so the first
        /// set whose bits are all present in the style wins; a style matching none of them, such as
        /// 0, falls through to a single OK button.
        /// </summary>
        private void ParseMessageBoxStyle()
        {
            if ((messageBoxStyle_ & PopupMessageBoxButton.RETRYCANCEL) == PopupMessageBoxButton.RETRYCANCEL)
            {
                ChangeButtonsLayout(MultipleButtonType.TWO);
                Button1Content = LocalizationModel.Current.GetLabel(sRetryText_);
                Button2Content = LocalizationModel.Current.GetLabel(sCancelText_);
                button1ReturnCode_ = PopupMessageBoxReturnValue.IDRETRY;
                button2ReturnCode_ = PopupMessageBoxReturnValue.IDCANCEL;
                // Retry/Cancel makes Cancel the default button, so pressing Enter returns IDCANCEL
                // instead of retrying.
                this.IsButton2Default = true;
            }

            else if ((messageBoxStyle_ & PopupMessageBoxButton.YESNO) == PopupMessageBoxButton.YESNO)
            {
                ChangeButtonsLayout(MultipleButtonType.TWO);
                Button1Content = LocalizationModel.Current.GetLabel(sYesText_);
                Button2Content = LocalizationModel.Current.GetLabel(sNoText_);
                button1ReturnCode_ = PopupMessageBoxReturnValue.IDYES;
                button2ReturnCode_ = PopupMessageBoxReturnValue.IDNO;
                // Yes/No makes Yes the default button.
                this.IsButton1Default = true;
            }

            else if ((messageBoxStyle_ & PopupMessageBoxButton.YESNOCANCEL) == PopupMessageBoxButton.YESNOCANCEL)
            {
                ChangeButtonsLayout(MultipleButtonType.THREE);
                Button1Content = LocalizationModel.Current.GetLabel(sYesText_);
                Button2Content = LocalizationModel.Current.GetLabel(sNoText_);
                Button3Content = LocalizationModel.Current.GetLabel(sCancelText_);
                button1ReturnCode_ = PopupMessageBoxReturnValue.IDYES;
                button2ReturnCode_ = PopupMessageBoxReturnValue.IDNO;
                button3ReturnCode_ = PopupMessageBoxReturnValue.IDCANCEL;
                this.IsButton1Default = true;
            }

            else if ((messageBoxStyle_ & PopupMessageBoxButton.ABORTRETRYIGNORE) == PopupMessageBoxButton.ABORTRETRYIGNORE)
            {
                ChangeButtonsLayout(MultipleButtonType.THREE);
                Button1Content = LocalizationModel.Current.GetLabel(sAbortText_);
                Button2Content = LocalizationModel.Current.GetLabel(sRetryText_);
                Button3Content = LocalizationModel.Current.GetLabel(sIgnoreText_);
                button1ReturnCode_ = PopupMessageBoxReturnValue.IDABORT;
                button2ReturnCode_ = PopupMessageBoxReturnValue.IDRETRY;
                button3ReturnCode_ = PopupMessageBoxReturnValue.IDIGNORE;
                // Abort/Retry/Ignore makes Retry, the middle button, the default.
                this.IsButton2Default = true;
            }

            else if ((messageBoxStyle_ & PopupMessageBoxButton.OKCANCEL) == PopupMessageBoxButton.OKCANCEL)
            {
                ChangeButtonsLayout(MultipleButtonType.TWO);
                Button1Content = LocalizationModel.Current.GetLabel(sOKText_);
                Button2Content = LocalizationModel.Current.GetLabel(sCancelText_);
                button1ReturnCode_ = PopupMessageBoxReturnValue.IDOK;
                button2ReturnCode_ = PopupMessageBoxReturnValue.IDCANCEL;
                // OK/Cancel makes Cancel the default button.
                this.IsButton2Default = true;
            }

            else
            {
                // Fallback: only button 1 is shown, labelled OK, returning IDOK and marked as the
                // default.
                ChangeButtonsLayout(MultipleButtonType.ONE);
                Button1Content = LocalizationModel.Current.GetLabel(sOKText_);
                button1ReturnCode_ = PopupMessageBoxReturnValue.IDOK;
                this.IsButton1Default = true;
            }

            // Icon flags are checked in the order exclamation, question, hand, and the first match
            // wins; with none set, IconSource keeps its empty string.
            if ((messageBoxStyle_ & PopupMessageBoxIcon.EXCLAMATION) == PopupMessageBoxIcon.EXCLAMATION)
            {
                this.IconSource = Directory.GetCurrentDirectory() + "\\res\\images\\exclamation.png";
            }
            else if ((messageBoxStyle_ & PopupMessageBoxIcon.QUESTION) == PopupMessageBoxIcon.QUESTION)
            {
                this.IconSource = Directory.GetCurrentDirectory() + "\\res\\images\\question.png";
            }
            else if ((messageBoxStyle_ & PopupMessageBoxIcon.HAND) == PopupMessageBoxIcon.HAND)
            {
                this.IconSource = Directory.GetCurrentDirectory() + "\\res\\images\\error.png";
            }

        }

        /// <summary>
        /// Sets visibility and left margins for a button count of ONE, TWO or THREE; any other
        /// value changes nothing.
        /// </summary>
        private void ChangeButtonsLayout(int buttonCount)
        {
            if (buttonCount == MultipleButtonType.ONE)
            {
                this.Button1Visibility = Visibility.Visible;
                this.Button2Visibility = Visibility.Collapsed;
                this.Button3Visibility = Visibility.Collapsed;
                // ONE leaves the margins of buttons 2 and 3 as they are, since both are collapsed.
                this.Button1Margin = new Thickness(140, 0, 0, 0);
            }
            else if (buttonCount == MultipleButtonType.TWO)
            {
                this.Button1Visibility = Visibility.Visible;
                this.Button2Visibility = Visibility.Visible;
                this.Button3Visibility = Visibility.Collapsed;
                this.Button1Margin = new Thickness(160, 0, 0, 0);
                this.Button2Margin = new Thickness(25, 0, 0, 0);
            }
            else if (buttonCount == MultipleButtonType.THREE)
            {
                this.Button1Visibility = Visibility.Visible;
                this.Button2Visibility = Visibility.Visible;
                this.Button3Visibility = Visibility.Visible;
                // THREE does not set Button1Margin, so it keeps its current value, which is a zero
                // Thickness if no earlier layout changed it.
                this.Button2Margin = new Thickness(25, 0, 0, 0);
                this.Button3Margin = new Thickness(25, 0, 0, 0);
            }
        }
    }

    
}
