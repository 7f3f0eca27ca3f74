/*
 * Shared base for the wizard page view models. It supplies the text flow direction from
 * LocalizationModel and navigation helpers that shut the application down when NavigationService
 * reports a failed move. It also provides the cancel confirmation with temp-folder cleanup and
 * help lookup, and isUserCancel_ links navigation failure to the derived CancelApp commands.
 */
using PackagingUtility.App.Common;
using PackagingUtility.App.Models;
using PackagingUtility.App.Popups;
using PackagingUtility.App.Services;
using GalaSoft.MvvmLight;
using System;
using System.Windows.Forms;
using System.Windows;
using System.ComponentModel;
using System.IO;
using Application = System.Windows.Application;
using FlowDirection = System.Windows.FlowDirection;

namespace PackagingUtility.App.ViewModels
{
    public abstract class ViewModelBase : ObservableObject
    {
        /// <summary>
        /// Stays true until a navigation fails; it is then cleared before Shutdown, so derived
        /// CancelApp commands stop offering the cancel prompt.
        /// </summary>
        protected bool isUserCancel_ = true;

        /// <summary>
        /// Flow Direction
        /// </summary>
        public FlowDirection ViewModelFlowDirection
        {
            get
            {
                // Right-to-left when the current localization is RTL, otherwise left-to-right.
                if (LocalizationModel.Current.IsRtl)
                {
                    return FlowDirection.RightToLeft;
                }
                else
                {
                    return FlowDirection.LeftToRight;
                }
            }
        }
        public ViewModelBase()
        {
        }

        public void Next()
        {
            // A false result from NavigateNext ends the application. Application.Current is
            // checked because it can be null outside a running WPF application; Previous and
            // GotoSpecificView follow the same pattern.
            if (NavigationService.Current.NavigateNext() == false)
            {
                isUserCancel_ = false;
                if(Application.Current != null)
                {
                 Application.Current.Shutdown();               
                }
            }
        }

        public void Previous()
        {
            if (NavigationService.Current.NavigateBack() == false)
            {
                isUserCancel_ = false;
                if(Application.Current != null)
                {
                    Application.Current.Shutdown();
                }
            }
        }

        public void GotoSpecificView(ViewModelType viewModel)
        {
            if (NavigationService.Current.NavigateTo(viewModel) == false)
            {
                isUserCancel_ = false;
                if(Application.Current != null)
                {
                    Application.Current.Shutdown();
                }
            }
        }

        public void Cancel(CancelEventArgs args)
        {
            // Only IDYES lets the close proceed; any other answer sets Cancel, so the window stays
            // open.
            int result = SytatiaMessageBox.Show("LBL_WINDOW_TITLE", "MSG_CANCEL_WARNING", 36);
            if (result == PopupMessageBoxReturnValue.IDYES)
            {
                args.Cancel = false;

                // On confirmation, the two working folders under the temp path are deleted
                // recursively if present.
                string folderPath = Path.GetTempPath()
                        + "\\DriverConfigurationUtility";
                if (Directory.Exists(folderPath))
                    Directory.Delete(folderPath, true);

                folderPath = Path.GetTempPath()
                        + "\\PrinterDriverConfigurationUtility";
                if (Directory.Exists(folderPath))
                    Directory.Delete(folderPath, true);
            }
            else
            {
                args.Cancel = true;
            }
        }

        /// <summary>
        /// Opens Help on Current Item. or Contents if no item selected
        /// </summary>
        protected bool ShowHelp(string helpId)
        {
            using (ApiLogger log = new ApiLogger())
            {
                try
                {
                    string path = HelpModel.Current.GetHelpPath();
                    string mapIdValue = HelpModel.Current.GetMapIdValue(helpId);

                    // An empty map id opens the help contents; otherwise the mapped topic opens.
                    // An ArgumentException from ShowHelp returns false, and the using block
                    // disposes the logger on both returns.
                    if (mapIdValue.Length == 0)
                    {
                        Help.ShowHelp(null, path, HelpNavigator.TableOfContents);
                    }
                    else
                    {
                        Help.ShowHelp(null, path, HelpNavigator.TopicId, mapIdValue);
                    }
                }
                catch (ArgumentException)
                {
                    // Error from Showhelp because of invalid parameter passed
                    return false;
                }

                return true;
            }
        }
    }
}
