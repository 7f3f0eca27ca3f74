/*
 * Opens the application's modal popups. Popup.Show either runs a Windows Forms folder browser or,
 * for other types, creates a PopupContainer window. For those types it builds the view model
 * mapped to the type, passing the container and an input string, binds it as DataContext,
 * positions the window and shows it modally. After ShowDialog returns, it reads the view model's
 * OutParams and ReturnCode. A separate Show overload builds a message-box view model from a
 * caption, a message and a style in the same way.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PackagingUtility.App.Common;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Interop;

namespace PackagingUtility.App.Popups
{
    public partial class PopupContainer : Window
    {
        public PopupContainer()
        {
            InitializeComponent();
        }
    }

    public class Popup : IPopup
    {
        public enum Result
        {
            /// <summary>
            /// The values equal the PopupConstants codes, so an int returned by Show can be
            /// compared with them directly.
            /// </summary>
            CANCEL = PopupConstants.IDCANCEL,
            OK = PopupConstants.IDOK,
        }

        Dictionary<PopupType, Type> vmTypeMap_ = new Dictionary<PopupType, Type>();
        public Popup() { }
        /// <summary>
        /// Created lazily on the first read of Instance, without a lock.
        /// </summary>
        static IPopup instance_ = null;
        public static IPopup Instance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = new Popup();
                }
                return instance_;
            }
        }

        private void CreatePopupVMTypeMap()
        {
            vmTypeMap_[PopupType.MODIFYSEARCH] = typeof(ModifySearchViewModel);
            vmTypeMap_[PopupType.ADD_PRINTER] = typeof(AddPrinterViewModel);
            vmTypeMap_[PopupType.SELECT_MANUFACTURER] = typeof(SelectManufacturerViewModel);
            vmTypeMap_[PopupType.DOTNET_WARNING] = typeof(DotNetWarningViewModel);
        }

        private Type GetPopupViewModelType(PopupType viewtype)
        {
            using (ApiLogger api = new ApiLogger())
            {
                // The map is refilled on every lookup; assigning through the indexer overwrites
                // existing entries, so repeated calls add no duplicates. A type with no entry
                // yields null.
                CreatePopupVMTypeMap();
                Type vmType = null;
                vmTypeMap_.TryGetValue(viewtype, out vmType);
                return vmType;
            }
        }

        /// <summary>
        /// With no position, the popup is centred over the main window unless it is the main window
        /// itself. For example, owner Left 100 and Width 1000 with a 450-wide popup gives Left 100
        /// + (1000 - 450) / 2 = 375. Otherwise it is centred on screen. An explicit position is
        /// used exactly as given and sets no Owner.
        /// </summary>
        private void SetPopupLocation(PopupContainer popupContainer, IPopupViewModel popupVM, Point? position)
        {
            if (position == null)
            {
                if (Application.Current != null && Application.Current.MainWindow != popupContainer)
                {
                    popupContainer.Owner = Application.Current.MainWindow;
                    popupContainer.Left = popupContainer.Owner.Left + (popupContainer.Owner.Width - popupVM.Width) / 2.0;
                    popupContainer.Top = popupContainer.Owner.Top + (popupContainer.Owner.Height - popupVM.Height) / 2.0;
                }
                else
                {
                    popupContainer.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }
            else
            {
                popupContainer.Left = position.Value.X; 
                popupContainer.Top = position.Value.Y;
            }
        }

        #region IPopup Members

        public int Show(PopupType popupType)
        {
            Point? position = null;

            string outParam = "";
            // Shortcut that passes no position and empty input, and discards the output.
            return Show(popupType, position, "", ref outParam);
        }

        public int Show(PopupType popupType, string inParam, ref string outParam)
        {
            return Show(popupType, null, inParam, ref outParam);
        }       

        /// <summary>
        /// Reads DESCRIPTION and CURRENT_DIR from the input string through XmlStringParser. On OK
        /// the path is returned with a trailing backslash, so "C:\Data" becomes "C:\Data\" while
        /// "C:\" is kept as is. Any other result leaves outParam unchanged and returns 2.
        /// </summary>
        private int ShowFolderBrowseDialog(string inParam, ref string outParam)
        {
            int returnCode = 2;
            using (var oBrowser = new System.Windows.Forms.FolderBrowserDialog())
            {
                oBrowser.Description = XmlStringParser.get(inParam, "DESCRIPTION");
                oBrowser.SelectedPath = XmlStringParser.get(inParam, "CURRENT_DIR");

                System.Windows.Forms.DialogResult result = oBrowser.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    string strSelectedPath = oBrowser.SelectedPath;
                    if (strSelectedPath.LastIndexOf('\\') != strSelectedPath.Length - 1)
                    {
                        strSelectedPath = strSelectedPath + @"\";
                    }

                    outParam = strSelectedPath;
                    returnCode = PopupConstants.IDOK;
                }
            }
            return returnCode;
        }

        public int Show(PopupType popupType, Point? position, string inParam, ref string outParam)
        {
            int returnCode = 2;
            
            if (popupType == PopupType.FOLDER_BROWSE)
            {
                returnCode = ShowFolderBrowseDialog(inParam, ref outParam);
            }
            else
            {
                var popupContainer = new PopupContainer();
                var viewModelType = GetPopupViewModelType(popupType);
                // The mapped type needs a public constructor taking a PopupContainer and a string.
                // An unmapped popup type gives a null type here, and Activator.CreateInstance then
                // throws ArgumentNullException.
                IPopupViewModel popupVM = Activator.CreateInstance(viewModelType, popupContainer, inParam) as IPopupViewModel;

                popupContainer.DataContext = popupVM;

                // Without a WPF Application, no placement is applied and the window keeps its
                // default position.
                if (Application.Current != null)
                {
                    SetPopupLocation(popupContainer, popupVM, position);
                }

                // ShowDialog blocks until the window closes, so the next reads get the values the
                // commands set.
                popupContainer.ShowDialog();

                outParam = popupVM.OutParams;
                returnCode = popupVM.ReturnCode;
            }
            return returnCode;
        }

        public int Show(string caption, string message, int style)
        {
            {
                // Centred using a fixed 360 by 240 size instead of a view model's size. Initialize
                // runs before the view model is bound as DataContext.
                PopupContainer popupContainer = new PopupContainer();
                SytatiaMessageBoxViewModel popupVM = new SytatiaMessageBoxViewModel(popupContainer, caption, message, style);

                popupVM.Initialize();

                popupContainer.DataContext = popupVM;

                // If the main window does not exist, do not use Owner.
                // Consequences are:
                // - message boxes/popups dont need to be messaged and returned
                // - window position will be set as Application Start up location
                if (Application.Current != null)
                {
                    if (Application.Current.MainWindow != popupContainer)
                    {
                        popupContainer.Owner = Application.Current.MainWindow;
                        popupContainer.Left = Application.Current.MainWindow.Left + (Application.Current.MainWindow.Width - 360.0) / 2.0;
                        popupContainer.Top = Application.Current.MainWindow.Top + (Application.Current.MainWindow.Height - 240.0) / 2.0;
                    }
                    else
                    {
                        // In case we are being run during startup (when Main Frame hasnt been shown)
                        // we need to set media fallback using Application start up location
                        popupContainer.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }
                }

                popupContainer.ShowDialog();

                return popupVM.ReturnCode;
            }
        }

        #endregion IPopup Members
    }
}
