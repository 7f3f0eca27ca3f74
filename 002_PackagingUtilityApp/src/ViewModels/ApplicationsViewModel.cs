/*
 * Backs the application-selection page. It lists the optional applications from
 * MsiApplicationModel, keeps a Select All checkbox in step with the individual selections, and
 * records in TRAVEL_PRINT_APP_SELECTED whether any selected app is of type TRAVELPRINT. The
 * SelectAll setter and the AppSelectedChanged handler update each other, and selectAllInProgress_
 * keeps the handler from recounting while a bulk change runs. MoveNext decides, in APPS_ONLY mode,
 * whether the optional discovery step is skipped. When SILENT_INSTALL is set it warns about apps
 * needing .NET, then prepares printer data for a non-printer driver and navigates on.
 */
using GalaSoft.MvvmLight.Command;
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using PackagingUtility.App.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PackagingUtility.App.Converters;
using PackagingUtility.App.Popups;

namespace PackagingUtility.App.ViewModels
{
    public class ApplicationsViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Checkbox state, changed only through the SelectAll setter.
        /// </summary>
        private bool selectAll_;
        /// <summary>
        /// True only while the SelectAll setter is changing selections in bulk; while it is set,
        /// MsiAppModel_AppSelectedChanged skips its recount.
        /// </summary>
        private bool selectAllInProgress_;

        #endregion
        #region Constructor / Destructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ApplicationsViewModel()
            : base()
        {
            // Every selection change reported by the model reaches MsiAppModel_AppSelectedChanged,
            // which keeps SelectAll and the travel-print flag current.
            MsiApplicationModel.Current.AppSelectedChanged += new EventHandler(
                    MsiAppModel_AppSelectedChanged);
        }

        #endregion

        # region Properties

        /// <summary>
        /// Applications to show
        /// </summary>
        public List<MsiApplicationInfo> Applications
        {
            get
            {
                return MsiApplicationModel.Current.GetAvailableApplications();
            }
        }

        /// <summary>
        /// State of "Select All" checkbox
        /// </summary>
        public bool SelectAll
        {
            get { return selectAll_; }
            set
            {
                // Assigning the current value does nothing, so the handler can assign SelectAll
                // after each change without starting a bulk selection.
                if (selectAll_ != value)
                {
                    selectAll_ = value;
                    selectAllInProgress_ = true;

                    // Counted before any change, so the unchecking branch can tell whether every
                    // app was selected when the box was cleared.
                    int numberOfApps = MsiApplicationModel.Current.GetSelectedOptionalApps().Count();
                    if (selectAll_)
                    {
                        // Checking the box selects all applications, then sets
                        // TRAVEL_PRINT_APP_SELECTED if any now-selected app has AppType
                        // TRAVELPRINT. The flag is not cleared here when none has that type.
                        MsiApplicationModel.Current.SelectAllApplications(true);
                        var selectedApps = MsiApplicationModel.Current.GetSelectedOptionalApps();
                        foreach (MsiApplicationInfo app in selectedApps)
                        {
                            if (app.AppType != null
                                && app.AppType.Equals("TRAVELPRINT"))
                            {
                                    // Wisker 23897 Optional TravelPrint Solution-Remove Print to File port
                                    PackageSettingsModel.Current.SetValue("TRAVEL_PRINT_APP_SELECTED", true);
                                    break;
                            }
                        }
                    }
                    else if (numberOfApps == Applications.Count && !selectAll_)
                    {
                        MsiApplicationModel.Current.SelectAllApplications(false);
                        // Wisker 23897 Optional TravelPrint Solution-Remove Print to File port
                        PackageSettingsModel.Current.SetValue("TRAVEL_PRINT_APP_SELECTED", false);
                    }
                    
                    selectAllInProgress_ = false;
                    // Raised after the bulk change, so the checkbox reflects the final state.
                    RaisePropertyChanged("SelectAll");
                }
            }
        }

        #endregion
        #region Instance Methods

