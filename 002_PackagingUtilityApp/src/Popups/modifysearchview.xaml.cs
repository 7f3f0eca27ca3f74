/*
 * Lets the user pick a manufacturer in a popup. The view only loads its XAML. The view model
 * preselects the manufacturer named by the DEFAULT_MANUFACTURER config value and tracks list
 * selection changes in SelectedManufacturer. Its OK command is enabled only when a manufacturer is
 * selected; it saves that choice to the configuration, writes "name:OemByte" to the MANUFACTURERS
 * package setting, sets ReturnCode to IDOK and closes the container.
 */
using System;
using System.Collections.Generic;

using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.IO;
using GalaSoft.MvvmLight;

namespace PackagingUtility.App.Popups
{
    /// <summary>
    /// Interaction logic for ModifySearchView.xaml
    /// </summary>
    public partial class ModifySearchView : System.Windows.Controls.UserControl
    {
        public ModifySearchView()
        {
            this.InitializeComponent();
        }
    }

    public class SelectManufacturerViewModel : ObservableObject, IPopupViewModel
    {
        private const string selectManufacturerTitle_ = "LBL_WINDOW_TITLE";

        private PopupContainer container_;
        /// <summary>
        /// -1 until OK completes; a failed OK leaves it at -1.
        /// </summary>
        private int returnCode_ = -1;
        private string outparam_ = "";


        public SelectManufacturerViewModel(PopupContainer container, string inParam)
        {
            this.container_ = container;
            SetDefaultManufacturer();
        }

        /// <summary>
        /// If no manufacturer's name equals the configured default, Find returns null,
        /// SelectedManufacturer stays null and OK remains disabled.
        /// </summary>
        private void SetDefaultManufacturer()
        {
            string defaultManufacturer = ConfigDataModel.Current.GetValue("DEFAULT_MANUFACTURER");
            try
            {
                this.SelectedManufacturer = this.Manufacturers.Find(manuf => manuf.ManufacturerName.Equals(defaultManufacturer));
            }
            catch (System.ArgumentNullException)
            {
            }
        }

        /// <summary>
        /// Same behaviour as the message box background: a new brush on each read, empty if loading
        /// throws.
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
        /// Auto-property that raises no PropertyChanged, so setting it in code does not update
        /// bindings.
        /// </summary>
        public ManufacturerInfo SelectedManufacturer
        {
            get;
            set;
        }

        /// <summary>
        /// Asks ConfigDataModel for the list on every read, so the default lookup and the bound
        /// list both use whatever that call returns at the time.
        /// </summary>
        public List<ManufacturerInfo> Manufacturers
        {
            get { return ConfigDataModel.Current.GetManufacturerList(); }
        }

        public string ContainerTitle
        {
            get { return LocalizationModel.Current.GetLabel(selectManufacturerTitle_); }
        }

        public ICommand SelectManufacturer
        {
            get
            {
                return new RelayCommand<SelectionChangedEventArgs>((args) =>
                    {
                        try
                        {
                            // Takes the first newly selected item; an item that is not a
                            // ManufacturerInfo makes the selection null, which disables OK.
                            this.SelectedManufacturer = args.AddedItems[0] as ManufacturerInfo;
                        }
                        catch (IndexOutOfRangeException)
                        {
                        }
                    });
            }
        }

        public ICommand PopupActivatedCommand
        {
            get
            {
                return new RelayCommand<EventArgs>((args) =>
                {
                    System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(this.container_);
                    NativeMethods.EnableSysmenu(wih.Handle, SYSMENU.SC_CLOSE, MENUFLAGS.MF_GRAYED);
                });
            }
        }

        /// <summary>
        /// Steps run in this order: save to config, write the setting, set IDOK, close. For name
        /// "Alpha" with OemByte 12, MANUFACTURERS becomes "Alpha:12". Any exception is swallowed,
        /// leaving the popup open with ReturnCode -1 and keeping any steps that already ran.
        /// </summary>
        public ICommand OK
        {
            get
            {
                return new RelayCommand(() =>
                    {
                        try
                        {
                            ConfigDataModel.Current.SetSelectedManufacturer(this.SelectedManufacturer);
                            //Populate the MANUFACTURERS property
                            String mfg = String.Format("{0}:{1}", this.SelectedManufacturer.ManufacturerName, this.SelectedManufacturer.OemByte);
                            PackageSettingsModel.Current.SetValue("MANUFACTURERS", mfg);
                            this.returnCode_ = PopupMessageBoxReturnValue.IDOK;
                            container_.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }, () => { return this.SelectedManufacturer != null; });
            }
        }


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


        public int ReturnCode
        {
            get { return this.returnCode_; }
            set { this.returnCode_ = value; }
        }

        public string OutParams
        {
            get { return this.outparam_; }
            set { this.outparam_ = value; }
        }

        /// <summary>
        /// Type, Height and Width return fixed constants that identify and size this popup through
        /// IPopupViewModel.
        /// </summary>
        public PopupType Type
        {
            get { return PopupType.SELECT_MANUFACTURER; }
        }

        public double Height
        {
            get { return PopupConstants.SELECT_MANUFACTURER_HEIGHT; }
        }

        public double Width
        {
            get { return PopupConstants.SELECT_MANUFACTURER_WIDTH; }
        }
    }
}
