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
    ///   ViewModel for License Page
    /// </summary>
    public class LicenseViewModel : ViewModelBase
    {
        /// <summary>
        ///   backing field for EULA button bool value
        /// </summary>
        private bool acceptBtnEnabled_;

        /// <summary>
        ///   Gets License data from Xml
        /// </summary>
        public string LicenseData
        {
            get { return LicenseModel.Current.GetEULAContent(); }
        }

        /// <summary>
        ///   Gets / Sets Accept EULA button enable/disable
        /// </summary>
        private bool AcceptButtonEnabled
        {
            get
            {
                return acceptBtnEnabled_;
            }

            set
            {
                acceptBtnEnabled_ = value;
                RaisePropertyChanged("AcceptButtonEnabled");
                (AcceptEula as RelayCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        ///   Gets Enable or disable Accept EULA button on scroll bar maximum value changed event.
        /// </summary>
        public ICommand AllowEulaAccept
        {
            get
            {
                return new RelayCommand<bool>(
                    scrollable =>
                    {
                        AcceptButtonEnabled = !scrollable;
                    },
                    scrollable =>
                    {
                        return !AcceptButtonEnabled;
                    });
            }
        }

        /// <summary>
        ///   Gets AcceptEula Command
        /// </summary>
        public ICommand AcceptEula
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    if (ConfigDataModel.Current.GetManufacturerList().Count > 1)
                    {
                        int result = Popup.Instance.Show(PopupType.SELECT_MANUFACTURER);
                        if (result == 1)
                        {
                            Next();
                        }
                    }
                    else
                    {
                        Next();
                    }

                },
                () =>
                {
                    return AcceptButtonEnabled;
                });
            }
        }

        /// <summary>
        ///   Gets DeclineEula Command
        /// </summary>
        public ICommand DeclineEula
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    isUserCancel_ = false;
                    ApplicationService.Current.End();
                }, () => { return true; });
            }
        }

        /// <summary>
        ///   Gets CancelApp Command
        /// </summary>
        public ICommand CancelApp
        {
            get
            {
                return new RelayCommand<CancelEventArgs>(
                    args => { Cancel(args); },
                    args => { return isUserCancel_; });
            }
        }
    }
}
