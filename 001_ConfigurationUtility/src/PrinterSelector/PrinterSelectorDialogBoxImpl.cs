using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Xml;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.PrinterHandlerSystem;
using ConfigurationUtility.Resource;
using ConfigurationUtility.SchemaCoreData;
using ConfigurationUtility.Utils;
using ConfigurationUtility.XmlData;

namespace ConfigurationUtility.PrinterSelector
{
    /// <summary>
    /// PrinterSelectorDialogBoxImpl implementing the interface
    /// </summary> 
    public class PrinterSelectorDialogBoxImpl : IPrinterSelectorDialogBoxImpl, IDisposable
    {
        /// <summary>
        /// ProgressBar for writing to printer
        /// </summary>
        private ProgressBar _progressBar;
        /// <summary>
        /// BackgroundWorker for writing to printer
        /// </summary>
        private BackgroundWorker _writeToPrinter;

        /// <summary>
        /// VersionMismatchHandlerList
        /// </summary>
        private Dictionary<string, string> VersionMismatchList = new Dictionary<string, string>();

        /// <summary>
        /// Apply printers dialog , Called after selecting printers to be configured. 
        /// </summary>
        public void ApplyPrintersDialog()
        {
            Log.Enter();

            var PS = new ApplyPrintersDialogBox();

            if (PS.IsEnabled == true)
            {
                PS.ShowDialog();

                if (null != PS.SelectedPrinters)
                {
                    Log.Msg(LogLevel.Verbose, "Selected Printers List, PS.SelectedPrinters={0}", new object[] { PS.SelectedPrinters });

                    //Instance of BackGroundWorker            
                    _writeToPrinter = new BackgroundWorker();
                    //Assign background operation for BackGroundWorker
                    _writeToPrinter.DoWork += (obj, e) => e.Result = WriteToPrinters(PS.SelectedPrinters);

                    //Enable Handle the Progress Changed binding
                    _writeToPrinter.WorkerReportsProgress = true;
                    //Assign Progressbar Action to Handle the Progress Changed event  
                    _writeToPrinter.ProgressChanged += writeToPrinter_ProgressChanged;
                    //Run Asynchronously
                    _writeToPrinter.RunWorkerAsync();
                    //WriteToPrinter completed           
                    _writeToPrinter.RunWorkerCompleted += WriteToPrinterCompleted;

                    //New ProgressBarInstance 
                    _progressBar = new ProgressBar(PS.SelectedPrinters.Count);
                    _progressBar.SetProgressBarPosition();
                    _progressBar.ShowDialog();
                }
            }
            else
            {
                Log.Msg(LogLevel.Verbose, "No Print Queue Selected");
                PS.Close();
            }

            Log.Exit();
        }

        /// <summary>
        /// WriteToPrinters, Called after configuring the printers
        /// </summary>         
        public bool WriteToPrinters(Dictionary<string, string> printerList)
        {
            Log.Enter();

            bool bReturn = true;
            Log.Msg(LogLevel.Verbose, "No of Print Queues Selected, printerList.Count={0}", new object[] { printerList.Count });
            if (0 == printerList.Count)
            {
                Log.Exit("Is Failure");
                return false;
            }

            VersionMismatchList.Clear();
            foreach (var p in printerList)
            {
                //Report Progress to show printer List image while configuring printer
                if (_writeToPrinter != null)
                {
                    //Report percentage Progress when each printer is configured, Parameters-(Percentage,UserState)
                    _writeToPrinter.ReportProgress(0, p);
                }

                bReturn &= PrinterHandler.WriteToPrinter(p.Key, p.Value);

                if (PrinterHandler.GetMismatchFeatureList().Count > 0)
                {
                    var mismatchlist = PrinterHandler.GetMismatchFeatureList();
                    string featurelist = string.Join(",", mismatchlist);
                    VersionMismatchList.Add(p.Key, featurelist);
                }
            }

            Log.Exit("Is Success or failure, bReturn={0}", new object[] { bReturn });
            return bReturn;
        }

