/*
 * Collects the configuration-step choices for the package: whether the EULA is shown, silent or
 * interactive install, apps only or drivers and apps, and device discovery now or at install time.
 * The EULA and silent choices read and write PackageSettingsModel.Current directly. The apps-only
 * and discovery-later choices live in private nullable fields and reach the package settings only
 * when MoveNext runs with the dirty flag set. Each pair of radio-style properties shares one
 * field: one property returns the field and the other returns its negation. Choosing the apps
 * scope through the commands recomputes IsDiscoveryRequired, which decides which localized label
 * and tooltip the device-select-later option shows.
 */
using GalaSoft.MvvmLight.Command;
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using PackagingUtility.App.Services;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace PackagingUtility.App.ViewModels
{
    /// <summary>
    /// Next, Cancel, ShowHelp, RaisePropertyChanged and isUserCancel_ are not declared here and
    /// come through ViewModelBase.
    /// </summary>
    public class ConfigureViewModel : ViewModelBase
    {
        #region code

        #region "private vars"

        /// <summary>
        /// Backs both IsAppsOnlyChecked and IsDriverAndAppsChecked; null means neither is chosen,
        /// and the negating getter passes null through unchanged.
        /// </summary>
        Boolean? isAppsOnly_ = false;
        /// <summary>
        /// True means discover at install time; MoveNext stores the negation as HIDE_DISCOVERY, so
        /// discovering now (false) writes HIDE_DISCOVERY = true.
        /// </summary>
        Boolean? isDiscoveryLater_ = false;
        /// <summary>
        /// Starts true, which matches the initial isAppsOnly_ of false: with drivers included,
        /// CheckDiscoveryRequired also gives true.
        /// </summary>
        Boolean? isDiscoveryRequired_ = true;
        /// <summary>
        /// Starts true, so the first MoveNext writes APPS_ONLY and HIDE_DISCOVERY even when the
        /// user changes nothing.
        /// </summary>
        Boolean isSelectionChanged_ = true;
        /// <summary>
        /// Cached texts, refreshed only while IsDiscoveryRequired is true; otherwise the getters
        /// return whatever was last stored.
        /// </summary>
        String deviceSelectLaterContent_ = String.Empty;
        String deviceSelectLaterTooltip_ = String.Empty;

        #endregion

        #region "constructor"

        /// <summary>
        /// Writes into the shared PackageSettingsModel.Current, so creating this view model
        /// replaces any HIDE_EULA and SILENT_INSTALL values already stored there.
        /// </summary>
        public ConfigureViewModel()
        {
            // Eula is shown by default
            IsEulaChecked = true;

            // Interactive (not silent) install is chosen by default
            IsSilentChecked = false;
        }

        #region "EULA"

        /// <summary>
        /// Inverts the stored HIDE_EULA setting. HIDE_EULA false reads as checked, true reads as
        /// unchecked, and a missing or non-Boolean value reads as null.
        /// </summary>
        public Boolean? IsEulaChecked
        {
            get
            {
                // The "as Boolean?" cast gives null for a stored value that is not a Boolean, so
                // that case returns null instead of throwing on the cast.
                return (PackageSettingsModel.Current.GetValue("HIDE_EULA") as Boolean?) != null ? !(Boolean)(PackageSettingsModel.Current.GetValue("HIDE_EULA") as Boolean?) : (Boolean?)null;
            }
            set
            {
                // Setting true stores HIDE_EULA = false; null is stored as null.
                PackageSettingsModel.Current.SetValue("HIDE_EULA", value != null ? !(Boolean)value : (Boolean?)null);
            }
        }

        #endregion

        #region "Silent / Interactive"

        /// <summary>
        /// Unlike the apps and discovery choices, this value goes straight into the settings
        /// instead of waiting for MoveNext.
        /// </summary>
        public Boolean? IsSilentChecked
        {
            get
            {
                return (PackageSettingsModel.Current.GetValue("SILENT_INSTALL") as Boolean?);
            }
            set
            {
                PackageSettingsModel.Current.SetValue("SILENT_INSTALL", value);
                // Marks the selection dirty, though MoveNext writes only APPS_ONLY and
                // HIDE_DISCOVERY, not SILENT_INSTALL.
                isSelectionChanged_ = true;
            }
        }

        #endregion

        #region "Discover later at install or now"

        /// <summary>
        /// Complement of IsDiscoverLaterChecked over the same field, so setting either one changes
        /// what the other returns.
        /// </summary>
        public Boolean? IsDiscoverNowChecked
        {
            get
            {
                return isDiscoveryLater_ != null ? !(Boolean)isDiscoveryLater_ : (Boolean?)null;
            }
            set
            {
                // Setting true stores isDiscoveryLater_ = false; null clears both choices.
                isDiscoveryLater_ = value != null ? !(Boolean)value : (Boolean?)null;
                RaisePropertyChanged("IsDiscoverNowChecked");
            }
        }

        public Boolean? IsDiscoverLaterChecked
        {
            get
            {
                return isDiscoveryLater_;
            }
            set
            {
                isDiscoveryLater_ = value;
                RaisePropertyChanged("IsDiscoverLaterChecked");
            }
        }

        #endregion

        #region "Apps-only or drivers and apps"

        /// <summary>
        /// Unlike the SetAppsOnly and SetAppsWithDriver commands, this setter does not mark the
        /// selection dirty or recompute IsDiscoveryRequired.
        /// </summary>
        public Boolean? IsAppsOnlyChecked
        {
            get
            {
                return isAppsOnly_;
            }
            set
            {
                isAppsOnly_ = value;
                RaisePropertyChanged("IsAppsOnlyChecked");
            }
        }

        public Boolean? IsDriverAndAppsChecked
        {
            get
            {
                return isAppsOnly_ != null ? !(Boolean)isAppsOnly_ : (Boolean?)null;
            }
            set
            {
                // Setting true stores isAppsOnly_ = false, so IsAppsOnlyChecked then reads false.
                isAppsOnly_ = value != null ? !(Boolean)value : (Boolean?)null;
                RaisePropertyChanged("IsDriverAndAppsChecked");
            }
        }

        #endregion

        #region "Discovery Required

        /// <summary>
        /// Read by DeviceSelectLaterContent and DeviceSelectLaterTooltip; CheckDiscoveryRequired
        /// keeps it up to date.
        /// </summary>
        public Boolean? IsDiscoveryRequired
        {
            get
            {
                return isDiscoveryRequired_;
            }
            set
            {
                isDiscoveryRequired_ = value;
                RaisePropertyChanged("IsDiscoveryRequired");
            }
        }

        /// <summary>
        /// Drivers included (isAppsOnly_ false) always require discovery. Otherwise the result is
        /// the OR of every available application's flag, so apps only with no available
        /// applications gives false. A null isAppsOnly_ takes the apps path, because null == false
        /// is false.
        /// </summary>
        private void CheckDiscoveryRequired()
        {
            Boolean discoveryRequired = false;
            if (isAppsOnly_ == false)
            {
                discoveryRequired = true;
            }
            else
            {
                var availableApps = MsiApplicationModel.Current.GetAvailableApplications();
                foreach (var app in availableApps)
                {
                    discoveryRequired |= app.IsDiscoveryRequired;
                }
            }
            // Assigned through the property so the change is raised; the callers raise the label
            // and tooltip changes afterwards.
            IsDiscoveryRequired = discoveryRequired;
        }

        #endregion
      #region "content and tooptips"
      /// <summary>
      /// An interactive install gets the during-install label; a silent or null IsSilentChecked
      /// gets the command-prompt label, because null == false is false.
      /// </summary>
      public string DeviceSelectLaterContent
      {
        get
        {
          if (IsDiscoveryRequired == true)
          {
            if (IsSilentChecked == false)
              deviceSelectLaterContent_ = LocalizationModel.Current.GetLabel("LBL_SEL_DEV_DURING_INSTALL");
            else
              deviceSelectLaterContent_ = LocalizationModel.Current.GetLabel("LBL_SEL_DEV_COMMAND_PROMPT");
          }
          return deviceSelectLaterContent_;
        }
      }
      /// <summary>
      /// Makes the same choice as DeviceSelectLaterContent, but uses GetDescription with the same
      /// keys.
      /// </summary>
      public string DeviceSelectLaterTooltip
      {
        get
        {
          if (IsDiscoveryRequired == true)
          {
            if (IsSilentChecked == false)
              deviceSelectLaterTooltip_ = LocalizationModel.Current.GetDescription("LBL_SEL_DEV_DURING_INSTALL");
            else
              deviceSelectLaterTooltip_ = LocalizationModel.Current.GetDescription("LBL_SEL_DEV_COMMAND_PROMPT");
          }
          return deviceSelectLaterTooltip_;
        }
      }
      #endregion
      #endregion

      #region "commands"

      /// <summary>
      /// Commits the pending apps and discovery choices, then advances. Example: apps only with
      /// discovery later stores APPS_ONLY = true and HIDE_DISCOVERY = false.
      /// </summary>
      public ICommand MoveNext
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (isSelectionChanged_)
                    {
                        PackageSettingsModel.Current.SetValue("APPS_ONLY", isAppsOnly_);
                        PackageSettingsModel.Current.SetValue("HIDE_DISCOVERY", isDiscoveryLater_ != null ? !(Boolean)isDiscoveryLater_ : (Boolean?)null);
                        // Cleared only after both writes, so moving back and forth without changes
                        // does not write them again.
                        isSelectionChanged_ = false;
                    }
                    Next();
                }, () =>
                {
                    return true;
                });
            }
        }

        /// <summary>
        /// Enabled only while the inherited isUserCancel_ flag is set; the CancelEventArgs passed
        /// in go straight to Cancel.
        /// </summary>
        public ICommand CancelApp
        {
            get
            {
                return new RelayCommand<CancelEventArgs>(
                (args) =>
                {
                    Cancel(args);
                }, (args) => isUserCancel_);
            }
        }

        public ICommand CloseApp
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ApplicationService.Current.End();
                }, () =>
                {
                    return true;
                });
            }
        }

        /// <summary>
        /// Only F1 is handled, and it opens the same CONFIGURE help topic as HelpLaunch.
        /// </summary>
        public ICommand KeyDownCommand
        {
            get
            {
                return new RelayCommand<System.Windows.Input.KeyEventArgs>((args) =>
                {
                    if (args.Key == System.Windows.Input.Key.F1)
                    {
                        this.ShowHelp("CONFIGURE");
                    }
                }, (args) =>
                {
                    return true;
                });
            }
        }

        public ICommand HelpLaunch
        {
            get
            {
                return new RelayCommand(() =>
                {
                    this.ShowHelp("CONFIGURE");

                }, () =>
                {
                    return true;
                });
            }
        }

        #region "Apps-Only or Drivers and Apps commands"

        /// <summary>
        /// Marks the choice dirty and recomputes discovery, then refreshes the texts that depend on
        /// IsDiscoveryRequired.
        /// </summary>
        public ICommand SetAppsOnly
        {
            get
            {
                return new RelayCommand(() =>
                {
                    isAppsOnly_ = true;
                    isSelectionChanged_ = true;
                    CheckDiscoveryRequired();
                    // Raised after CheckDiscoveryRequired so bindings read the text against the
                    // new IsDiscoveryRequired value.
                    RaisePropertyChanged("DeviceSelectLaterContent");
                    RaisePropertyChanged("DeviceSelectLaterTooltip");
                }, () =>
                {
                    return true;
                });
            }
        }

        public ICommand SetAppsWithDriver
        {
            get
            {
                return new RelayCommand(() =>
                {
                    isAppsOnly_ = false;
                    isSelectionChanged_ = true;
                    CheckDiscoveryRequired();
                    RaisePropertyChanged("DeviceSelectLaterContent");
                    RaisePropertyChanged("DeviceSelectLaterTooltip");
                }, () =>
                {
                    return true;
                });
            }
        }

        #endregion

        #region "Device Selection Discovery Now or Later Commands"

        /// <summary>
        /// Writes the field directly, so the IsDiscoverNowChecked and IsDiscoverLaterChecked
        /// bindings get no change notification from here.
        /// </summary>
        public ICommand SelectDeviceDiscoveryNow
        {
            get
            {
                return new RelayCommand(() =>
                {
                    isDiscoveryLater_ = false;
                    isSelectionChanged_ = true;
                }, () => true);
            }
        }

        public ICommand SelectDeviceDiscoveryLater
        {
            get
            {
                return new RelayCommand(() =>
                {
                    isDiscoveryLater_ = true;
                    isSelectionChanged_ = true;
                }, () => true);
            }
        }

        #endregion

      #region "Silent vs Interactive Command"
      /// <summary>
      /// IsSilentChecked has already stored the flag; this only makes bindings re-read the texts
      /// that depend on it.
      /// </summary>
      public ICommand SilentChecked
      {
        get
        {
          return new RelayCommand(() =>
          {
            RaisePropertyChanged("DeviceSelectLaterContent");
            RaisePropertyChanged("DeviceSelectLaterTooltip");
          }, () => true);
        }
      }
      #endregion

      #endregion



        #endregion
    }
}
