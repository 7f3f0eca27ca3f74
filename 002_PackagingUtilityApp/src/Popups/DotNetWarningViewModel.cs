/*
 * Backs a warning popup that lists applications depending on .NET. The constructor parses
 * Application elements from the input XML into a list, which ApplicationData exposes for display.
 * OK sets return code 1 and Cancel sets 0 before closing. Closing by any other means is refused
 * until one of them has run. No validation is done and no output parameters are returned.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml;
using System.Windows.Interop;
using System.ComponentModel;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Resources;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using PackagingUtility.App.Models;
using PackagingUtility.App.Common;
using System.Diagnostics.CodeAnalysis;

namespace PackagingUtility.App.Popups
{
    /// <summary>
    ///   Represents a .NET warning window view model.
    /// </summary>
    public class DotNetWarningViewModel : ObservableObject, IDataErrorInfo, IPopupViewModel, IDisposable
    {
        #region Fields

        /// <summary>
        /// Localization key resolved by ContainerTitle.
        /// </summary>
        private const string dotNetWarningTitle_ = "LBL_WINDOW_TITLE";

        private PopupContainer container_;
        /// <summary>
        /// -1 until OK or Cancel runs; ClosePopupCommand cancels closing while it is -1.
        /// </summary>
        private int returnCode_ = -1;
        private string applicationDetails_ = "";
        /// <summary>
        /// Filled once by ParseInputParam; ApplicationData hands out this same list object.
        /// </summary>
        private List<string> dotNetDependentApplicationList_= new List<string>();
        
        #endregion

        #region Constructors
        public DotNetWarningViewModel(PopupContainer container, string inParam)
        {
            container_ = container;
            ParseInputParam(inParam);
            
        }

        /// <summary>
        /// Adds the inner text of each Application child of the root, in document order and keeping
        /// duplicates; other elements are ignored. Any exception stops parsing and keeps the names
        /// added so far; examples are malformed XML or a non-element child failing the cast.
        /// </summary>
        private void ParseInputParam(string inParam)
        {
            try
            {
                XmlDocument inputDoc = new XmlDocument();
                inputDoc.LoadXml(inParam);
                XmlElement rootElement = inputDoc.FirstChild as XmlElement;
              
                foreach (XmlElement element in rootElement.ChildNodes)
                {                    
                        if (element.Name.Equals("Application"))
                        {
                            dotNetDependentApplicationList_.Add(element.InnerText.ToString());
                        }   
               }
            }
            catch (Exception)
            {
                // Ignore if there is an exception while parsing the inParam
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it show up here.
        /// </summary>
        public List<string> ApplicationData
        {
            get
            {
                return dotNetDependentApplicationList_;
            }
        }

        #endregion

        #region Command

        /// <summary>
        /// Command to acknowledge the warning and close the popup.
        /// </summary>
        public ICommand OK
        {
            // No CanExecute is supplied, so OK is always enabled; exceptions raised while closing
            // are swallowed.
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        try
                        {
                            ReturnCode = 1;
                            container_.Close();
                        }
                        catch (Exception)
                        { }
                    }
                    );
            }

        }

        /// <summary>
        /// On activation, passes the container's window handle to NativeMethods.EnableSysmenu for
        /// the SC_CLOSE item.
        /// </summary>
        public ICommand PopupActivatedCommand
        {
            get
            {
                return new RelayCommand<EventArgs>((args) =>
                {
                    NativeMethods.EnableSysmenu(new WindowInteropHelper(container_).Handle, NativeMethods.SC_CLOSE, 1);
                });
            }
        }

        /// <summary>
        /// Cancels the closing event while ReturnCode is still -1, so the window closes only after
        /// OK or Cancel has set a result.
        /// </summary>
        public ICommand ClosePopupCommand
        {
            get
            {
                return new RelayCommand<CancelEventArgs>((args) =>
                {
                    args.Cancel = (ReturnCode == -1) ? true : false;
                });
            }
        }

        /// <summary>
        /// Always enabled; the return code 0 is set before Close so the closing handler lets the
        /// window go.
        /// </summary>
        public ICommand Cancel
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        ReturnCode = 0;
                        container_.Close();
                    }
                    ,
                    () => { return true; }
                   );
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the value used for displaying the title on the container view.
        /// </summary>
        public string ContainerTitle
        {
            get
            {
                return LocalizationModel.Current.GetLabel(dotNetWarningTitle_);
            }
        }

        /// <summary>
        /// Get the flow direction of the container view.
        /// </summary>
        public FlowDirection PopupFlowDirection
        {
            get
            {
                return LocalizationModel.Current.IsRtl ?
                          FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            }
        }

      


        /// <summary>
        /// Gets the path of the background image used by the popups.
        /// </summary>
        public ImageBrush BackgroundImage
        {
            get
            {
                // A new brush is built on every read; if the image cannot be loaded, the brush has
                // no image source.
                ImageBrush backgroundImageBrush = new ImageBrush();

                try
                {
                    var backgroundImage = new BitmapImage(new Uri(Directory.GetCurrentDirectory() +
                                                                   "\\res\\images\\lightgreybackground.png",
                                                                     UriKind.Absolute));
                    backgroundImageBrush.ImageSource = backgroundImage;
                }
                catch (Exception)
                {
                    // swallow the exception if the window background image is not found.
                }

                return backgroundImageBrush;
            }
        }
        
        ///<summary>
        ///Getter and Setter for Data Validation
        ///</summary>
        public string this[string columnName]
        {
            // Every field is always reported valid.
            get
            {
                string result = string.Empty;
                return result;

            }
        }

       
      
        #endregion

        #region IPopupViewModel Members

        public int ReturnCode
        {
            get { return returnCode_; }
            set { returnCode_ = value; }
        }

        /// <summary>
        /// Always empty, since this popup has nothing to validate.
        /// </summary>
        public string Error
        {
            get { return ""; }
        }

        /// <summary>
        /// The getter always returns an empty string, so this popup reports no output to its
        /// caller.
        /// </summary>
        public string OutParams
        {
            get { return ""; }
            set { applicationDetails_ = value; }
        }

        public PopupType Type
        {
            get { return PopupType.DOTNET_WARNING; }
        }

        public double Height
        {
            get { return PopupConstants.DOTNET_WARNING_HEIGHT; }
        }

        public double Width
        {
            get { return PopupConstants.DOTNET_WARNING_WIDTH; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Holds no disposable state, so there is nothing to release.
        /// </summary>
        private void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
