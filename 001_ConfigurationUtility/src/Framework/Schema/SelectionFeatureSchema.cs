using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Xml;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Resource;
using ConfigurationUtility.SchemaCoreData;
using ConfigurationUtility.Utils;
using ConfigurationUtility.XmlData;

namespace ConfigurationUtility.Framework.Schema
{
    public class SelectionFeatureSchema: BaseSchema, ISelectionFeatureSchema
    {        
        protected BaseData _featureName;
        protected BaseData _featureOption;
        private BaseData _featureControl;

        public SelectionFeatureSchema(BaseData featurename)
        {
            Log.Enter("SelectionFeatureSchema Ctor, featureName: {0}", new object[] { featurename });
            _featureName = featurename;
            Log.Exit();
        }

        /// <summary>
        ///  Get current configuration from PrintSchemaCore Database and return the option as BaseData
        /// </summary>
        /// <returns> BaseData: Id and Display Name of the option</returns>
        public BaseData GetOptionSelection()
        {
            Log.Enter();
            BaseData data = null;

            try
            {
                Log.Msg(LogLevel.Info, $"Getting current option config for feature {_featureName} from PrintSchemaCore Database");

                //Get configuration for the Feature
                var config = SchemaCore.GetCurrentConfiguration(_featureName.Id);

                if (config != null && config.Item1 != string.Empty)
                {
                    Log.Msg(LogLevel.Info, $"Current Value retrieved from PrintSchemaCore Database for feature {_featureName}: {config.Item1}");

                    // convert option Id to display Name
                    data = new BaseData(config.Item1, GetDisplayNameFromId(config.Item1, BaseDataType.Option));
                    _featureOption = data;
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Error, e, "Error in Getting OptionSelection from PrintSchemaCore Database");
            }

            Log.Exit();
            return data;
        }

        /// <summary>
        /// Get current configuration from PrintSchemaCore Database and return the control as BaseData
        /// </summary>
        /// <returns> BaseData: Id and Display Name of the control</returns>
        public BaseData GetControlSelection()
        {
            Log.Enter();
            BaseData data = null;

            try
            {
                Log.Msg(LogLevel.Info, $"Getting current control config for feature {_featureName} from PrintSchemaCore Database");

                //Get configuration for the Feature
                var config = SchemaCore.GetCurrentConfiguration(_featureName.Id);

                if (config != null && config.Item1 != string.Empty)
                {
                    Log.Msg(LogLevel.Info, $"Current Control Value retrieved from PrintSchemaCore Database for feature {_featureName}: {config.Item2}");

                    // convert control Id to display Name
                    data = new BaseData(config.Item2, GetDisplayNameFromId(config.Item2, BaseDataType.Control));
                    _featureControl = data;
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Error, e, "Error in Getting ControlSelection from PrintSchemaCore Database");
            }

            Log.Exit();
            return data;
        }
        
        /// <summary>
        /// Set the option of a feature with a selection (InsertSelectOption)
        /// </summary>
        /// <param name="value"></param>
        /// <returns> bool: Success or failure event</returns>
        public virtual bool SetOptionSelection(BaseData value)
        {
            Log.Enter($"Set OptionSelection with value {value}");

            if (_featureOption != value)
            {
                _featureOption = value;

                //send the configuration key, value and feature to SchemaCore
                var config = new Tuple<string, string>(_featureOption.Id, _featureControl.Id);

                SchemaCore.UpdateConfiguration(_featureName.Id, config);
            }

            Log.Exit();
            return true;
        }

        /// <summary>
        /// Set the control of a feature with a selection
        /// </summary>
        /// <param name="value"></param>
        /// <returns> bool: Success or failure event</returns>
        public virtual bool SetControlSelection(BaseData value)
        {
            Log.Enter($"Set Control Selection with value {value}");

            {
                _featureControl = value;

                //send the configuration key, value and feature to SchemaCore
                var config = new Tuple<string, string>(_featureOption.Id, _featureControl.Id);

                SchemaCore.UpdateConfiguration(_featureName.Id, config);
            }

            Log.Exit();

            return true;
        }

        /// <summary>
        /// Create a new instance of BaseData
        /// </summary>
        /// <param name="id"></param>
        /// <param name="displayName"></param>
        /// <returns></returns>
        protected BaseData CreateT(string id, string displayName)
        {
            return new BaseData(id, displayName);
        }

