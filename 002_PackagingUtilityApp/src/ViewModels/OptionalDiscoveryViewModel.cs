/*
 * Drives the optional device-discovery page. It starts a network discovery through
 * DeviceModel.Current when the view loads and lists the devices found. It then stores the chosen
 * device as the non-printer driver's port and device before moving on. IsSearching is the shared
 * state: StartDiscovery sets it true just before Discover, and the DiscoveryCompleted handler
 * attached in the constructor sets it false. While IsSearching is true, Next, Refresh and Modify
 * Search cannot execute. The discovery request is built from the modify-search settings in
 * PackageSettingsModel and falls back to the local subnet.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using PackagingUtility.App.Popups;
using PackagingUtility.App.Services;

namespace PackagingUtility.App.ViewModels
{
    /// <summary>
    /// View Model for Optional Discovery Page
    /// </summary>
    public class OptionalDiscoveryViewModel : ViewModelBase
    {
        public OptionalDiscoveryViewModel()
        {
            // Because of this subscription, every discovery on the shared model, including the one
            // started by ViewLoaded, ends by clearing IsSearching on this instance.
            DeviceModel.Current.DiscoveryCompleted += Current_DiscoveryCompleted;
        }

        /// <summary>
        /// backing field for is searching bool value
        /// </summary>
        private bool isSearching_;

        void Current_DiscoveryCompleted(object sender, EventArgs e)
        {
            // Going through the property rather than the field raises change notification and
            // re-queries ModifySearchPopup's can-execute state.
            IsSearching = false;
        }

        /// <summary>
        /// Gets Optional DeviceData
        /// </summary>
        public ObservableCollection<DeviceInfo> DeviceData
        {
            get
            {
                // The device list is requested with the criterion string passed as shown, and the
                // returned collection is bound as is.
                return DeviceModel.Current.GetDevices("<MFP>true</MFP>");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Is Searching Enable or Disable.
        /// </summary>
        public bool IsSearching
        {
            get
            {
                return isSearching_;
            }

            set
            {
                // The field is set before notifying, so bindings and the re-queried can-execute
                // checks read the new value.
                isSearching_ = value;
                RaisePropertyChanged("IsSearching");
                (ModifySearchPopup as RelayCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets IsAdvanceSearchAvailable.
        /// </summary>
        public bool IsAdvanceSearchAvailable
        {
            get
            {
                // Advanced search is offered only while the FAX driver is selected.
                return MsiApplicationModel.Current.IsDriverSelected("FAX");
            }
        }

        /// <summary>
        /// Gets Selected Device
        /// </summary>
        public DeviceInfo SelectedDevice { get; set; }

        /// <summary>
        /// Gets -MoveNext Command
        /// </summary>
        public ICommand MoveNext
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    // Without FAX, EnableNext does not require a selection. In that case no
                    // settings are written and the wizard still advances.
                    if (SelectedDevice != null)
                    {
                        // The port is a Standard TCP/IP port named after the device's host name.
                        PortInfo portInfoObject = new PortInfo(PortTypes.STANDARD_TCP_IP);
                        portInfoObject.PortName = SelectedDevice.HostName;
                        PackageSettingsModel.Current.SetPortInfoForNonPrinterDriver(portInfoObject);
                        PackageSettingsModel.Current.SetDeviceForNonPrinterDriver(SelectedDevice);
                        // The IP address and series name are also stored under plain keys for
                        // later pages.
                        PackageSettingsModel.Current.SetValue("IPADDRESS", SelectedDevice.IpAddress);
                        PackageSettingsModel.Current.SetValue("PRINTER_NAME", SelectedDevice.SeriesName);
                    }

                    Next();
                },
                () =>
                {
                    // RelayCommand re-evaluates this whenever can-execute is re-queried, for
                    // example after IsSearching changes.
                    return EnableNext();
                });
            }
        }

        /// <summary>
        /// Gets -MovePrevious Command
        /// </summary>
        public ICommand MovePrevious
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    Previous();
                }, () => { return true; });
            }
        }

        /// <summary>
        /// Gets CancelApp Command
        /// </summary>
        public ICommand CancelApp
        {
            get
            {
                return new RelayCommand<CancelEventArgs>(
                    args => { Cancel(args);  },
                    args => { return isUserCancel_; });
            }
        }

        /// <summary>
        /// Gets CloseApp Command
        /// </summary>
        public ICommand CloseApp
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    ApplicationService.Current.End();
                }, () => { return true; });
            }
        }

       
        /// <summary>
        /// Gets AdvancedDiscovery Command
        /// </summary>
        public ICommand AdvancedDiscovery
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // Jumps straight to the advanced discovery page rather than the next page
                        // in order.
                        GotoSpecificView(ViewModelType.ADVANCED_DISCOVERY);
                    },
                    () => { return true; });
            }  
        }

        /// <summary>
        /// Gets Key DownCommand
        /// </summary>
        public ICommand KeyDownCommand
        {
            get
            {
                return new RelayCommand<System.Windows.Input.KeyEventArgs>(
                    args =>
                    {
                        // F1 opens the same help topic as HelpLaunch.
                        if (args.Key == System.Windows.Input.Key.F1)
                        {
                            ShowHelp("DISCOVERY");
                        }

                        // F5 forces a refreshed discovery like RefreshDeviceList. Unlike that
                        // command, this path does not check IsSearching.
                        if (args.Key == System.Windows.Input.Key.F5)
                        {
                            StartDiscovery(true);
                        }
                    },
                    args =>
                    {
                        return true;
                    });
            }
        }

        /// <summary>
        /// Gets HelpLaunch Command
        /// </summary>
        public ICommand HelpLaunch
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ShowHelp("DISCOVERY");
                    },
                    () => { return true; });
            }
        }

        /// <summary>
        /// Gets Select device command
        /// </summary>
        public ICommand SelectDevice
        {
            get
            {
                return new RelayCommand<System.Windows.Controls.SelectionChangedEventArgs>(
                    args =>
                    {
                        try
                        {
                            // The first newly added item becomes the selection. The as cast yields
                            // null for an item that is not a DeviceInfo.
                            SelectedDevice = args.AddedItems[0] as DeviceInfo;
                        }
                        catch (IndexOutOfRangeException)
                        {
                        }
                    });
            }
        }

        /// <summary>
        /// Gets OpenModifySearch Popup Command
        /// </summary>
        public ICommand ModifySearchPopup
        {
            get
            {
                return new RelayCommand(()=>
                    {
                        // Only a popup result of 1 starts a new refreshed discovery with the
                        // changed search settings. Any other result leaves the current list as it
                        // is.
                        int result = Popup.Instance.Show(PopupType.MODIFYSEARCH);
                        if (result == 1)
                        {
                            StartDiscovery(true);
                        }
                    },
                () =>
                {
                    // Modify Search is blocked while a discovery is running.
                    return !IsSearching;
                });
            }
        }

        /// <summary>
        /// Initiate the discovery process once view is loaded.
        /// </summary>
        public ICommand ViewLoaded
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    // The first discovery on load passes refresh as false. Later user-triggered
                    // searches pass true.
                    StartDiscovery(false);
                });
            }
        }

        /// <summary>
        /// Gets RefreshDeviceList Command
        /// </summary>
        public ICommand RefreshDeviceList
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    // Refresh runs only when no discovery is in progress.
                    StartDiscovery(true);
                }, () => { return !IsSearching; });
            }
        }

        /// <summary>
        /// Enable or disable the next button.
        /// </summary>
        /// <returns>True if button should be enabled; false if otherwise</returns>
        private bool EnableNext()
        {
            // Defaults to true, so without FAX, Next needs no selected device.
            bool enableNext = true;

            // If fax is selected then make sure minimum one device should be selected.
            if (MsiApplicationModel.Current.IsDriverSelected("FAX"))
            {
                // With FAX selected, Next requires a device to be chosen.
                enableNext = SelectedDevice != null;
            }

            // Example: FAX selected, a device chosen and a search running gives true and false,
            // which is false.
            enableNext &= !IsSearching;
            return enableNext;
        }

        /// <summary>
        /// Starts the device discovery 
        /// </summary>
        /// <param name="refresh">if set to <c>true</c> [refresh].</param>
        private void StartDiscovery(bool refresh)
        {
            // The whole discovery start runs inside an ApiLogger scope that is disposed when the
            // method leaves.
            using (ApiLogger ap=new ApiLogger())
            {
                // The selection is cleared on every search. When FAX is selected, this disables
                // Next until a device is picked again.
                SelectedDevice = null;
                string currentSettings = "";
                try
                {
                    object modifySearchType = PackageSettingsModel.Current.GetValue("MODIFY_SEARCH_TYPE");
                    // An empty stored value means no search type has been chosen yet, so the local
                    // subnet is searched.
                    if (modifySearchType.ToString() == "")
                    {
                        //Target group is 'this subnet'
                        currentSettings = XmlStringParser.set(string.Empty, "DISCOVERY_PARAMS");
                    }
                    else
                    {
                        // A value that is not a boxed RadioSelection throws InvalidCastException,
                        // which the handler below turns into a local subnet search.
                        RadioSelection selectedRadioOption = (RadioSelection)modifySearchType;
                        // A RadioSelection value not listed below leaves currentSettings as the
                        // empty string.
                        switch (selectedRadioOption)
                        {
                            case RadioSelection.DEVICE_LOCAL_SUBNET:
                                //Target group is 'this subnet'
                                currentSettings = XmlStringParser.set(string.Empty, "DISCOVERY_PARAMS");
                                break;
                            case RadioSelection.DEVICE_ADDRESS:
                                string addressName = (string)PackageSettingsModel.Current.GetValue("ADDRESS_NAME");
                                // The address goes under UnicastAddress, and that result goes
                                // under DISCOVERY_PARAMS. Appending to the empty string is the
                                // same as assigning.
                                currentSettings += XmlStringParser.set(addressName, "UnicastAddress");
                                currentSettings = XmlStringParser.set(currentSettings, "DISCOVERY_PARAMS");
                                break;
                            case RadioSelection.DEVICE_SUBNET:
                                string address = (string)PackageSettingsModel.Current.GetValue("ADDRESS_NAME");
                                string subnet = (string)PackageSettingsModel.Current.GetValue("SUBNET_NAME");
                                currentSettings += XmlStringParser.set(string.Format("{0}:{1};", address, subnet), "RemoteSubnets");
                                currentSettings = XmlStringParser.set(currentSettings, "DISCOVERY_PARAMS");
                                break;
                        }
                    }
                }
                catch (System.InvalidCastException)
                {
                    //Fall back to a local subnet search
                    Logger.Current.Error("Cast is not valid, defaulting to local subnet");
                    // The fallback builds the same empty DISCOVERY_PARAMS as the local subnet
                    // case.
                    currentSettings = XmlStringParser.set(string.Empty, "DISCOVERY_PARAMS");
                }

                // IsSearching is set before Discover. If completion were raised synchronously, its
                // reset to false would otherwise be overwritten by true afterwards.
                IsSearching = true;
                // The refresh flag passes through unchanged to the model.
                DeviceModel.Current.Discover(currentSettings, refresh);
            }
           
        }
       

       
    }
}
