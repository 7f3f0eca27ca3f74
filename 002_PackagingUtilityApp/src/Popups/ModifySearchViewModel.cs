/*
 * Backs the modify-search popup. The user picks one of three search modes through the radio
 * commands, which only set radioSelection_, and fills in either an address or an address plus a
 * subnet mask. The IDataErrorInfo indexer returns a localized message for each field and also sets
 * the shared isConfigValid_ flag, which CheckOKEnable combines with its own per-mode checks to
 * enable OK. OK writes the chosen mode and its fields to PackageSettingsModel. OK and both cancel
 * commands set ReturnCode before closing the container, because ClosePopupCommand cancels any
 * close while the code is still -1. Popup.Show reads ReturnCode and OutParams after the dialog
 * returns.
 */
using System;
using Popup = System.Windows.Controls.Primitives.Popup;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using PackagingUtility.App.Services;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;
using System.Windows.Interop;
using System.ComponentModel;

namespace PackagingUtility.App.Popups
{
    /// <summary>
    /// MODIFY SEARCH VIEWMODEL
    /// </summary>
    public class ModifySearchViewModel : ObservableObject, IDataErrorInfo, IPopupViewModel
    {
        #region LABELS

        /// <summary>
        /// Label key passed to LocalizationModel to get the window title.
        /// </summary>
        private const string modifySearchTitle_         = "LBL_MODIFY_SEARCH_TITLE";

        #endregion LABELS

        #region CONSTRUCTORS
        /// <summary>
        /// Popup.Show creates this class through Activator.CreateInstance with a PopupContainer and
        /// a string, so this exact signature is required. The container is kept so the commands can
        /// close it and get its window handle.
        /// </summary>
        public ModifySearchViewModel(PopupContainer container, string param)
        {
            container_ = container;
        }
        #endregion CONSTRUCTORS

        #region PROPERTIES

        /// <summary>
        /// BACKGROUNDIMAGE
        /// </summary>
        public ImageBrush BackgroundImage
        {
            // Builds a new brush on every read. The path is built from the current working
            // directory, so the image is found only when the process runs from the folder that
            // holds res\images. If building the image throws, the catch returns the brush without
            // an image source, and the popup shows no background instead of failing.
            get
            {
                var image                               = new ImageBrush();

                try
                {
                    var imagesource                     = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "\\res\\images\\lightgreybackground.png", UriKind.Absolute));
                    image.ImageSource                   = imagesource;
                }
                catch (Exception)
                {
                }

