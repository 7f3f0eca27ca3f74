/*
 * Finds the MSI packages and printer drivers under the working directory's InstallationPackage
 * folder, keeps them in two lists, and tracks which ones are selected. Initialize starts a
 * BackgroundWorker that scans the drivers first and then the applications, reading each package's
 * properties through the proxy call "MsiModule.GetAllMsiProperty". When the worker finishes,
 * initializedEvent_ is set. When any package changes its selection, MsiApp_IsAppSelectedChanged
 * applies that selection to every package with the same name and then raises AppSelectedChanged.
 * Silent packages are hidden and selected after the scan, so the bulk selection methods and the
 * visible-list queries leave them alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using PackagingUtility.App.Common;
using PackagingUtility.App.Converters;
using MsiUtility = PackagingUtility.FrameworkProxy.IJWProxy;

namespace PackagingUtility.App.Models
{
	/// <summary>
	/// The constructor is private, so callers get the single shared instance through Current.
	/// </summary>
	public class MsiApplicationModel : IDisposable
	{
		/// <summary>
		/// Holds the applications and also any MSI from the Drivers folder that is not a printer
		/// driver. Both lists are filled on the worker thread.
		/// </summary>
		private List<MsiApplicationInfo> applicationList_ = new List<MsiApplicationInfo>();
		private List<MsiApplicationInfo> driverList_ = new List<MsiApplicationInfo>();
		/// <summary>
		/// Starts unsignaled and is auto-reset, so each Set releases one waiting thread.
		/// </summary>
		private AutoResetEvent initializedEvent_ = new AutoResetEvent(false);
		private BackgroundWorker worker_;

		public event EventHandler AppSelectedChanged;

		/// <summary>
		/// Subscribes to PackageSettingsModel.Current.SettingsChanged, so creating this singleton
		/// also creates that model's instance.
		/// </summary>
		private MsiApplicationModel()
		{
			worker_ = new BackgroundWorker();
			worker_.DoWork += new DoWorkEventHandler(worker__DoWork);
			worker_.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker__RunWorkerCompleted);
			PackageSettingsModel.Current.SettingsChanged += new PackageSettingsModel.SettingsChangeEventHandler(PackageSettingsChanged);
		}

		/// <summary>
		/// Only the APPS_ONLY and HIDE_DISCOVERY settings clear selections. SelectAllApplications
		/// skips hidden packages, so silent packages stay selected.
		/// </summary>
		private void PackageSettingsChanged(object sender, SettingsEventsArgs e)
		{
			lock (lockObj_)
			{
				if (e.SettingName.Equals("APPS_ONLY") || e.SettingName.Equals("HIDE_DISCOVERY"))
				{
					SelectAllApplications(false);
					SelectAllDriver(false);
				}
			}
		}

		/// <summary>
		/// Runs after DoWork ends, also when DoWork threw an exception.
		/// </summary>
		private void worker__RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			initializedEvent_.Set();
		}

		/// <summary>
		/// Drivers are scanned first. Because of this, the non-printer MSIs from the Drivers folder
		/// come before the application MSIs in applicationList_.
		/// </summary>
		private void worker__DoWork(object sender, DoWorkEventArgs e)
		{
			PrepareDriverList();
			PrepareApplicationList();
		}

		private void PrepareDriverList()
		{
			
			// The path is built from the current working directory, so the folder that gets
			// scanned depends on that directory when the worker runs.
			string driversDir = Directory.GetCurrentDirectory() + "\\InstallationPackage\\Drivers";
			
			try
			{
				// Searches all subfolders. An exception anywhere ends the whole loop, but the
				// packages already added stay in the lists.
				IEnumerable<string> driverFileList = Directory.EnumerateFiles(driversDir, "*.msi", SearchOption.AllDirectories);

				foreach (string driverFilePath in driverFileList)
				{
					// The proxy request is two XML fragments joined together: the current language
					// code, then the package path.
					string msiXmlstr = XmlStringParser.CreateXmlstr(LocalizationModel.Current.CurrentLanguageCode, "Language");
					msiXmlstr += XmlStringParser.CreateXmlstr(driverFilePath, "File");
					string propertyXml = MsiUtility.Instance().Invoke("MsiModule.GetAllMsiProperty", msiXmlstr);
					MsiApplicationInfo driver = new MsiApplicationInfo(propertyXml);
					driver.FileName = driverFilePath;

					// IsPrinterDriver decides the list. Any other MSI found here goes into
					// applicationList_ but does not get PopulateDependentApps.
					if (driver.IsPrinterDriver)
					{
						driverList_.Add(driver);
					}
					else
					{
						applicationList_.Add(driver);
					}
					// Every scanned package reports its selection changes back to this model.
					driver.IsAppSelectedChanged += new EventHandler(MsiApp_IsAppSelectedChanged);
				}
			}
			catch (Exception exception)
			{
				Logger.Current.Error(exception.Message);
			}
		}

		private void PrepareApplicationList()
		{
			string applicationsDir = Directory.GetCurrentDirectory() + "\\InstallationPackage";

			ApiLogger logger=new ApiLogger();


			try
			{
			// GetApplicationMsiList only catches DirectoryNotFoundException. Any other exception
			// skips the inner try, skips SelectSilentApplications and leaves DoWork through the
			// finally.
			IEnumerable<string> applicationFileList = GetApplicationMsiList(applicationsDir);

			try
			{
				foreach (string applicationFilePath in applicationFileList)
				{
					string msiXmlstr = XmlStringParser.CreateXmlstr(LocalizationModel.Current.CurrentLanguageCode, "Language");
					msiXmlstr += XmlStringParser.CreateXmlstr(applicationFilePath, "File");
					string propertyXml = MsiUtility.Instance().Invoke("MsiModule.GetAllMsiProperty", msiXmlstr);
					MsiApplicationInfo application = new MsiApplicationInfo(propertyXml);
					application.FileName = applicationFilePath;
					// The dependent lists filled here are the ones SelectApplicationByName
					// searches when no top-level package matches.
					application.PopulateDependentApps();
					applicationList_.Add(application);
					
					application.IsAppSelectedChanged += new EventHandler(MsiApp_IsAppSelectedChanged);
				}
			}
			catch (Exception exception)
			{
				Logger.Current.Error(exception.Message);
			}

			// Outside the inner try, so silent packages are still marked even when parsing stopped
			// partway through.
			SelectSilentApplications();
			}
			finally
			{
				if (logger != null)
				{
					logger.Dispose();
				}
			}
		}

		/// <summary>
		/// Joins the .msi files of seven folders in a fixed order: Optional and Common for x86,
		/// then x64, then x86_x64, then Applications. Only the top level of each folder is
		/// searched. A missing folder is logged and skipped, and the rest are still added. The
		/// result is a lazy Concat chain, so it is enumerated only when the caller loops over it.
		/// </summary>
		private IEnumerable<string> GetApplicationMsiList(string appDir )
		{
			IEnumerable<string> appList = new List<string>();
			string applicationsDir = string.Empty;

			try
			{
				applicationsDir = appDir + "\\Optional\\x86";
				appList = Directory.EnumerateFiles(applicationsDir, "*.msi", SearchOption.TopDirectoryOnly);
			}
			catch (DirectoryNotFoundException exception)
			{
				Logger.Current.Error(exception.Message);
			}

			try
			{
				applicationsDir = appDir + "\\Common\\x86";
				appList = appList.Concat(Directory.EnumerateFiles(applicationsDir, "*.msi", SearchOption.TopDirectoryOnly));
			}
			catch (DirectoryNotFoundException exception)
			{
				Logger.Current.Error(exception.Message);
			}

			try
			{
				applicationsDir = appDir + "\\Optional\\x64";
				appList = appList.Concat(Directory.EnumerateFiles(applicationsDir, "*.msi", SearchOption.TopDirectoryOnly));
			}
			catch (DirectoryNotFoundException exception)
			{
				Logger.Current.Error(exception.Message);
			}

			try
			{
				applicationsDir = appDir + "\\Common\\x64";
				appList = appList.Concat(Directory.EnumerateFiles(applicationsDir, "*.msi", SearchOption.TopDirectoryOnly));
			}
			catch (DirectoryNotFoundException exception)
			{
				Logger.Current.Error(exception.Message);
			}

			try
			{
				applicationsDir = appDir + "\\Optional\\x86_x64";
				appList = appList.Concat(Directory.EnumerateFiles(applicationsDir, "*.msi", SearchOption.TopDirectoryOnly));
			}
			catch (DirectoryNotFoundException exception)
			{
				Logger.Current.Error(exception.Message);
			}

			try
			{
				applicationsDir = appDir + "\\Common\\x86_x64";
				appList = appList.Concat(Directory.EnumerateFiles(applicationsDir, "*.msi", SearchOption.TopDirectoryOnly));
			}
			catch (DirectoryNotFoundException exception)
			{
				Logger.Current.Error(exception.Message);
			}

			try
			{
				applicationsDir = appDir + "\\Applications\\";
				appList = appList.Concat(Directory.EnumerateFiles(applicationsDir, "*.msi", SearchOption.TopDirectoryOnly));
			}
			catch (DirectoryNotFoundException exception)
			{
				Logger.Current.Error(exception.Message);
			}

			return appList;
		}

		/// <summary>
		/// Counts silent packages. SelectSilentApplications selects all of them.
		/// </summary>
		private int GetSilentApplicationsCount()
		{
			using(ApiLogger logger = new ApiLogger())
			{
				List<MsiApplicationInfo> apps = applicationList_.FindAll(delegate(MsiApplicationInfo msiapp)
				{
					return msiapp.IsSilent;
				});

				return apps.Count;
			}
		}

		/// <summary>
		/// Events from senders that are not MsiApplicationInfo are ignored. The selection is pushed
		/// to all packages with the same ProductName, and then AppSelectedChanged is raised with
		/// null event args.
		/// </summary>
		private void MsiApp_IsAppSelectedChanged(object sender, EventArgs e)
		{
			MsiApplicationInfo changingApp = sender as MsiApplicationInfo;
			if (changingApp != null)
			{
				SelectApplicationByName(changingApp.ProductName, changingApp.IsAppSelected);
				if (AppSelectedChanged != null)
				{
					AppSelectedChanged(this, null);
				}
			}
		}

        

		#region Singleton Object Instancing
		private static MsiApplicationModel instance_ = null;
		private static object lockObj_ = new object();
		/// <summary>
		/// Gets the current instance of mial application model
		/// </summary>
		public static MsiApplicationModel Current
		{
			get
			{
				// The lock stops two threads from each creating an instance the first time Current
				// is read.
				lock (lockObj_)
				{
					if (instance_ == null)
					{
						instance_ = new MsiApplicationModel();
					}
					return instance_;
				}
			}
		}
		#endregion

		/// <summary>
		/// Returns the live list, not a copy. Callers see, and can change, the model's own drivers.
		/// </summary>
		public List<MsiApplicationInfo> Drivers
		{
			get 
			{
				return driverList_;
			}
		}

		public List<MsiApplicationInfo> Applications
		{
			get 
			{
				return applicationList_;
			}
		}

		/// <summary>
		/// Returns a new list of the packages that are not hidden, so silent packages are left out.
		/// </summary>
		public List<MsiApplicationInfo> GetAvailableApplications()
		{
			List<MsiApplicationInfo> availableApp = applicationList_.FindAll(delegate(MsiApplicationInfo app)
			{
				return !app.IsHidden;
			});
			return availableApp;
		}

		/// <summary>
		/// Returns true only when more packages are selected than there are silent ones. For
		/// example, with 3 silent packages, 3 selected gives false and 4 gives true. This counts as
		/// "user selected something" only while the silent packages stay selected.
		/// </summary>
		public bool IsApplicationsSelected
		{
			get
			{
				IEnumerable<MsiApplicationInfo> selectedApps = applicationList_.Where((MsiApplicationInfo app) => app.IsAppSelected);
				
				if (selectedApps.Count() <= GetSilentApplicationsCount())
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		/// <summary>
		/// Calling this again while the worker is still busy throws InvalidOperationException,
		/// which is logged and otherwise ignored, so no second scan starts.
		/// </summary>
		public void Initialize()
		{
			using(ApiLogger logger =  new ApiLogger())
			{
				try
				{
					worker_.RunWorkerAsync();
				}
				catch (InvalidOperationException exception)
				{
					Logger.Current.Error(exception.Message);
				}
			}
		}

		/// <summary>
		/// Matches ProductName exactly and case-sensitively. Fax drivers among the matches are made
		/// distinct, and when deselecting, each one is removed from PackageSettingsModel's list. If
		/// no top-level package matches, the dependents of every application are searched and set
		/// instead. Exceptions during that search are swallowed for each application.
		/// </summary>
		public void SelectApplicationByName(string appName, bool select)
		{
            using (ApiLogger logger = new ApiLogger())
            {
                     
                    List<MsiApplicationInfo> msiApps = applicationList_.FindAll(delegate(MsiApplicationInfo msiapp)
				    {
					    return msiapp.ProductName.Equals(appName);
				    });

                    msiApps.ForEach(delegate(MsiApplicationInfo app)
				     {
					     app.IsAppSelected = select;
				     });

				    DistinctConverter distinctConverter = new DistinctConverter();
				    IEnumerable<MsiApplicationInfo> fileList = distinctConverter.Convert(msiApps.FindAll(delegate(MsiApplicationInfo drvApp)
															   {
																   return drvApp.IsFaxDriver;
															   }), typeof(IEnumerable<MsiApplicationInfo>), null, null) as IEnumerable<MsiApplicationInfo>;

				    if (!select)
				    {
					    foreach (MsiApplicationInfo item in fileList)
					    {
						    PackageSettingsModel.Current.RemoveNonPrinterFromList(item);
					    }
				    }

				    if (msiApps.Count == 0)
				    {
					    applicationList_.ForEach(delegate(MsiApplicationInfo msiapp)
					    {
							    try
							    {
								    if (msiapp.DependentAppList != null)
								    {
									    msiApps = msiapp.DependentAppList.FindAll(delegate(MsiApplicationInfo dependent)
									    {
										    return dependent.ProductName.Equals(appName);
									    });

									    msiApps.ForEach(delegate(MsiApplicationInfo dependent)
									    {
										    dependent.IsAppSelected = select;
									    });
								    }
							    }
							    catch (Exception)
							    {
							    }
					    });
				    }
			    }
		}


        /// <summary>
        /// Packages with a null AppType never match.
        /// </summary>
        public void SelectApplicationByType(string appType, bool select)
        {
            using(ApiLogger logger = new ApiLogger())
            { 
            List<MsiApplicationInfo> msiApps = applicationList_.FindAll(delegate(MsiApplicationInfo msiapp)
            {
                return msiapp.AppType != null && msiapp.AppType.Equals(appType);
            });

                msiApps.ForEach(delegate(MsiApplicationInfo app)
                {
                        app.IsAppSelected = select;
                });
            }
        }

		/// <summary>
		/// The list is built before the logger is disposed, so callers can use it after this
		/// returns.
		/// </summary>
		public IEnumerable<MsiApplicationInfo> GetApplicationByType(string appType)
		{
			using(ApiLogger logger = new ApiLogger())
			{
				List<MsiApplicationInfo> msiApps = applicationList_.FindAll(delegate(MsiApplicationInfo msiapp)
				{
					return msiapp.AppType != null && msiapp.AppType.Equals(appType);
				});

				return msiApps;
			}
		}

        /// <summary>
        /// Changes visibility only. The selection state stays as it is.
        /// </summary>
        public void MakeApplicationHiddenByType(string appType, bool hidden)
        {
            using (ApiLogger logger = new ApiLogger())
            { 
                List<MsiApplicationInfo> msiApps = applicationList_.FindAll(delegate(MsiApplicationInfo msiapp)
            {
               return msiapp.AppType!=null && msiapp.AppType.Equals(appType);
            });

                msiApps.ForEach(delegate(MsiApplicationInfo app)
                {
                    app.IsHidden = hidden;
                });
            }
        }

		/// <summary>
		/// Compares DriverId case-sensitively, unlike IsDriverSelected. A driver with a null
		/// DriverId would throw here.
		/// </summary>
		public void SelectDriver(string driverId, bool select)
		{
			using(ApiLogger logger = new ApiLogger())
			{
				List<MsiApplicationInfo> drivers = driverList_.FindAll(delegate(MsiApplicationInfo msiapp)
				{
					return msiapp.DriverId.Equals(driverId);
				});

				foreach (MsiApplicationInfo driver in drivers)
				{
					driver.IsAppSelected = select;
				}
			}
		}

		/// <summary>
		/// Only visible packages change, so hidden silent packages stay selected.
		/// </summary>
		public void SelectAllApplications(bool select)
		{
			foreach (var app in GetAvailableApplications())
			{
				app.IsAppSelected = select;
			}
		}

		public void SelectAllDriver(bool select)
		{
			foreach (var driver in driverList_)
			{
				driver.IsAppSelected = select;
			}
		}

		/// <summary>
		/// Gets the default printer driver from config data
		/// </summary>
		/// <param name="colorType">
		/// Color type of driver. 
		/// <list type="bullet">
		/// <item>
		///		<term>color</term>
		/// </item>
		/// <item>
		///		<term>mono</term>
		/// </item>
		/// <item>
		///		<term>null</term>
		///	As driver without Common Data
		/// </item>
		/// </list>
		/// </param>
		public MsiApplicationInfo GetDriver(string colorType)
		{
			// A null colorType and any value other than "color" or "mono" both use
			// NO_COMM_DEFAULT. For example, "mono" looks up MONO_DEFAULT and returns the driver
			// whose DriverId equals it. If no driver has that id, the result is null.
			string defaultDriver="";
			
			
			if (colorType != null)
			{

				if (colorType.Equals("color"))
				{
					defaultDriver = ConfigDataModel.Current.GetValue("COLOR_DEFAULT");
				}

				else if (colorType.Equals("mono"))
				{
					defaultDriver = ConfigDataModel.Current.GetValue("MONO_DEFAULT");
				}
				else
				{
					defaultDriver = ConfigDataModel.Current.GetValue("NO_COMM_DEFAULT");
				}
			}
			else
			{
				defaultDriver = ConfigDataModel.Current.GetValue("NO_COMM_DEFAULT");
			}
			MsiApplicationInfo driver = driverList_.Find((MsiApplicationInfo driver1) => driver1.DriverId.Equals(defaultDriver));
			return driver;
		}

		/// <summary>
		/// A lazy sequence with the selected applications first and the selected drivers after
		/// them. It is evaluated each time it is enumerated.
		/// </summary>
		public IEnumerable<MsiApplicationInfo> GetSelectedApps()
		{
			IEnumerable<MsiApplicationInfo> selectedApps = applicationList_.Where((MsiApplicationInfo app) => app.IsAppSelected);
			IEnumerable<MsiApplicationInfo> selectedDrivers = driverList_.Where((MsiApplicationInfo driver) => driver.IsAppSelected);
			return selectedApps.Concat<MsiApplicationInfo>(selectedDrivers);
		}

		/// <summary>
		/// Leaves out hidden packages, so the silent packages that are always selected are not
		/// included.
		/// </summary>
		public IEnumerable<MsiApplicationInfo> GetSelectedOptionalApps()
		{
			IEnumerable<MsiApplicationInfo> selectedApps = applicationList_.Where((MsiApplicationInfo app) => app.IsAppSelected && !app.IsHidden);
			return selectedApps;
		}

		public bool IsDriverSelected(string driverId)
		{
			IEnumerable<MsiApplicationInfo> selectedApps = GetSelectedApps();
			// Searches both selected applications and selected drivers, ignoring case. Entries
			// with a null DriverId are skipped.
			IEnumerable<MsiApplicationInfo> selDriver = selectedApps.Where(driver => driver.DriverId != null && driver.DriverId.Equals(driverId, StringComparison.InvariantCultureIgnoreCase));

			if (selDriver.Count() <= 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public bool IsApplicationPresent(string appType)
		{
			// The try/catch makes a package with a null AppType count as not matching.
			int count = applicationList_.Count((MsiApplicationInfo app) => { try { return app.AppType.Equals(appType); } catch (Exception) { return false; } });
			if (count <= 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Hiding silent packages keeps them out of GetAvailableApplications and
		/// SelectAllApplications, so bulk deselection never clears them.
		/// </summary>
		public void SelectSilentApplications()
		{
			using(ApiLogger logger = new ApiLogger())
			{
				List<MsiApplicationInfo> silentApps = applicationList_.FindAll(delegate(MsiApplicationInfo msiapp)
				{
					return msiapp.IsSilent;
				});

				silentApps.ForEach(delegate(MsiApplicationInfo app)
				{
					app.IsHidden = true;
					app.IsAppSelected = true;
				});
			}
		}

		#region IDisposable Members
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// The worker and the wait handle are released only on an explicit Dispose. There is no
		/// finalizer path.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				worker_.Dispose();
				initializedEvent_.Dispose();
			}
		}

		#endregion
	}
}
