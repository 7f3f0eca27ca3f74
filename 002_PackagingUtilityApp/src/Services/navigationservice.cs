/*
 * Moves the main window between workflow pages by replacing its DataContext. Each ViewModelType
 * maps to a class that is resolved through ServiceLocator. NavigateNext and NavigateBack ask
 * WorkFlowModel for the next or previous view and step over views marked as skipped. NavigateTo
 * jumps straight to a given view and records it as WorkFlowModel's current view. Each method
 * returns false when no view model is found or the DataContext cannot be set.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;
using System.Windows;
using PackagingUtility.App.Common;
using PackagingUtility.App.ViewModels;
using PackagingUtility.App.Models;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Interop;

namespace PackagingUtility.App.Services
{   
    public class NavigationService
    {
        private static NavigationService instance_ = null;
        private static readonly object lockObj_ = new object();

        /// <summary>
        /// Captured once in the constructor. If MainWindow is not set at that moment, this stays
        /// null, and each later navigation returns false through the caught exception.
        /// </summary>
        private Window mainContainer_;
        Dictionary<ViewModelType, Type> vmTypeMap_ = new Dictionary<ViewModelType, Type>();
        private NavigationService()
        {
            // Failures here are swallowed, so the singleton is still created.
            try
            {
                CreateVMTypeMap();
                mainContainer_ = Application.Current.MainWindow;
            }
            catch (Exception)
            {
            }
        }

        private void CreateVMTypeMap()
        {
            vmTypeMap_[ViewModelType.START] = typeof(StartViewModel);
            vmTypeMap_[ViewModelType.LICENSE] = typeof(LicenseViewModel);
            vmTypeMap_[ViewModelType.CONFIGURE] = typeof(ConfigureViewModel);
            vmTypeMap_[ViewModelType.CORE_DISCOVERY] = typeof(DiscoveryViewModel);
            vmTypeMap_[ViewModelType.ADVANCED_DISCOVERY] = typeof(AdvancedDiscoveryViewModel);
            vmTypeMap_[ViewModelType.PROGRESS] = typeof(ProgressViewModel);
            vmTypeMap_[ViewModelType.APPLICATIONS] = typeof(ApplicationsViewModel);
            vmTypeMap_[ViewModelType.PRINTER_CONFIGURE] = typeof(PrinterConfigureViewModel);
            vmTypeMap_[ViewModelType.PACKAGE_SUMMARY] = typeof(PackageSummaryViewModel);
            vmTypeMap_[ViewModelType.FINISH] = typeof(FinishViewModel);
            vmTypeMap_[ViewModelType.OPTIONAL_DISCOVERY] = typeof(OptionalDiscoveryViewModel);

        }

        /// <summary>
        /// Returns null for a type missing from the map or when the resolved object is not a
        /// ViewModelBase. Whether the instance is shared or new is decided by the locator's
        /// registrations.
        /// </summary>
        private ViewModelBase GetViewModel(ViewModelType viewtype)
        {
            using (var api = new ApiLogger())
            {
                ViewModelBase vm = null;

                Type vmType = null;             
                if (vmTypeMap_.TryGetValue(viewtype, out vmType))
                {
                    vm = ServiceLocator.Current.GetInstance(vmType) as ViewModelBase;
                }
                return vm;
            }
        }

        #region UI COMMANDS
        public static NavigationService Current
        {
            get
            {
                // The lock ensures concurrent first reads create only one instance.
                lock (lockObj_)
                {
                    if (instance_ == null)
                    {
                        instance_ = new NavigationService();
                    }
                }
                return instance_;
            }
        }

        public bool NavigateNext()
        {
            using (var api1 = new ApiLogger())
            {
                bool returnValue = true;

                // OKAY TO PASS BY CALLER ON NEXT (BUT NOT PREVIOUS) FOR NOW...
                ViewModelType nextView = WorkFlowModel.Current.NextView;

                // Be careful that we dont skip all the way to FINISH
                while (WorkFlowModel.Current.GetVmProperty(nextView).IsSkipped == true)
                {
                    Logger.Current.Info("The view model {0} is skipped", nextView);

                    // Each skipped view leads to another read of NextView. The loop ends at the
                    // first view whose IsSkipped is not true.
                    nextView = WorkFlowModel.Current.NextView;
                }

                Logger.Current.Info("Navigating to view model {0}", nextView);

                ViewModelBase vm = GetViewModel(nextView);

                if (vm != null)
                {
                    // Set current DataContext of the window
                    // This will refresh the view as wpf does change notification
                    // Only if context is set natively
                    try
                    {
                        mainContainer_.DataContext = vm;
                    }
                    catch (Exception)
                    {
                        // Any exception from setting the DataContext, including one caused by a
                        // null window, becomes false instead of propagating.
                        returnValue = false;
                    }
                }
                else
                {
                    returnValue = false;
                }

                return returnValue;
            }
        }

        public bool NavigateBack()
        {
            using (var api = new ApiLogger())
            {
                bool returnValue = true;

                ViewModelType prevView = WorkFlowModel.Current.PreviousView;

                // Be careful that we dont skip all the way to START
                while (WorkFlowModel.Current.GetVmProperty(prevView).IsSkipped == true)
                {
                    // Skips views the same way as NavigateNext but reads PreviousView, and logs
                    // nothing for skipped views.
                    prevView = WorkFlowModel.Current.PreviousView;
                }

                ViewModelBase vm = GetViewModel(prevView);

                if (vm != null)
                {
                    // Set current DataContext of the window
                    // This will refresh the view as wpf does change notification
                    // Only if context is set natively
                    try
                    {
                        mainContainer_.DataContext = vm;
                    }
                    catch (Exception)
                    {
                        returnValue = false;
                    }
                }
                else
                {
                    returnValue = false;
                }

                return returnValue;
            }
        }

        public bool NavigateTo(ViewModelType vmType)
        {
            using (var api = new ApiLogger())
            {
                bool returnValue = true;

                // No skip check is made here: the requested view is shown even if it is marked as
                // skipped.
                ViewModelBase vm = GetViewModel(vmType);

                if (vm != null)
                {
                    // Set current DataContext of the window
                    // This will refresh the view as wpf does change notification
                    // Only if context is set natively
                    try
                    {
                        mainContainer_.DataContext = vm;
                        // CurrentView is updated only after the DataContext assignment succeeds,
                        // so a failed jump leaves the workflow position unchanged.
                        WorkFlowModel.Current.CurrentView = vmType;
                    }
                    catch (Exception)
                    {
                        returnValue = false;
                    }
                }
                else
                {
                    returnValue = false;
                }

                return returnValue;
            }
        }
        #endregion UI COMMANDS
    }
}