        /// <summary>
        /// Bind BackGroundWorker's writeToPrinter_ProgressChanged event.
        /// Called when Progresschanged event triggered.
        /// Update UI with progress bar.
        /// </summary>
        private void writeToPrinter_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string userStateValue = e.UserState.ToString().TrimStart('[');  // Get UserState Value
            _progressBar.UpdateContent(userStateValue.Substring(0, userStateValue.IndexOf(','))); // Pass PrinterName to progressBarUpdatecontent
        }
        /// <summary>
        /// Bind BackGroundWorker's RunWorkerCompleted event.
        /// Called when RunWorkerCompleted event triggered.
        /// Update UI, close the progress bar dialog.
        /// </summary>
        private void WriteToPrinterCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _progressBar.Close();
            if (e.Error != null || !(bool)e.Result)
            {
                MessageBox.Show(string.Format(ResourceSystem.GetString("STR_OtherError"), e.Error?.Message), ResourceSystem.GetString("STR_ApplyConfiguration"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            //VersionMismatchList HandlerList
            var msg = ResourceSystem.GetString("STR_VersionMismatchMsg");
            if (VersionMismatchList.Count > 0)
            {
                string display = string.Empty;
                foreach (var item in VersionMismatchList)
                {
                    display = display + "\n - " + item.Key;
                }
                MessageBox.Show(string.Format(msg, display), ResourceSystem.GetString("STR_VersionMismatch"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// New Configuration Dialog , Called to open the Dialog.
        /// </summary>
        public bool NewConfigurationDialog()
        {
            Log.Enter();

            bool bReturn = false;

            var PS = new NewConfigurationDialogBox();
            //Open dialog
            PS.ShowDialog();

            if (null != PS.SelectedPrinter)
            {
                Log.Msg(LogLevel.Verbose, "Selected Printer, PS.SelectedPrinter={0}", new object[] { PS.SelectedPrinter });

                if (PS.SelectedPrinter.Contains(ResourceSystem.GetString("STR_StandardDefault")))
                {
                    Log.Msg(LogLevel.Verbose, "Getting Default Settings");
                    SchemaCore.UpdateConfigurations(new Dictionary<string, Tuple<string, string>>());
                }
                else
                {
                    Log.Msg(LogLevel.Verbose, "Getting Settings From SelectedPrinter");
                    string configData = PrinterHandler.LoadFromPrinter(PS.SelectedPrinter.ToString(), "Configuration.xml");

                    //Backward Compatibility - Harcode Color:COLOR_MONO/NORMAL to COLOR_AUTO/KCMY
                    configData = PrinterHandlerSystem.PrinterHandler.HandleColorMono(configData, PS.SelectedPrinter.ToString());

                    Log.Msg(LogLevel.Verbose, "Configuration={0}", new object[] { configData });

                    var settings = Utility.ConvertPrintTicketToDictionary(configData); // Configuration.xml               
                    settings = Utility.DecodeDictionaryForSpecialXMLChar(settings);

                    //merge & update the settings with Current Print Ticket configuration settings             
                    Utility.MergeCurrentPTandConfig(ref settings, PS.SelectedPrinter.ToString());
                    //Rectify settings dictionary with advance/lock settings contents               
                    Utility.ValidateDictionaryWithOptionXMLData(ref settings);

                    var collections = OptionXMLData.GetXml();
                    string xPath = string.Format("/Collections/Collection[@displayid=\"{0}\"]/Features/Feature/@name", "STR_Configuration");
                    XmlNodeList configurationnodes = collections.SelectNodes(xPath);

                    string configValue = string.Empty;
                    var of_configPropPageList = new Dictionary<string, string>();
                    foreach (XmlNode configuration in configurationnodes)
                    {
                        configValue = PrinterHandler.LoadFromPrinter(PS.SelectedPrinter.ToString(), configuration.InnerText);
                        of_configPropPageList.Add(configuration.InnerText, configValue);
                    }

                    //Merge currentsettings with Configuration property pages values
                    Utility.MergeCurrentPropertiesConfig(ref settings, of_configPropPageList);

                    SchemaCore.UpdateConfigurations(settings);
                }
                bReturn = true;
            }
            Log.Exit();

            return bReturn;
        }

        /// <summary>
        /// GetPrinterList
        /// </summary>        
        public void GetPrinterList(DoWorkEventArgs e)
        {
            List<string> printerList = null;
            try
            {
                //PrinterList From PrinterHandler
                printerList = PrinterHandler.GetSupportedPQList();

                //Return: Result of PrinterList bind into 
                if (e != null)
                {
                    e.Result = printerList;
                }
            }
            catch (Exception ex)
            {
                if (e != null)
                {
                    e.Result = new List<string>();
                }
                Log.Msg(LogLevel.Error, ex.Message);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool bDisposed)
        {
            if (bDisposed && _writeToPrinter != null)
            {
                _writeToPrinter.Dispose();
            }
        }
    }
}
