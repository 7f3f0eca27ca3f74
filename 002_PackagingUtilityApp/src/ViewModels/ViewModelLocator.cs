namespace PackagingUtility.App.ViewModels
{
    using System.Diagnostics.CodeAnalysis;
    using GalaSoft.MvvmLight.Ioc;
    using Microsoft.Practices.ServiceLocation;

    /// <summary>
    /// Provides access to the view models for the views in the application.
    /// <para>
    /// See http://www.galasoft.ch/mvvm/getstarted
    /// </para>
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes static members of the ViewModelLocator class.
        /// </summary>
        static ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<StartViewModel>();

            SimpleIoc.Default.Register<LicenseViewModel>();

            SimpleIoc.Default.Register<ConfigureViewModel>();

            SimpleIoc.Default.Register<DiscoveryViewModel>();

            SimpleIoc.Default.Register<AdvancedDiscoveryViewModel>();

            SimpleIoc.Default.Register<ProgressViewModel>();

            SimpleIoc.Default.Register<ApplicationsViewModel>();

            SimpleIoc.Default.Register<PrinterConfigureViewModel>();

            SimpleIoc.Default.Register<PackageSummaryViewModel>();

            SimpleIoc.Default.Register<OptionalDiscoveryViewModel>();

            SimpleIoc.Default.Register<FinishViewModel>();
        }

        /// <summary>
        /// Cleans up this instance.
        /// </summary>
        [SuppressMessage(
                "Microsoft.Performance",
                "CA1822:MarkMembersAsStatic",
                Justification = "This non-static member is needed for data binding purposes.")]
        public static void Cleanup()
        {
        }
    }
}