        /// <summary>
        /// Handle the Layout for the application you have selected
        /// </summary>
        void MsiAppModel_AppSelectedChanged(object sender, EventArgs e)
        {
            // The recount is skipped during a bulk change from SelectAll, which handles the
            // checkbox and travel-print flag itself.
            if (!selectAllInProgress_)
            {
                var selectedApps = MsiApplicationModel.Current.GetSelectedOptionalApps();
                // The box is checked only when every available app is selected. An unchanged value
                // is ignored by the setter, and checking when all are already selected only
                // reselects them.
                if (selectedApps.Count() == Applications.Count)
                {
                    SelectAll = true;
                }
                else
                {
                    SelectAll = false;
                }

                // Wisker 23897 Optional TravelPrint Solution-Remove Print to File port
                // TRAVEL_PRINT_APP_SELECTED should be false if user deselects travel print check box

                PackageSettingsModel.Current.SetValue("TRAVEL_PRINT_APP_SELECTED", false);
                // The flag was just reset to false and is set back to true on the first
                // TRAVELPRINT app found, so deselecting that app clears it.
                foreach (MsiApplicationInfo app in selectedApps)
                {
                    if (app.AppType != null
                        && app.AppType.Equals("TRAVELPRINT"))
                    {
                        PackageSettingsModel.Current.SetValue("TRAVEL_PRINT_APP_SELECTED", true);
                        break;
                    }
                }
            }
            // Wisker 26533: [STAB]DCU is being enabled after unselecting printService component/Compo
            // We should always refresh the "Next" button enabled state.
            ((RelayCommand)MoveNext).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Check if any of the optional apps selected needs discovery
        /// </summary>
        private bool CheckDiscoveryRequired()
        {
            // ORs IsDiscoveryRequired over the selected optional apps; with none selected, the
            // result is false.
            bool IsDiscoveryRequired = false;
            IEnumerable<MsiApplicationInfo> appInfoList =
                MsiApplicationModel.Current.GetSelectedOptionalApps();
            foreach (MsiApplicationInfo app in appInfoList)
            {
                IsDiscoveryRequired |= app.IsDiscoveryRequired;
            }
            return IsDiscoveryRequired;
        }

        /// <summary>
        /// Check if any of the the application having dot net dependency
        /// User will be warned with Popup message if there is one.
        /// </summary>
        /// <returns>true, if user selects yes to Pop-Up </returns>
        private bool CheckForDotNetRequirement()
        {
            // Collects one Application element per selected app that needs .NET; the popup is
            // shown only if at least one is found.
            string applicationList = "";
            bool isNextChosen = true;

            IEnumerable<MsiApplicationInfo> AppList = GetSelectedAppList();
            foreach (MsiApplicationInfo app in AppList)
            {
                if (app.IsDotNetRequired)
                {
                    // build the requisite info
                    applicationList
                        += XmlStringParser.set(app.ProductName, "Application");
                }
            }
            if (applicationList.Length > 0)
            {
                isNextChosen = ShowDotNetWarningPopUp(applicationList);
            }
            else
            {
                // With no .NET-dependent app the method returns false, which MoveNext treats as
                // clear to proceed.
                isNextChosen = false;
            }
            return isNextChosen;
        }

        /// <summary>
        /// Shows DotNet Warning Popup
        /// </summary>
        /// <param name="xmlApplicationInfo"></param>
        /// <returns></returns>
        private bool ShowDotNetWarningPopUp(string xmlApplicationInfo)
        {
            bool isNextChosen = true;
            xmlApplicationInfo = XmlStringParser.set(xmlApplicationInfo, "Application_list");
            string xmlReturnValue = "";
                int ret = Popup.Instance.Show(PopupType.DOTNET_WARNING, xmlApplicationInfo, ref xmlReturnValue);
            
            // A popup return of 1 maps to false, letting MoveNext continue; any other return gives
            // true, and MoveNext stays on this page.
            if (ret == 1)
            {
                isNextChosen = false;
            }
            return isNextChosen;
        }

        private IEnumerable<MsiApplicationInfo> GetSelectedAppList()
        {
            IEnumerable<MsiApplicationInfo> AppList =
                MsiApplicationModel.Current.GetSelectedOptionalApps();

            // Eliminate Duplicates
            DistinctConverter converter = new DistinctConverter();
            return converter.Convert(AppList, typeof(IEnumerable<MsiApplicationInfo>), null, null)
                    as IEnumerable<MsiApplicationInfo>;
        }

        #endregion
        #region Commands

        /// <summary>
        /// Command to toggle an application based on selection
        /// </summary>
        public ICommand SelectApplication
        {
            get
            {
                return new RelayCommand<MsiApplicationInfo>(
                    (args) =>
                    {
                        try
                        {
                            // Flips the app's current selection by product name. Any exception,
                            // including one from a null argument, is swallowed.
                            MsiApplicationModel.Current.SelectApplicationByName(
                                args.ProductName, !args.IsAppSelected);
                        }
                        catch (Exception)
                        {
                            //Added catch block with empty statement body, since this is not expecting
                            //any exception to be caught.
                        }
                    });
            }
        }

        public ICommand MoveNext
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // In APPS_ONLY mode the optional discovery step is kept (Skip with false)
                        // only when a selected app needs discovery and HIDE_DISCOVERY is not
                        // stored as false; a missing setting counts as not false. Otherwise the
                        // step is skipped.
                        if ((PackageSettingsModel.Current.GetValue("APPS_ONLY") as bool?) == true)
                        {
                            if (CheckDiscoveryRequired()
                                && (PackageSettingsModel.Current.GetValue(
                                        "HIDE_DISCOVERY") as bool?) != false)
                            {
                                WorkFlowModel.Current.Skip(
                                    ViewModelType.OPTIONAL_DISCOVERY, false);
                            }
                            else
                            {
                                WorkFlowModel.Current.Skip(
                                    ViewModelType.OPTIONAL_DISCOVERY, true);
                            }
                        }
                        // With silent install on, the .NET check can hold the user on this page;
                        // without it, the page always prepares the printer info and moves on.
                        if ((PackageSettingsModel.Current.GetValue(
                                "SILENT_INSTALL") as bool?) == true)
                        {
                            if (!CheckForDotNetRequirement())
                            {
                                //Creates a Portinfo, with opted "Driver Only Manufacturer"
                                PackageSettingsModel.Current.PreparePrinterInfoForNonPrinterDriver();
                                Next();
                            }
                        }
                        else
                        {
                            //Creates a Portinfo, with opted "Driver Only Manufacturer"
                            PackageSettingsModel.Current.PreparePrinterInfoForNonPrinterDriver();
                            Next();
                        }
                    },
                    () =>
                    {
                        // In APPS_ONLY mode Next needs at least one selected application;
                        // otherwise it needs at least one printer in the list.
                        if ((bool)(PackageSettingsModel.Current.GetValue("APPS_ONLY")))
                        {
                            return MsiApplicationModel.Current.IsApplicationsSelected;
                        }
                        else
                        {
                            return PackageSettingsModel.Current.HasPrinters;
                        }
                    });
            }
        }

        public ICommand MovePrevious
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // Delegates to ViewModelBase.Previous, which shuts the application down if
                        // back navigation fails.
                        Previous();
                    },
                    () => { return true; });
            }
        }

        public ICommand CancelApp
        {
            get
            {
                return new RelayCommand<CancelEventArgs>(
                    (args) =>
                    {
                        // ViewModelBase.Cancel asks for confirmation and vetoes the close through
                        // args when the user declines.
                        Cancel(args);
                    },
                    (args) => { return isUserCancel_; });
            }
        }

        public ICommand CloseApp
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ApplicationService.Current.End();
                    },
                    () => { return true; });
            }
        }

        #endregion
    }
}
