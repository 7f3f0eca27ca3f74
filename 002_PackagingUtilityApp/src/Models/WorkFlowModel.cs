/*
 * Tracks the wizard's current page and moves it forward or back along one of two fixed page
 * orders, with a properties record per page type. The lazily created shared instance fills a
 * record for every enum value, starts on the main order and subscribes to package setting changes.
 * APPS_ONLY swaps between the two orders, and HIDE_DISCOVERY toggles skip flags on CORE_DISCOVERY
 * and PRINTER_CONFIGURE. NextView and PreviousView both read and write CurrentView, so merely
 * reading either property changes the state.
 */
using PackagingUtility.App.Common;
using System;
using System.Collections.Generic;

namespace PackagingUtility.App.Models
{
    /// <summary>
    /// It holds the information with regards to 
    /// working status of each viewmodel
    /// </summary>
    public class WorkFlowModel
    {
        private static WorkFlowModel instance_ = null;
        private static readonly Object lockObj_ = new Object();

        private ViewModelType[] workFlow_;
        private ViewModelType currentVm_;

        /// <summary>
        /// Both orders begin with NONE, so NextView from NONE gives START.
        /// </summary>
        private readonly ViewModelType[] mainWorkFlow_ = new ViewModelType[]
                    { ViewModelType.NONE,
                      ViewModelType.START,
                      ViewModelType.LICENSE,
                      ViewModelType.CONFIGURE,
                      ViewModelType.CORE_DISCOVERY,
                      ViewModelType.PRINTER_CONFIGURE,
                      ViewModelType.APPLICATIONS,
                      ViewModelType.PACKAGE_SUMMARY,
                      ViewModelType.PROGRESS,
                      ViewModelType.FINISH};

        /// <summary>
        /// Differs from the main order by dropping CORE_DISCOVERY and PRINTER_CONFIGURE and adding
        /// OPTIONAL_DISCOVERY after APPLICATIONS.
        /// </summary>
        private readonly ViewModelType[] appsOnlyWorkFlow_ = new ViewModelType[]
                            {ViewModelType.NONE,
                             ViewModelType.START,
                             ViewModelType.LICENSE,
                             ViewModelType.CONFIGURE,
                             ViewModelType.APPLICATIONS,
                             ViewModelType.OPTIONAL_DISCOVERY,
                             ViewModelType.PACKAGE_SUMMARY,
                             ViewModelType.PROGRESS,
                             ViewModelType.FINISH};

        private Dictionary<ViewModelType, VmProperties> vmPropMap_ = new Dictionary<ViewModelType, VmProperties>();

        // Hiding class constructor
        private WorkFlowModel() 
        {
            // Every enum value gets a record before any lookup, so GetVmProperty is non-null for
            // defined values and Skip can use the result directly.
            CreateVmPropMap();
            workFlow_ = mainWorkFlow_;
            // Settings changes reach this object only once Current has been read and the instance
            // exists.
            PackageSettingsModel.Current.SettingsChanged += new PackageSettingsModel.SettingsChangeEventHandler(PackageSettingsChanged);
        }
        
        private void CreateVmPropMap()
        {
            vmPropMap_.Clear();
            Array viewmodels = Enum.GetValues(typeof(ViewModelType));
            foreach (ViewModelType vmType in viewmodels)
            {
                vmPropMap_[vmType] = new VmProperties();
            }
        }

        private void PackageSettingsChanged(object sender, SettingsEventsArgs e)
        {
            lock (lockObj_)
            {
                if (e.SettingName.Equals("APPS_ONLY"))
                {
                    // The setting value is cast to bool, so any other type throws inside the
                    // handler. Swapping orders keeps CurrentView; if that page is absent from the
                    // new order, the next IndexOf gives -1.
                    workFlow_ = (bool)e.SettingValue ? appsOnlyWorkFlow_ : mainWorkFlow_;
                }
                else if (e.SettingName.Equals("HIDE_DISCOVERY"))
                {
                    // HIDE_DISCOVERY true unskips CORE_DISCOVERY and skips PRINTER_CONFIGURE;
                    // false does the reverse, so exactly one of the two is marked skipped.
                    Skip(ViewModelType.CORE_DISCOVERY, !((bool)e.SettingValue));
                    Skip(ViewModelType.PRINTER_CONFIGURE, ((bool)e.SettingValue));
                }
            }
        }

        // Single instance creation 
        public static WorkFlowModel Current
        {
            get
            {
                lock (lockObj_)
                {
                    if (instance_ == null)
                    {
                        instance_ = new WorkFlowModel();
                    }
                    return instance_;
                }
            }
        }

        public ViewModelType NextView
        {
            get
            {
                lock (lockObj_)
                {
                    ViewModelType nextType = ViewModelType.NONE;
                    // Example in the main order: from CONFIGURE at index 3 this returns and sets
                    // CORE_DISCOVERY; skip flags are not consulted. A view missing from the order
                    // gives -1 and so moves to NONE at index 0; past FINISH the index is out of
                    // range, which is logged, leaving CurrentView unchanged and returning NONE.
                    int currentVmIndex = Array.IndexOf(workFlow_, CurrentView);

                    try
                    {
                        nextType = workFlow_[currentVmIndex + 1];
                        CurrentView = nextType;
                        Logger.Current.Info("Next view is {0}", nextType);
                    }
                    catch (Exception e)
                    {
                        Logger.Current.Error(e.Message);
                    }

                    return nextType;
                }
            }
        }

        public ViewModelType CurrentView
        {
            get
            {
                return currentVm_;
            }
            set
            {
                lock (lockObj_)
                {
                    Logger.Current.Info("Setting current view to {0}", value);
                    currentVm_ = value;
                }
            }
        }

        public ViewModelType PreviousView
        {
            get
            {
                lock (lockObj_)
                {
                    ViewModelType prevType = ViewModelType.NONE;
                    int currentVmIndex = Array.IndexOf(workFlow_, CurrentView);

                    try
                    {
                        // At index 0, or when the view is absent and IndexOf gives -1, NONE is
                        // returned and CurrentView stays as it was.
                        if (currentVmIndex > 0)
                        {
                            prevType = workFlow_[currentVmIndex - 1];
                            CurrentView = prevType;
                            Logger.Current.Info("Back view is {0}", prevType);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Current.Error(e.Message);
                    }

                    return prevType;
                }
            }
        }

        public VmProperties GetVmProperty(ViewModelType vmType)
        {
            using (ApiLogger al = new ApiLogger())
            {
                VmProperties vmProp = null;
                // TryGetValue leaves null for a type with no record.
                vmPropMap_.TryGetValue(vmType, out vmProp);
                return vmProp;
            }
        }

        public void Skip(ViewModelType vmType, bool skip)
        {
            VmProperties vmProp = GetVmProperty(vmType);
            // Throws NullReferenceException for a type without a record.
            vmProp.IsSkipped = skip;
        }
    }
}
