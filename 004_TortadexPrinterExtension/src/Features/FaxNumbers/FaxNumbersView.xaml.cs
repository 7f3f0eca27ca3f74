namespace Tortadex.PrinterExtension.Features.FaxNumbers
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Documents;
  using System.Windows.Input;
  using System.Windows.Media.Imaging;

  using Tortadex.Common.Diagnostics;
  using Tortadex.Common.Features;
  using Tortadex.Common.Resources;
  using Tortadex.PrinterExtension.Common;
  using Microsoft.Win32;
  using System.Runtime.InteropServices;

  using Tortadex.Common.Properties;
  using Tortadex.PrinterExtension.Hotkeys;

  /// <summary>
  /// Interaction logic for FaxNumbersView.xaml
  /// </summary>
  [FeatureStackId(FeatureStackId.FaxNumbers)]
  public partial class FaxNumbersView : ConstrainableView, IValidatableView, IContentFeatureView<BaseData>
  {
    #region Properties

    /// <summary>
    /// FaxNumbersErrorIcon
    /// </summary>
    public static readonly DependencyProperty FaxNumbersErrorIconProperty = DependencyProperty.Register("FaxNumbersErrorIconDesc", typeof(String), typeof(FaxNumbersView));

    /// <summary>
    /// FaxNumbersErrorText
    /// </summary>
    public static readonly DependencyProperty FaxNumbersErrorTextProperty = DependencyProperty.Register("FaxNumbersErrorText", typeof(String), typeof(FaxNumbersView));

    /// <summary>
    /// feature title
    /// </summary>
    private string _featureDisplayName;

    /// <summary>
    /// feature content
    /// </summary>
    private BaseData _content;

    /// <summary>
    /// Required PIN length
    /// </summary>
    private int _requiredPINLength = 0;
    private int _maximumPINLength = 0;
    #endregion

    private bool _isValid = false;

    /// <summary>The _pin value.</summary>
    private string _pinValue = string.Empty;
    private DCreatePhBookInterface cpi;
    private DShowPhoneBookFromXPS spi;
    private DGetPhBkContactDataFromXPS gpi;
    private DDestroyPhBookInterface dpi;
    #region Constructor

    /// <summary>
    /// The FaxNumbers view constructor.
    /// </summary>
    public FaxNumbersView()
    {
      InitializeComponent();
      this.DataContext = this;
      Loaded += FaxNumbersView_Loaded;
      buttonPhoneBook.IsEnabled = false;
    }

    private void FaxNumbersView_Loaded(object sender, RoutedEventArgs e)
    {
      FaxNumbersErrorIcon.Source = (BitmapImage)App.Current.Resources["errorIcon24Source"];
      InLineErrorIcon.Source = (BitmapImage)App.Current.Resources["errorIcon24Source"];
      maxfaxnumberlength = this.MaximumLength;
      FaxNumbersErrorIconDesc = ResourceSystem.GetString(@"ErrorIcon");
      FaxNumbersErrorText = ResourceSystem.GetString(@"FaxNumbersError");
      FaxNumbersInvalidTooltip.PlacementTarget = TextBoxCtrl;
      HotkeyManager.RegisterControl(this, HotkeyDefs.FaxNumber, @"Collection");
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Gets or sets  a value indicating whether is valid.
    /// </summary>
    public bool IsValid
    {
      get { return this._isValid; }
      set
      {
        this._isValid = value;
        this.HandleInvalidContentHelpVisibility(this._isValid);
      }
    }

    /// <summary>
    /// Method to show or hide error icons depending on the _isvalid flag.
    /// </summary>
    /// <param name="value">boolean value to check the validity</param>
    private void HandleInvalidContentHelpVisibility(bool value)
    {
      if (value == false)
      {
        if (inlineErrorMessage.Visibility != Visibility.Visible)
        {
          inlineErrorMessage.Opacity = 100;
          inlineErrorMessage.Visibility = Visibility.Visible;
        }

        if (FaxNumbersInvalidTooltip.IsOpen)
        {
          this.FaxNumbersInvalidTooltip.StaysOpen = true;
          this.FaxNumbersInvalidTooltip.IsOpen = false;
        }

        FaxNumbersInvalidTooltip.IsOpen = true;
        FaxNumbersInvalidTooltip.StaysOpen = true;
      }
      else
      {
        inlineErrorMessage.Visibility = Visibility.Hidden;
        this.FaxNumbersInvalidTooltip.StaysOpen = true;
        this.FaxNumbersInvalidTooltip.IsOpen = false;
      }
    }

    /// <summary>Return a list of constraints. This would be warning constraint Id's.</summary>
    /// <returns>List of constraint Graph Node Id's else null.</returns>
    protected override IEnumerable<long> GetWarningConstraint()
    {
      return this._content != null ? this._content.WarningHelpIds : null;
    }

    /// <summary>The text box_ context menu opening.</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    private void TextBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      // Suppress the context menu.
      e.Handled = true;
    }

    /// <summary>
    /// The pin text changed.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    private void TextBoxCtrl_TextChanged(object sender, RoutedEventArgs e)
    {
      TextBox textBox = sender as TextBox;
      var regex = new Regex(@"^[0-9,wW#;*]*$");
      char separator = ';';
      string[] Total_Fxnumbers_length = TextBoxCtrl.Text.Split(separator);

      numberoffaxnumbers = Total_Fxnumbers_length.Count(x => !string.IsNullOrEmpty(x));

      totalfaxnumberlength = dialingprefixlength * numberoffaxnumbers + textBox.Text.Length;

      if (regex.IsMatch(textBox.Text))
      {
        // Accept the text only when the total fax number length is within the maximum.
        if (totalfaxnumberlength <= maxfaxnumberlength)
        {
          IsValid = true;
          this._pinValue = textBox.Text;
          Log.Msg(LogLevel.Debug, @"FaxNumbers changed ='{0}'", this._pinValue);
          this._content = new BaseData(this._pinValue, this._pinValue);
          this.FeatureContentChanged(sender, new FeatureEventArgs<BaseData>(this._content));
          faxnumberlength = this._pinValue.Length;
          totalfaxnumberlength = dialingprefixlength * numberoffaxnumbers + faxnumberlength;
        }
        else
        {
          textBox.Text = this._content.Id;
          FaxNumbersErrorText = ResourceSystem.GetString(@"FaxNumberTotalLengthError");
          textBox.CaretIndex = textBox.Text.Length;
          faxnumberlength = this._content.Id.Length;
          string[] Total_Fxnumbers_length2 = textBox.Text.Split(separator);
          numberoffaxnumbers = Total_Fxnumbers_length2.Count(x => !string.IsNullOrEmpty(x));
          totalfaxnumberlength = dialingprefixlength * numberoffaxnumbers + faxnumberlength;
          IsValid = false;
        }
      }
      else
      {
        textBox.Text = this._content.Id;
        FaxNumbersErrorText = ResourceSystem.GetString(@"FaxNumbersError");
        textBox.CaretIndex = textBox.Text.Length;
        faxnumberlength = this._content.Id.Length;
        string[] Total_Fxnumbers_length1 = textBox.Text.Split(separator);
        numberoffaxnumbers = Total_Fxnumbers_length1.Count(x => !string.IsNullOrEmpty(x));
        totalfaxnumberlength = dialingprefixlength * numberoffaxnumbers + faxnumberlength;
        IsValid = false;
      }
    }

    /// <summary>
    /// The pin_ lost focus.
    /// </summary>
    /// <param name="sender"> The sender. </param>
    /// <param name="e"> The e. </param>
    private void TextBoxCtrl_LostFocus(object sender, RoutedEventArgs e)
    {
      inlineErrorMessage.Visibility = Visibility.Hidden;
      this.FaxNumbersInvalidTooltip.StaysOpen = true;
      this.FaxNumbersInvalidTooltip.IsOpen = false;

      var textBox = sender as TextBox;
      var pinText = textBox.Text;
      Log.Msg(LogLevel.Debug, @"FaxNumbers ='{0}'", pinText);
      this._content = new BaseData(pinText, pinText);
      FeatureContentChanged(sender, new FeatureEventArgs<BaseData>(this._content));
    }
    /// <summary>The PlusButton_OnClick</summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void PlusButton_OnClick(object sender, RoutedEventArgs e)
    {
      if (PlusButton.Content.ToString().CompareTo(@"-")==0)
      {
        TextBoxCtrl.Height = 25;
        PlusButton.Content = @"+";
      }
      else
      {
        TextBoxCtrl.Height = 170;
        PlusButton.Content = @"-";
      }

    }
    /// <summary>The PIN box_ got focus.</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    private void TextBoxCtrl_GotFocus(object sender, RoutedEventArgs e)
    {
      //// there is usability to select all the PIN text when focus moves to the PIN box.
      var textBox = sender as TextBox;
      textBox.SelectAll();
    }
    #endregion

    #region View implementation

    /// <summary>
    /// Gets or sets FaxNumbersErrorIconDesc.
    /// </summary>
    public string FaxNumbersErrorIconDesc
    {
      get { return (string)GetValue(FaxNumbersErrorIconProperty); }
      set { SetValue(FaxNumbersErrorIconProperty, value); }
    }

    /// <summary>
    /// Gets or sets FaxNumbersErrorText.
    /// </summary>
    public string FaxNumbersErrorText
    {
      get { return (string)GetValue(FaxNumbersErrorTextProperty); }
      set { SetValue(FaxNumbersErrorTextProperty, value); }
    }

    /// <summary>
    /// Gets the phone book button text.
    /// </summary>
    public string PhoneBookButtonText
    {
      get { return ResourceSystem.GetString(@"PhoneBookButtonText"); }
    }

    /// <summary>
    /// Gets collection of help ids.
    /// </summary>
    public List<object> ConstraintHelpIds
    {
      get
      {
        if (this.FeatureContent != null)
        {
          return new List<object> { this.HelpIds, this.FeatureContent.WarningHelpIds };
        }

        return new List<object> { this.HelpIds, null };
      }
    }

    /// <summary>
    /// Gets or Sets FeatureDisplayName.
    /// </summary>
    public string FeatureDisplayName
    {
      get
      {
        return this._featureDisplayName;
      }

      set
      {
        this._featureDisplayName = value;
        this.NotifyPropertyChanged(@"FeatureDisplayName");
      }
    }
    /// <summary>The modify view.</summary>
    public override void ModifyView()
    {
      string RemotePhbkDLLPath = ReadRegistryPhbkLocation();

      if (RemotePhbkDLLPath != string.Empty)
      {
        if (File.Exists(RemotePhbkDLLPath) && this.IsFeatureEnabled == true)
        {
          this.buttonPhoneBook.IsEnabled = true;
        }
        else
        {
          this.buttonPhoneBook.IsEnabled = false;
        }
      }
    }
    /// <summary>
    /// Gets or sets Feature Content.
    /// </summary>
    public BaseData FeatureContent
    {
      get
      {
        return this._content;
      }

      set
      {
        if (value != null && this._content != value)
        {
          this._content = new BaseData(value.Id, value.Id);
          Log.Msg(LogLevel.Msg, @"Fax Number = {0}", this._content.DisplayName);
          TextBoxCtrl.Text = this._content.Id;
          this.NotifyPropertyChanged(@"FeatureContent");
          this.UpdateConstraintIcon();
        }
      }
    }

    /// <summary>
    /// Event that gets triggered when the user interacts with the feature.
    /// </summary>
    public event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged = (param0, param1) => { };

    #endregion

    /// <summary>
    /// Gets or sets minimum PIN length.
    /// </summary>
    public int MinimumLength
    {
      get
      {
        return this._requiredPINLength;
      }

      set
      {
        if (this._requiredPINLength != value)
        {
          this._requiredPINLength = value;
          this.NotifyPropertyChanged(@"MinimumLength");
          this.UpdateConstraintIcon();
        }
      }
    }

    /// <summary>
    /// Gets or sets maximum PIN length.
    /// </summary>
    public int MaximumLength
    {
      get
      {
        return this._maximumPINLength;
      }

      set
      {
        // the numbers given with FeatureContent are checked against it before the view loads
        maxfaxnumberlength = value;
        if (this._maximumPINLength != value)
        {
          this._maximumPINLength = value;
          this.NotifyPropertyChanged(@"MaximumLength");
          this.UpdateConstraintIcon();
        }
      }
    }

    /// <summary>Called when [constraint icon mouse enter].</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    protected void OnConstraintIconMouseEnter(object sender, MouseEventArgs e)
    {
      this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(true));
    }

    /// <summary>Called when [constraint icon mouse leave].</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    protected void OnConstraintIconMouseLeave(object sender, MouseEventArgs e)
    {
      this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false));
    }

    /// <summary>Called when [constraint icon key down].</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    protected void OnConstraintIconKeyDown(object sender, KeyEventArgs e)
    {
      if (e != null && e.Key == Key.Space)
      {
        this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs());
      }
    }

    /// <summary>Called when [constraint icon lost focus].</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    protected void OnConstraintIconLostFocus(object sender, RoutedEventArgs e)
    {
      this.OnConstraintIconEnterLeave(sender, new ConstraintIconEventArgs(false));
    }

    public override FrameworkElement FocusTarget
    {
      get
      {
        return this.TextBoxCtrl;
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
        return this.FaxNumbersLabel;
      }
    }
    /// <summary>The h button phn bk_ click.</summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    private void buttonPhnBk_Click(object sender, RoutedEventArgs e)
    {
      Log.Enter(String.Empty);
      IntPtr dllModule = IntPtr.Zero;
      IntPtr pDir = IntPtr.Zero;

      try
      {
        bool result = false;

        int nContactLen = 100;
        IntPtr outlen = IntPtr.Zero;
        string FullPath = ReadRegistryPhbkLocation();
        if (FullPath == string.Empty)
        {
          return;
        }
        dllModule = NativeMethods.LoadLibrary(FullPath);
        if (dllModule == IntPtr.Zero)
        {
          return;
        }

        result = CreatePhoneBookInterfaces(dllModule);

        if (result == false)
        {
          return;
        }

        pDir = this.cpi();

        IntPtr pToContactBuf = IntPtr.Zero;
        result = this.spi(pDir, pToContactBuf, out outlen, false, 0, 0);

        IntPtr buffer = Marshal.AllocHGlobal(outlen.ToInt32() + 1);

        nContactLen = outlen.ToInt32();

        // copy contact data to buffer
        this.gpi(pDir, buffer, nContactLen);

        byte[] data = new byte[nContactLen];
        Marshal.Copy(buffer, data, 0, nContactLen);
        Marshal.FreeHGlobal(buffer);

        string str_number = string.Empty;
        string str_name = string.Empty;
        byte[] isize = new byte[2];

        Array.Copy(data, 0, isize, 0, isize.Length);
        Int16 loc_nVersion = BitConverter.ToInt16(isize, 0);

        Array.Copy(data, 2, isize, 0, isize.Length);
        Int16 loc_nTotal = BitConverter.ToInt16(isize, 0);

        int offset = 4;

        for (int i = 0; i < loc_nTotal; i++)
        {
          // read friendly name length
          Array.Copy(data, offset, isize, 0, isize.Length);
          Int16 namelen = BitConverter.ToInt16(isize, 0);
          offset += 2;

          // read friendly name
          byte[] destArray = new byte[namelen];
          Array.Copy(data, offset, destArray, 0, destArray.Length);
          string name = Encoding.UTF8.GetString(destArray);
          str_name = str_name + name + @";";
          offset += destArray.Length;

          // read phone number length
          Array.Copy(data, offset, isize, 0, isize.Length);
          Int16 number1 = BitConverter.ToInt16(isize, 0);
          offset += 2;

          // read phone number
          byte[] destArray1 = new byte[number1];
          Array.Copy(data, offset, destArray1, 0, destArray1.Length);
          string number = Encoding.UTF8.GetString(destArray1);
          str_number = str_number + number + @";";
          offset += destArray1.Length;
        }

        TextBoxCtrl.Text = str_number;

        this.dpi(pDir);
        pDir = IntPtr.Zero;

        NativeMethods.FreeLibrary(dllModule);
        dllModule = IntPtr.Zero;
      }
      catch (Exception ex)
      {
        if (pDir != IntPtr.Zero)
        {
          this.dpi(pDir);
          pDir = IntPtr.Zero;
        }

        if (dllModule != IntPtr.Zero)
        {
          NativeMethods.FreeLibrary(dllModule);
          dllModule = IntPtr.Zero;
        }

        Log.Exit(ex.Message);
        return;
      }

      Log.Exit(String.Empty);
    }
    /// <summary>The create phone book interfaces.</summary>
    /// <param name="dllModule">The dll module.</param>
    /// <returns>The System.Boolean.</returns>
    private bool CreatePhoneBookInterfaces(IntPtr dllModule)
    {
      Log.Enter(String.Empty);

      try
      {
        IntPtr funcaddr = NativeMethods.GetProcAddress(dllModule, @"CreatePhBookInterface");

        if (funcaddr == IntPtr.Zero)
        {
          return false;
        }

        this.cpi = (DCreatePhBookInterface)Marshal.GetDelegateForFunctionPointer(
                                          funcaddr,
                                          typeof(DCreatePhBookInterface));
        funcaddr = NativeMethods.GetProcAddress(dllModule, @"ShowPhoneBookFromXPS");

        if (funcaddr == IntPtr.Zero)
        {
          return false;
        }

        this.spi = (DShowPhoneBookFromXPS)Marshal.GetDelegateForFunctionPointer(
                                          funcaddr,
                                          typeof(DShowPhoneBookFromXPS));

        funcaddr = NativeMethods.GetProcAddress(dllModule, @"GetPhBkContactDataFromXPS");

        if (funcaddr == IntPtr.Zero)
        {
          return false;
        }

        this.gpi = (DGetPhBkContactDataFromXPS)Marshal.GetDelegateForFunctionPointer(
                                          funcaddr,
                                          typeof(DGetPhBkContactDataFromXPS));

        funcaddr = NativeMethods.GetProcAddress(dllModule, @"DestroyPhBookInterface");

        if (funcaddr == IntPtr.Zero)
        {
          return false;
        }

        this.dpi = (DDestroyPhBookInterface)Marshal.GetDelegateForFunctionPointer(
                                          funcaddr,
                                          typeof(DDestroyPhBookInterface));
      }
      catch (Exception ex)
      {
        Log.Exit(ex.Message);
        return false;
      }

      Log.Exit(String.Empty);
      return true;
    }
    /// <summary>The read registry phbk location.</summary>
    /// <returns>The System.String.</returns>
    private static string ReadRegistryPhbkLocation()
    {
      Log.Enter(string.Empty);
      string RemotephbkDLLPath = string.Empty;
      string keyPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\" + PropertyBag.GetDriverName().Split(' ')[0] + @"\Phonebook";
      try
      {
        RemotephbkDLLPath = (string)Registry.GetValue(keyPath, @"PhoneBookDLL", null);
      }
      catch (Exception ex)
      {
        Log.Exit(ex.Message);
        return string.Empty;
      }

      Log.Exit(string.Empty);
      return RemotephbkDLLPath;
    }

    /// <summary>The d create ph book interface.</summary>
    /// <returns>The System.IntPtr.</returns>
    private delegate IntPtr DCreatePhBookInterface();   // retval=CreatePhBookInterface()

    /// <summary>The d destroy phone book interface.</summary>
    /// <param name="ph">The ph.</param>
    /// <returns>The System.Double.</returns>
    private delegate double DDestroyPhBookInterface(IntPtr ph);  // retval=DestroyPhBookInterface(*ph)

    /// <summary>The d get phone book contact data from xps.</summary>
    /// <param name="ph">The ph.</param>
    /// <param name="buf">The buf.</param>
    /// <param name="cbnSize">The cbn size.</param>
    /// <returns>The System.Int32.</returns>
    private delegate Int32 DGetPhBkContactDataFromXPS(IntPtr ph, IntPtr buf, Int32 cbnSize);

    /// <summary>The d show phone book from XPS.</summary>
    /// <param name="ph">The ph.</param>
    /// <param name="pToContactBuf">The p to contact buf.</param>
    /// <param name="cbnSize">The cbn size.</param>
    /// <param name="bStandalone">The b standalone.</param>
    /// <param name="nMaxPhNumLen">The The Maximum Phone Number Length.</param>
    /// <param name="nDialPrefixLen">The The Dial Prefix Length.</param>
    /// <returns>The System.Boolean.</returns>
    private delegate Boolean DShowPhoneBookFromXPS(
                                    IntPtr ph,
                                    IntPtr pToContactBuf,
                                    out IntPtr cbnSize,
                                    Boolean bStandalone,
                                    Int32 nMaxPhNumLen,
                                    Int32 nDialPrefixLen);
  }
}