        /// <summary>
        /// Return a list of options of the current feature in the XML
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<BaseData> GetOptionItems()
        {
            Log.Enter();
            var xml = OptionXMLData.GetXml();

            var xPath = "";
            var items = new List<BaseData>();

            // construct the path to the items
            xPath = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/Options/Option", _featureName.Id);

            Log.Msg(LogLevel.Info, $"xpath: {xPath}");

            // find all nodes of the feature and options information
            foreach (XmlNode node in xml.SelectNodes(xPath))
            {
                // get display name and value of the binary relationship
                string displayName = ResourceSystem.GetString(node.OuterXml.Split('"')[1]);
                Log.Msg(LogLevel.Info, $"DisplayName: {displayName}");

                BaseData data = CreateT(node.InnerText, displayName);   

                // Add the item to the collection
                items.Add(data);
            }

            // construct the list of features - readonly for external users
            if (items.Count > 0)
            {
                _featureOption = items[0];
            }

            Log.Exit();
            return new ReadOnlyCollection<BaseData>(items);
        }

        /// <summary>
        /// Return a list of Control items of the current feature in the XML
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<BaseData> GetControlItems()
        {
            Log.Enter();
            var xml = OptionXMLData.GetXml();

            var xPath = "";
            var items = new List<BaseData>();

            xPath = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/Controls/Control", _featureName.Id);
            Log.Msg(LogLevel.Info, $"xpath: {xPath}");

            // find all nodes of the feature and name information
            foreach (XmlNode node in xml.SelectNodes(xPath))
            {
                // get display name and value of the binary relationship
                string displayName = ResourceSystem.GetString(node.OuterXml.Split('"')[1]);
                Log.Msg(LogLevel.Info, $"DisplayName: {displayName}");

                BaseData data = CreateT(node.InnerText, displayName);

                // Add the item to the collection
                items.Add(data);
            }

            // construct the list of features - readonly for external users
            if (items.Count > 0)
            {
                _featureControl = items[0];
            }
            Log.Exit();
            return new ReadOnlyCollection<BaseData>(items);
        }

        /// <summary>
        /// Return the featurename in the form of baseData
        /// </summary>
        /// <returns></returns>
        public BaseData GetFeatureName()
        {
            return _featureName;
        }

        /// <summary>
        /// Return the the information of one selection in a form of BaseData
        /// </summary>
        /// <returns></returns>
        public BaseData GetSelection()
        {
            return _featureOption;
        }

        /// <summary>
        /// Get the display name from the Id for both option and control block
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDisplayNameFromId(string id, BaseDataType type)
        {
            Log.Enter();

            var xPath = "";
            var xml = OptionXMLData.GetXml();

            id = Utility.EncodeSpecialXMLChar(id);

            // Select either option or control
            if (type == BaseDataType.Option)
            {
                xPath = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/Options/Option", _featureName.Id);
            }
            else
            {
                xPath = string.Format("/Collections/Collection/Features/Feature[@name=\"{0}\"]/Controls/Control", _featureName.Id);
            }
            
            Log.Msg(LogLevel.Info, $"xpath: {xPath}");

            id = Utility.DecodeSpecialXMLChar(id);

            // find the current configuration in the xml
            foreach (XmlNode node in xml.SelectNodes(xPath))
            {

                // get display name and value of the binary relationship
                if (node.InnerText == id)
                {
                    return ResourceSystem.GetString(node.OuterXml.Split('"')[1]);
                }
            }

            Log.Exit();
            return id;
        }

        /// <summary>
        /// Set boolean feature on or off
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual bool SetFeature(bool value)
        {
            Log.Enter();
            // Get current configuration and send it to SchemaCore
            if (value == true)
            {
                var config = new Tuple<string, string>(_featureOption.Id, _featureControl.Id);
                Log.Msg(LogLevel.Info, $"Dictionary updated, option: {config.Item1}, Control: {config.Item2}");

                SchemaCore.UpdateConfiguration(_featureName.Id, config);
             }
            else
            {
                // set OFF by empty option value
                var config = new Tuple<string, string>("", "");
                Log.Msg(LogLevel.Info, $"Dictionary updated, option: {config.Item1}, Control: {config.Item2}");

                SchemaCore.UpdateConfiguration(_featureName.Id, config);
            }

            Log.Exit();
            return true;
        }

        /// <summary>
        /// Initialize and set the option to default value
        /// </summary>
        /// <param name="defaultValue"></param>
        public virtual void InitializeOptionSelection(string defaultValue)
        {
            Log.Enter();
            _featureOption = new BaseData(defaultValue, defaultValue);
            Log.Exit();
        }
    }
}