                return image;
            }
        }

        /// <summary>
        /// CONTAINERTITLE
        /// </summary>
        public string ContainerTitle
        {
            get
            {
                // Resolved on each read, so the text follows whatever language LocalizationModel
                // currently has loaded.
                return LocalizationModel.Current.GetLabel(modifySearchTitle_);
            }
        }

        /// <summary>
        /// LocalAddress holds the IP or host name for the single-device mode, while RemoteAddress
        /// and RemoteSubNetMask are used together for the remote-subnet mode. All three start
        /// empty, so the indexer reports no error while CheckOKEnable keeps OK disabled until text
        /// is entered.
        /// </summary>
        string localAddress_ = "";
        public string LocalAddress 
        {
            get { return localAddress_; }
            set { localAddress_ = value; }
        }
        string remoteAddress_ = "";
        public string RemoteAddress 
        {
            get { return remoteAddress_; }
            set { remoteAddress_ = value; }
        }
        string remoteSubnetMask_ = "";
        public string RemoteSubNetMask 
        {
            get { return remoteSubnetMask_; }
            set { remoteSubnetMask_ = value; }
        }

        const string hostNameRegex_ = @"^(([a-zA-Z0-9]|[a-zA-Z0-9][a-zA-Z0-9\-]*[a-zA-Z0-9])\.)*([A-Za-z0-9]|[A-Za-z0-9][A-Za-z0-9\-]*[A-Za-z0-9])$";
        /// <summary>
        /// Current search mode. It starts at the local-subnet mode, for which OK is enabled without
        /// any input.
        /// </summary>
        RadioSelection radioSelection_ = RadioSelection.DEVICE_LOCAL_SUBNET;

        private bool CheckOKEnable()
        {
            bool bEnable = false;
            if (radioSelection_ == RadioSelection.DEVICE_LOCAL_SUBNET)
            {
                isConfigValid_ = true;
                bEnable = true;
            }
            else if (radioSelection_ == RadioSelection.DEVICE_ADDRESS)
            {
                // Calling the indexer here re-validates LocalAddress and refreshes isConfigValid_
                // before the final combination.
                if (LocalAddress.Length != 0 && this["LocalAddress"].Length == 0)
                {
                    bEnable = true;
                }
            }
            else if (radioSelection_ == RadioSelection.DEVICE_SUBNET)
            {
                if (RemoteAddress.Length != 0 && RemoteSubNetMask.Length != 0 && this["RemoteAddress"].Length == 0 && this["RemoteSubNetMask"].Length == 0)
                {
                    bEnable = true;
                }
            }
            // isConfigValid_ holds whatever the most recent indexer call set, whichever field that
            // call checked, so it can still veto a mode whose own checks passed.
            bEnable = bEnable && isConfigValid_;

            return bEnable;
        }
        #endregion PROPERTIES

        #region FUNCTIONS



        #endregion FUNCTIONS

        #region COMMANDS

        public ICommand PopupActivatedCommand
        {
            get
            {
                // Running on activation means the window has been created, so WindowInteropHelper
                // yields a real handle rather than zero. That handle and SC_CLOSE are passed to
                // NativeMethods.EnableSysmenu.
                return new RelayCommand<EventArgs>((args) =>
                {
                    NativeMethods.EnableSysmenu(new WindowInteropHelper(container_).Handle, NativeMethods.SC_CLOSE, 1); 
                    return;
                });
            }
        }



        public ICommand ClosePopupCommand
        {
            get
            {
                return new RelayCommand<CancelEventArgs>((args) =>
                {
                    // Cancels any close attempt made before a command has set a return code. OK,
                    // Cancel and CancelOnEsc all set the code first, which lets their own Close
                    // calls go through.
                    args.Cancel = returnCode_ == -1 ? true : false;
                });
            }
        }

        #region Radio buttons

        /// <summary>
        /// Each radio command only records the mode and keeps the text already entered. Which
        /// fields OK saves depends solely on the mode at the moment OK runs.
        /// </summary>
        public ICommand SelectLocalSubnet
        {
            get
            {
                return new RelayCommand(() =>
                {
                    radioSelection_ = RadioSelection.DEVICE_LOCAL_SUBNET;
                    return;

                },
                () =>
                {
                    return true;
                });
            }
        }

        public ICommand SelectLocalAddress
        {
            get
            {
                return new RelayCommand(() =>
                {
                    radioSelection_ = RadioSelection.DEVICE_ADDRESS;
                    return;

                },
                () =>
                {
                    return true;
                });
            }
        }

        public ICommand SelectRemoteSubnet
        {
            get
            {
                return new RelayCommand(() =>
                {
                    radioSelection_ = RadioSelection.DEVICE_SUBNET;
                    return;

                },
                () =>
                {
                    return true;
                });
            }
        }

        #endregion Radio buttons

        #region OK / CANCEL

        public ICommand OK
        {
            get
            {
                // Saves only the fields of the selected mode. For example, in address mode
                // ADDRESS_NAME receives LocalAddress and SUBNET_NAME is left as it was. If the
                // settings model throws, the exception is swallowed before returnCode_ is set, so
                // the popup stays open with code -1.
                return new RelayCommand(() =>
                {
                    try
                    {
                        if (radioSelection_ == RadioSelection.DEVICE_LOCAL_SUBNET)
                        {
                            PackageSettingsModel.Current.SetValue("MODIFY_SEARCH_TYPE", radioSelection_);
                        }
                        else if (radioSelection_ == RadioSelection.DEVICE_ADDRESS)
                        {
                            PackageSettingsModel.Current.SetValue("MODIFY_SEARCH_TYPE", radioSelection_);
                            PackageSettingsModel.Current.SetValue("ADDRESS_NAME", localAddress_);
                        }
                        else if (radioSelection_ == RadioSelection.DEVICE_SUBNET)
                        {
                            PackageSettingsModel.Current.SetValue("MODIFY_SEARCH_TYPE", radioSelection_);
                            PackageSettingsModel.Current.SetValue("ADDRESS_NAME", remoteAddress_);
                            PackageSettingsModel.Current.SetValue("SUBNET_NAME", remoteSubnetMask_);
                        }
                        
                        // The code must be set before Close, because ClosePopupCommand cancels
                        // closing while it is still -1.
                        returnCode_ = PopupConstants.IDOK;
                        container_.Close();

                    }
                    catch (Exception)
                    {
                    }
                    return;
                },
                () =>
                {
                    // CanExecute delegates to CheckOKEnable, which re-runs field validation as a
                    // side effect.
                    return CheckOKEnable();
                });
            }
        }

        /// <summary>
        /// Cancel and CancelOnEsc perform identical steps: they set IDCANCEL and then close, and
        /// nothing is written to the settings.
        /// </summary>
        public ICommand Cancel
        {
            get
            {
                return new RelayCommand(() =>
                {
                    returnCode_ = PopupConstants.IDCANCEL;
                    container_.Close();
                    return;
                },
                () =>
                {
                    return true;
                });
            }
        }

        public ICommand CancelOnEsc
        {
            get
            {
                return new RelayCommand(() =>
                {
                    returnCode_ = PopupConstants.IDCANCEL;
                    container_.Close();
                    return;
                },
                () =>
                {
                    return true;
                });
            }
        }

        #endregion OK / CANCEL
        /// <summary>
        /// A WPF FlowDirection, used by the view for compliance (i.e. Farsi)
        /// </summary>
        public FlowDirection PopupFlowDirection
        {
            get
            {
                // Right-to-left only when the loaded language reports IsRtl as true; otherwise
                // left-to-right.
                if (LocalizationModel.Current.IsRtl == true)
                {
                    return FlowDirection.RightToLeft;
                }
                else
                {
                    return FlowDirection.LeftToRight;
                }
            }
        }    


        #endregion COMMANDS

        public string Error
        {
            get
            {
                // The object-level error is always empty; all messages come from the per-field
                // indexer.
                return "";
            }
        }
        /// <summary>
        /// A single flag shared by all three fields. Each indexer call overwrites it with the
        /// result for the field it checked, and the local-subnet branch of CheckOKEnable resets it
        /// to true.
        /// </summary>
        bool isConfigValid_ = true;
        /// <summary>
        /// Returns a localized message for the named field, or an empty string. Unknown names
        /// return empty and leave isConfigValid_ unchanged. Empty input counts as valid here, so a
        /// blank field shows no error; CheckOKEnable refuses empty fields separately.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                switch (columnName)
                {
                    case ("LocalAddress"):
                        // The length limit is checked first, so a 300-character entry gets the
                        // length message without the format check. Within the limit, either an IP
                        // or a host name accepted by Utility passes.
                        if (LocalAddress.Length > 255)
                        {
                            isConfigValid_ = false;
                            result = LocalizationModel.Current.GetLabel("MSG_HOSTNAME_LIMIT");
                        }
                        else
                        {
                            if (LocalAddress.Length == 0 || Utility.IsValidIp(LocalAddress) == true || Utility.IsValidHostName(LocalAddress)== true)
                            {
                                isConfigValid_ = true;
                                result = string.Empty;
                            }
                            else
                            {
                                isConfigValid_ = false;
                                result = LocalizationModel.Current.GetLabel("MSG_INVALID_IPHOST_NAME");
                            }
                        }
                        break;
                    case ("RemoteAddress"):
                        // The remote address and the mask each allow up to 45 characters and
                        // accept only what Utility.IsValidIp accepts, so host names are rejected.
                        if (RemoteAddress.Length > 45)
                        {
                            isConfigValid_ = false;
                            result = LocalizationModel.Current.GetLabel("MSG_IP_LIMIT");
                        }
                        else
                        {
                            if (RemoteAddress.Length == 0 || Utility.IsValidIp(RemoteAddress) == true)
                            {
                                isConfigValid_ = true;
                                result = string.Empty;
                            }
                            else
                            {
                                isConfigValid_ = false;
                                result = LocalizationModel.Current.GetLabel("MSG_INVALID_IP");
                            }
                        }
                        break;
                    case ("RemoteSubNetMask"):
                        if (RemoteSubNetMask.Length > 45)
                        {
                            isConfigValid_ = false;
                            result = LocalizationModel.Current.GetLabel("MSG_SUBNET_LIMIT");
                        }
                        else
                        {
                            if (RemoteSubNetMask.Length == 0 || Utility.IsValidIp(RemoteSubNetMask) == true)
                            {
                                isConfigValid_ = true;
                                result = string.Empty;
                            }
                            else
                            {
                                isConfigValid_ = false;
                                result = LocalizationModel.Current.GetLabel("MSG_INVALID_SUBNET");
                            }
                        }
                        break;
                    default:
                        break;
                }

                return result;
            }
        }

        #region IPopupViewModel
        PopupContainer container_;

        /// <summary>
        /// -1 marks that no command has chosen a result yet. OK sets IDOK, the cancel commands set
        /// IDCANCEL, and Popup.Show returns this value after the dialog ends.
        /// </summary>
        int returnCode_ = -1;
        public int ReturnCode 
        {
            get { return returnCode_; }
            set { returnCode_ = value; }
        }
        /// <summary>
        /// Nothing is passed back here: the getter returns empty and the setter discards its value,
        /// so the chosen values reach callers only through the settings model.
        /// </summary>
        public string OutParams
        {
            get
            {
                return "";
            }
            set
            {

            }
        }
        public PopupType Type { get { return PopupType.MODIFYSEARCH; }}
        /// <summary>
        /// Popup.SetPopupLocation reads Height and Width to centre the window over its owner.
        /// </summary>
        public double Height 
        {
            get { return PopupConstants.MODIFYSEARCH_HEIGHT; }
        }
        public double Width
        {
            get { return PopupConstants.MODIFYSEARCH_WIDTH; }
        }
        #endregion IPopupViewModel

    }
}
