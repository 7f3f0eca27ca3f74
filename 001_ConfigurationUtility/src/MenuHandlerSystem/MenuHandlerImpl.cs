namespace ConfigurationUtility.MenuHandlerSystem
{
    using ConfigurationUtility.LoggingSystem;
    using ConfigurationUtility.Utils;
    using ConfigurationUtility.Resource;
    using ConfigurationUtility.XmlData;
    using Microsoft.Win32;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Xml;
    using ConfigurationUtility.Framework;
    using ConfigurationUtility.SchemaCoreData;
    using ConfigurationUtility.PrinterSelector;

    public class MenuHandlerImpl : IMenuHandlerImpl
    {
        #region Fields
        private string _configFile = string.Empty;
        private string _fileType = "xdc";
        private bool _clickOnSave;
        private FileStream _fs;
        #endregion

        #region Property
        /// <summary>
        /// Gets or sets ConfigFileName
        /// <para>Stores the Configuration File name</para>
        /// </summary>
        /// <returns>_configFile</returns>
        public string ConfigFileName
        {
            get
            {
                return this._configFile;
            }
            set
            {
                if (_configFile == "")
                {
                    Log.Msg(LogLevel.Verbose, " Before Changing ConfigFileName, _configFile={0}", new object[] { _configFile });
                    _configFile = value;
                    Log.Msg(LogLevel.Verbose, "After Changing ConfigFileName, _configFile={0}", new object[] { _configFile });
                    LockUnlockFile(true);
                    Log.Msg(LogLevel.Verbose, "_configFile Locked");
                    FileNameChanged(this, new FeatureEventArgs<string>(this._configFile));
                    return;
                }
                else if (_configFile != value)
                {
                    LockUnlockFile(false);
                    Log.Msg(LogLevel.Verbose, "_configFile Unlocked");
                    Log.Msg(LogLevel.Verbose, "Before Changing ConfigFileName, _configFile={0}", new object[] { _configFile });
                    _configFile = value;
                    Log.Msg(LogLevel.Verbose, "After Changing ConfigFileName, _configFile={0}", new object[] { _configFile });
                    LockUnlockFile(true);
                    Log.Msg(LogLevel.Verbose, "_configFile Locked");
                    FileNameChanged(this, new FeatureEventArgs<string>(this._configFile));
                }
            }
        }

        #endregion
        #region Event Handler

        /// <summary>
        /// Event raised when the ConfigFilename property is change
        /// </summary>
        public event EventHandler<FeatureEventArgs<string>> FileNameChanged = delegate { };

        #endregion

        #region Methods

        /// <summary>
        /// UnLock the file set to read only before deleting the object MenuHandlerImpl
        /// Exiting the application with the file as readonly will throw an exception saying the access to the file is denied
        /// </summary>
        ~MenuHandlerImpl()
        {
            Log.Enter("", "Finalize");
            this.LockUnlockFile(false);
            Log.Exit("", "Finalize");
        }

        /// <summary>
        /// Opens the Save File Dialog Box to get the Configuration File
        /// </summary>
        /// <returns>The configuration File name in which the setting are to be stored</returns>
        public string SaveFileDialog()
        {
            try
            {
                Log.Enter("", "SaveFileDialog");
                /// Get the fileExtension From XML File
                foreach (XmlNode fileTypeNode in OptionXMLData.GetXml().SelectNodes("/Collections/@FileType"))
                {
                    _fileType = fileTypeNode.InnerText;
                }

                string filter = string.Format("{0} files (*.{0})|*.{0}", _fileType);

                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Title = ResourceSystem.GetString("STR_SaveAsID");
                saveFileDialog.CheckFileExists = false;
                saveFileDialog.CheckPathExists = true;
                saveFileDialog.DefaultExt = _fileType;
                saveFileDialog.Filter = filter;
                saveFileDialog.FilterIndex = 2;
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog() == true)
                {
                    try
                    {
                        ConfigFileName = saveFileDialog.FileName;
                        Log.Msg(LogLevel.Verbose, "ConfigFileName={0}", new object[] { ConfigFileName });
                        _clickOnSave = true;
                    }
                    catch (Exception exp)
                    {
                        Log.Exception(LogLevel.Critical, exp, "Access to the Configuration File is Denied");
                        this.ShowAccessErrorMessage();
                        _configFile = string.Empty;
                    }
                }
            }
            catch (Exception exp)
            {
                Log.Exception(LogLevel.Critical, exp, "Error accessing SaveFileDialog");
            }

            Log.Exit("The File name in which settings are to be stored is retrived succesfully");
            return this._configFile;
        }

        /// <summary>
        /// Stores the Configuration Data to the Configuration File
        /// </summary>
        /// <returns>True if the data is stored successfully. False if the data is not stored</returns>
        public bool StoreConfigData()
        {
            Log.Enter("", "StoreConfigData");
            string printTicket = string.Empty;

            Dictionary<string, Tuple<string, string>> settings = SchemaCore.GetXpathAndCurrentOptionsDictionary();
            Dictionary<string, Tuple<string, string>> configurableSettings = settings.Where(x => x.Key.StartsWith("Config:")).ToDictionary(x => x.Key, y => y.Value);
            if (configurableSettings.Count > 0) //Driver configuration settings
            {
                foreach (KeyValuePair<string, Tuple<string, string>> item in configurableSettings)
                {
                    Tuple<string, string> value = settings[item.Key];
                    string xdcXpath = item.Key.Remove(7, 4);    // Remove the PPD "ns:" following "Config:"
                    settings.Remove(item.Key);
                    settings[xdcXpath] = value;
                }
            }

            settings = Utility.EncodeDictionaryForSpecialXMLChar(settings);

            printTicket = Utility.ConvertXpathToPrintTicket(settings);

            Log.Msg(LogLevel.Verbose, "_printTicket={0}", new object[] { printTicket });

            if (printTicket != null && printTicket != "")
            {
                try
                {
                    LockUnlockFile(false);
                    StreamWriter swconfigStream = new StreamWriter(_configFile);
                    try
                    {
                        Log.Msg(LogLevel.Verbose, "Writing PrintTicket to File");
                        swconfigStream.WriteLine(printTicket);
                        _fs = File.Open(_configFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    }
                    catch (Exception exp)
                    {
                        Log.Exception(LogLevel.Error, exp, "Configuration File cannot be opened in ReadWrite mode");
                        Log.Exit("", "StoreConfigData");
                        return false;
                    }
                    finally
                    {
                        // Flush and close the StreamWriter object
                        if (null != swconfigStream)
                            swconfigStream.Close();
                    }
                }
                catch (Exception exp)
                {
                    Log.Exception(LogLevel.Error, exp, "StreamWriter File Object Cannot be created");
                    Log.Exit("", "StoreConfigData");
                    return false;
                }

                SchemaCore.MakeInitialAndCurrentDictionaryEqual();

                // Lock File to prevent accidental modification
                try
                {
                    if (File.Exists(_configFile))
                        File.SetAttributes(_configFile, FileAttributes.ReadOnly);
                }
                catch (Exception exp)
                {
                    Log.Exception(LogLevel.Error, exp, "Cannot set FileAttribute of ConfigFile to Readonly");
                    Log.Exit("", "StoreConfigData");
                    return false;
                }
            }
            else
            {
                Log.Exit("Print Ticket is not Proper", "StoreConfigData");
                Log.Exit("", "StoreConfigData");
                return false;
            }

            SchemaCore.UpdateConfigurations(SchemaCore.GetCurrentConfigurations());
            Log.Exit("", "StoreConfigData");

            return true;
        }

        /// <summary>
        /// Resets all the changes made in the UI and reads the original configuration from the Printer
        /// </summary>
        public void Reset()
        {
            Log.Enter("", "Reset");
            SchemaCore.Reset();
            Log.Exit("", "Reset");
        }

        /// <summary>
        /// Opens the file Dialog to Open the Configuration File
        /// </summary>
        /// <param name="ischangeSaved">True if more changes have been made by the user than the last time which needs to be saved</param>
        public void Open(bool ischangeSaved)
        {
            Log.Enter("", "Open");
            Log.Msg(LogLevel.Verbose, "ischangeSaved={0}", new object[] { ischangeSaved });
            MessageBoxResult result = MessageBoxResult.No;
            if (!ischangeSaved)
            {
                result = Utility.ShowWarningMessage(ischangeSaved);
                Log.Msg(LogLevel.Verbose, "result={0}", new object[] { result });
            }

            if (result == MessageBoxResult.Cancel)
            {
                Log.Exit("");
                return;
            }

            if (result == MessageBoxResult.Yes)
            {
                MenuHandler.Save("");
            }

            this.OpenFileDialog();
            Log.Exit("");
        }

        /// <summary>
        /// Apply the settings from the configuration file to the UI
        /// </summary>
        /// <param name="filename">Filename from which the settings are to be read</param>
        /// <param name="showError">Whether Error Message is to be shown or not</param>
        public void ApplySettingsToUI(string filename, bool showError = false)
        {
            Log.Enter("", "ApplySettingsToUI");
            using (StreamReader stsr = new StreamReader(filename))
            {
                try
                {
                    if (Path.GetFileNameWithoutExtension(filename).Contains(".")
                        || !Path.GetExtension(filename).Remove(0, 1).Equals(_fileType))
                    {
                        Log.Msg(LogLevel.Info, "Attempting to Open an invalid Configuration File");
                        if (showError)
                        {
                            this.ShowErrorMessage();
                        }
                    }
                    else
                    {
                        string content = string.Empty;
                        content = stsr.ReadToEnd();
                        if (content.IsXML())
                        {
                            try
                            {
                                Dictionary<string, Tuple<string, string>> settings = Utility.ConvertPrintTicketToDictionary(content);
                                settings = Utility.DecodeDictionaryForSpecialXMLChar(settings);
                                // We have to check the config file if it is proper or corrupted.
                                if (Utility.ValidateDictionaryWithOptionXMLData(ref settings).Count > 0)
                                {
                                    SchemaCore.UpdateConfigurations(settings);
                                    /* The below file name is made as the opened file (this is an indirect change in FilePath by setting _configFile member variable. 
                                     * That is why e used this variable)*/
                                    ConfigFileName = filename;
                                    Log.Msg(LogLevel.Verbose, "ConfigFileName={0}", new object[] { ConfigFileName });
                                    _clickOnSave = true;
                                }
                            }
                            catch (Exception exp)
                            {
                                Log.Exception(LogLevel.Critical, exp, "Access to the Configuration File is Denied");
                                if (showError)
                                {
                                    this.ShowAccessErrorMessage();
                                }
                            }
                        }
                        else
                        {
                            Log.Msg(LogLevel.Info, "Attempting to Open an invalid Configuration File");
                            if (showError)
                            {
                                this.ShowErrorMessage();
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    Log.Exception(LogLevel.Critical, exp, "Attempting to Open an invalid Configuration File");
                    if (showError)
                    {
                        this.ShowErrorMessage();
                    }
                }
            }

            Log.Exit("");
        }

        /// <summary>
        /// Method to open the file dialog box
        /// </summary>
        private void OpenFileDialog()
        {
            Log.Enter("", "OpenFileDialog");
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter =
                string.Format("{0} files (*.{0})|*.{0}", _fileType);
            openFileDialog.FilterIndex = 1;
            openFileDialog.Multiselect = false;
            openFileDialog.Title = ResourceSystem.GetString("STR_OpenID");
            if (openFileDialog.ShowDialog() == true)
            {
                string filename = openFileDialog.FileName;
                this.ApplySettingsToUI(filename, true);
            }

            Log.Exit("");
        }

        /// <summary>
        /// Method to display error message in case of failure in opening a configuration file
        /// </summary> 
        private void ShowErrorMessage()
        {
            Log.Enter("", "ShowErrorMessage");
            string message = ResourceSystem.GetString("STR_WrongConfigFile");
            string caption = ResourceSystem.GetString("STR_WrongConfigFileTitle");
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            Log.Exit("");
        }

        /// <summary>
        /// Method to display error message in case of Access Denied in opening a configuration file
        /// </summary>
        private void ShowAccessErrorMessage()
        {
            Log.Enter("", "ShowAccessErrorMessage");
            string message = ResourceSystem.GetString("STR_Access_DeniedFile");
            string caption = ResourceSystem.GetString("STR_Access_DeniedFileTitle");
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            Log.Exit("");
        }

        /// <summary>
        /// Opens the SaveAs dialog
        /// </summary>
        public void SaveAs()
        {
            Log.Enter("", "SaveAs");
            LockUnlockFile(false);
            Log.Msg(LogLevel.Verbose, "_configFile UnLocked");
            this.SaveFileDialog();
            if (_configFile != string.Empty)
            {
                Log.Msg(LogLevel.Verbose, "ConfigFileName={0}", new object[] { ConfigFileName });
                this.StoreConfigData();
            }

            Log.Exit("");
        }

        /// <summary>
        /// Option to Apply any data to a printer
        /// </summary>
        public void ApplyToPrinter()
        {
            Log.Enter("", "ApplyToPrinter");
            PrinterSelectorDialogBox.ApplyPrintersDialogBox();
            Log.Exit("");
        }

        /// <summary>
        /// Lock or Unlock the configuration file from outside access
        /// </summary>
        /// <param name="locked">Whether the file is to be locked or not</param>
        public void LockUnlockFile(bool locked)
        {
            Log.Enter("", "LockUnlockFile");
            Log.Msg(LogLevel.Verbose, "IsLocked={0}", new object[] { locked });
            if (locked)
            {
                // Lock file
                if (File.Exists(_configFile))
                {
                    File.SetAttributes(_configFile, FileAttributes.ReadOnly);
                    // Lock the File for Writing preventing access to external Notepad etc. also
                    _fs = File.Open(_configFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    Log.Msg(LogLevel.Verbose, "_configFile Locked");
                }
            }
            else
            {
                // Unlock the File for Writing allowing access to external Notepad etc. also
                if (File.Exists(_configFile))
                {
                    File.SetAttributes(_configFile, FileAttributes.Normal);

                    // Close object only if it has been previously opened; default will have a null reference
                    if (null != _fs)
                    {
                        _fs.Close();
                    }

                    Log.Msg(LogLevel.Verbose, "_configFile UnLocked");
                }
            }

            Log.Exit("");
        }

        /// <summary>
        /// Display About Contents for the Utility
        /// </summary>
        public void About()
        {
            Log.Enter("", "About");
            string version = "0.0.0.0";
            string copyright = string.Empty;
            XmlDocument doc = OptionXMLData.GetXml();
            XmlNode node = doc.SelectSingleNode("/Collections/@Version");
            if (node != null)
            {
                version = node.InnerText;
                Log.Msg(LogLevel.Verbose, "version={0}", new object[] { version });
            }

            node = doc.SelectSingleNode("/Collections/@Copyright");
            if (node != null)
            {
                copyright = node.InnerText;
                Log.Msg(LogLevel.Verbose, "copyright={0}", new object[] { copyright });
            }

            String MessageText1 = "Printer Driver Configuration Utility";
            String MessageText2 = ResourceSystem.GetString("VersionLabel") + ": " + version;
            string message = MessageText1 + "\n" + MessageText2 + "\n\n" + copyright + "\n";
            Log.Msg(LogLevel.Verbose, "message={0}", new object[] { message });
            MessageBox.Show(message, ResourceSystem.GetString("STR_MenuTitle_About"), MessageBoxButton.OK, MessageBoxImage.Information);
            Log.Exit("");
        }

        /// <summary>
        /// New ConfigFile
        /// </summary>
        /// <param name="ischangeSaved">the current state of saved changes</param>
        public bool New(bool ischangeSaved)
        {
            Log.Enter("", "New");
            Log.Msg(LogLevel.Verbose, "ischangeSaved={0}", new object[] { ischangeSaved });
            MessageBoxResult result = MessageBoxResult.No;
            _clickOnSave = false;
            if (!ischangeSaved)
            {
                result = Utility.ShowWarningMessage(ischangeSaved);
                Log.Msg(LogLevel.Verbose, "result={0}", new object[] { result });
            }

            if (result == MessageBoxResult.Cancel)
            {
                Log.Exit("");
                return false;
            }

            if (result == MessageBoxResult.Yes)
            {
                MenuHandler.Save("");
            }

            if (PrinterSelectorDialogBox.NewConfigurationDialogBox())
            {
                this.ConfigFileName = string.Empty;
                Log.Exit("return true");
                return true;
            }

            Log.Exit("return false");
            return false;
        }

        /// <summary>
        /// Save the contents in current opened configuration file
        /// </summary>
        public bool Save(string configFile = "")
        {
            Log.Enter("", "Save");
            bool storeConfigStatus = false;
            if (configFile != string.Empty) //Saving a print ticket programmatically
            {
                this._clickOnSave = true;
                _configFile = configFile;
            }
            if (!_clickOnSave)
            {
                Log.Msg(LogLevel.Verbose, "_IsSaveClicked={0}", new object[] { this._clickOnSave });
                SaveFileDialog();
            }

            if (_configFile != string.Empty)
            {
                Log.Msg(LogLevel.Verbose, "ConfigFileName={0}", new object[] { _configFile });
                storeConfigStatus = StoreConfigData();
            }
            Log.Exit("");
            return storeConfigStatus;
        }

        #endregion
    }
}
