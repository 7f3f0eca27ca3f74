/*
 * Checks the wizard's page sequence that WorkFlowModel produces for the Configure page's two
 * choices, and the pairing of that page's radio buttons. The helpers step through NextView or
 * PreviousView and pass over every page whose IsSkipped is set, as the navigation service does.
 * Reading NextView or PreviousView also moves CurrentView. Configure sets the radio pairs and
 * stores APPS_ONLY and HIDE_DISCOVERY in PackageSettingsModel, which decides which pages are
 * skipped. Both models are singletons, so the constructor resets the current page and the assembly
 * turns off parallel runs.
 */
using System.Collections.Generic;
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using PackagingUtility.App.ViewModels;
using Xunit;

// the program's models are singletons: the tests run one after the other
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PackagingUtility.Tests
{
    /// <summary>
    /// The page order of the wizard (WorkFlowModel) and the Configure page settings that drive it.
    /// </summary>
    public class WorkFlowTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from NONE and not from
        /// where the previous one stopped.
        /// </summary>
        public WorkFlowTests()
        {
            // WorkFlowModel follows the settings changed after it exists
            WorkFlowModel.Current.CurrentView = ViewModelType.NONE;
        }

        /// <summary>
        /// Pages in the order NavigationService.NavigateNext shows them (skipped pages passed over).
        /// </summary>
        private static List<ViewModelType> WalkForward()
        {
            // Each read of NextView moves CurrentView forward. A skipped page is read past and not
            // recorded, and NONE after the last page ends the walk.
            List<ViewModelType> pages = new List<ViewModelType>();
            // Starting from NONE makes START the first page read.
            WorkFlowModel.Current.CurrentView = ViewModelType.NONE;
            while (true)
            {
                ViewModelType next = WorkFlowModel.Current.NextView;
                while (WorkFlowModel.Current.GetVmProperty(next).IsSkipped)
                {
                    next = WorkFlowModel.Current.NextView;
                }
                if (next == ViewModelType.NONE)
                {
                    return pages;
                }
                pages.Add(next);
            }
        }

        private static void Configure(bool appsOnly, bool discoverNow)
        {
            // The setters also keep each radio pair opposite. The explicit assignments fix both
            // sides whatever the page's defaults are.
            ConfigureViewModel page = new ConfigureViewModel();
            page.IsAppsOnlyChecked = appsOnly;
            page.IsDriverAndAppsChecked = !appsOnly;
            page.IsDiscoverNowChecked = discoverNow;
            page.IsDiscoverLaterChecked = !discoverNow;
            // what ConfigureViewModel.MoveNext stores
            PackageSettingsModel.Current.SetValue("APPS_ONLY", page.IsAppsOnlyChecked);
            // HIDE_DISCOVERY takes the discover-now choice. With discover now, the expected flow
            // has CORE_DISCOVERY and skips PRINTER_CONFIGURE.
            PackageSettingsModel.Current.SetValue("HIDE_DISCOVERY", page.IsDiscoverNowChecked);
        }

        [Fact]
        public void DiscoverNowGoesThroughDiscoveryAndSkipsPrinterConfigure()
        {
            // Both drivers and apps, with discovery now.
            Configure(false, true);

            Assert.Equal(new[] { ViewModelType.START, ViewModelType.LICENSE, ViewModelType.CONFIGURE, ViewModelType.CORE_DISCOVERY,
                                 ViewModelType.APPLICATIONS, ViewModelType.PACKAGE_SUMMARY, ViewModelType.PROGRESS, ViewModelType.FINISH },
                         WalkForward());
        }

        [Fact]
        public void DiscoverLaterGoesThroughPrinterConfigureAndSkipsDiscovery()
        {
            Configure(false, false);

            Assert.Equal(new[] { ViewModelType.START, ViewModelType.LICENSE, ViewModelType.CONFIGURE, ViewModelType.PRINTER_CONFIGURE,
                                 ViewModelType.APPLICATIONS, ViewModelType.PACKAGE_SUMMARY, ViewModelType.PROGRESS, ViewModelType.FINISH },
                         WalkForward());
        }

        [Fact]
        public void AppsOnlyFlowHasOptionalDiscoveryAfterApplications()
        {
            // Apps only: APPLICATIONS comes before OPTIONAL_DISCOVERY, and neither CORE_DISCOVERY
            // nor PRINTER_CONFIGURE appears.
            Configure(true, true);

            Assert.Equal(new[] { ViewModelType.START, ViewModelType.LICENSE, ViewModelType.CONFIGURE, ViewModelType.APPLICATIONS,
                                 ViewModelType.OPTIONAL_DISCOVERY, ViewModelType.PACKAGE_SUMMARY, ViewModelType.PROGRESS, ViewModelType.FINISH },
                         WalkForward());

            // the flow switches back with the setting
            Configure(false, true);
            // Shows that the skip flags follow the latest settings and not the ones in force when
            // the model was created.
            Assert.DoesNotContain(ViewModelType.OPTIONAL_DISCOVERY, WalkForward());
        }

        [Fact]
        public void BackFromApplicationsSkipsTheSkippedDiscoveryPage()
        {
            Configure(false, false);
            // Discover later: CORE_DISCOVERY sits between PRINTER_CONFIGURE and APPLICATIONS but
            // is skipped.
            WorkFlowModel.Current.CurrentView = ViewModelType.APPLICATIONS;

            // as NavigationService.NavigateBack
            ViewModelType previous = WorkFlowModel.Current.PreviousView;
            // The loop passes over the skipped CORE_DISCOVERY and stops on PRINTER_CONFIGURE.
            while (WorkFlowModel.Current.GetVmProperty(previous).IsSkipped)
            {
                previous = WorkFlowModel.Current.PreviousView;
            }

            Assert.Equal(ViewModelType.PRINTER_CONFIGURE, previous);
            // Reading PreviousView also moved CurrentView, so the model now stands on the page
            // shown.
            Assert.Equal(ViewModelType.PRINTER_CONFIGURE, WorkFlowModel.Current.CurrentView);
        }

        [Fact]
        public void ConfigureRadioPairsStayOpposite()
        {
            ConfigureViewModel page = new ConfigureViewModel();

            // Setting one side of a pair sets the other side to the opposite value, in both
            // directions.
            page.IsDriverAndAppsChecked = true;
            Assert.False(page.IsAppsOnlyChecked);
            page.IsDriverAndAppsChecked = false;
            Assert.True(page.IsAppsOnlyChecked);

            page.IsDiscoverNowChecked = true;
            Assert.False(page.IsDiscoverLaterChecked);
            page.IsDiscoverNowChecked = false;
            Assert.True(page.IsDiscoverLaterChecked);
        }
    }
}
