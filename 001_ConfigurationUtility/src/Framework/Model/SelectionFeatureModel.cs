using ConfigurationUtility.Framework.Schema;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Utils;

namespace ConfigurationUtility.Framework.Model
{
    /// <summary>
    /// Provides the data and methods to process of a selection feature controllable by combo box (bindable within the XAML)
    /// </summary>
    public class SelectionFeatureModel : BaseModel
    {
        /// <summary>
        /// Constructor for the SelectionFeatureModel class
        /// </summary>
        /// <param name="schema">A reference to the editable selection feature schema</param>
        public SelectionFeatureModel(ISelectionFeatureSchema schema) : base(schema)
        {
            Log.Enter();

            _schema = schema;
            _optionCollection = _schema.GetOptionItems();
            _controlCollection = _schema.GetControlItems();

            if (_optionCollection.Count == 0 || _controlCollection.Count == 0)
            {
                Log.Msg(LogLevel.Info, "Returning, Current Option collection or control collection count is 0, ie. an invalid entry ");
                IsValid = false;
                return;
            }

            try
            {
                //Verify if feature information is present i.e. the current selections, else set default values
                if (_selectionOption == null)
                {
                    _selectionOption = _schema.GetOptionSelection();
                    if (_selectionOption == null)
                    {
                        // Set the default values in the case no information on the current selection exists.
                        _selectionOption = new BaseData(_optionCollection[0].Id, _optionCollection[0].DisplayName);
                    }
                }

                if (_selectionControl == null)
                {
                    _selectionControl = _schema.GetControlSelection();
                    if (_selectionControl == null)
                    {
                        // Set the default values in the case no information on the current selection exists.
                        _selectionControl = new BaseData(_controlCollection[0].Id, _controlCollection[0].DisplayName);
                    }
                }

                Log.Msg(LogLevel.Info, "Current Control: {0} , Current Option: {1}", new object[] { _selectionControl, _selectionOption });
            }
            catch (System.Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Could not find the current selection from the Ticket.");
            }

            Log.Exit();
        }

        /// <summary>
        /// Method to handle the schema changed event, updates the display values
        /// </summary>
        /// <param name="sender">Reference to the object that raised the event</param>
        /// <param name="e">Data in FeatureEventArgs that is boolean</param>
        protected override void OnSchemaChanged(object sender, FeatureEventArgs<bool> e)
        {
            Log.Enter();

            //Return if the event is not raised since a feature checkbox is not clicked
            if (!e.Data)
            {
                Log.Msg(LogLevel.Info,"e.Data is False, returning");
                return;
            }

            //Get the current values from the ticket
            var selectionControl = _schema.GetControlSelection();
            var selectionOption = _schema.GetOptionSelection();

            //Uncheck the feature in case of null control or option selection
            if ((selectionOption == null) || (selectionControl == null))
            {
                Log.Msg(LogLevel.Info, "Current Option or control is null, unchecking the state");

                //Set the feature state only if not done so
                if (_isFeatureChecked)
                {
                    _isFeatureChecked = false; //Set the feature as unselected

                    ChangeCheckedState(false);
                }
            }
            else
            {
                Log.Msg(LogLevel.Info, "Current Control: {0} , Current Option: {1}", new object[] { selectionControl, selectionOption });

                //Check the feature in case the current selections from the ticket is a valid entry
                if (_controlCollection.Contains(selectionControl) && _optionCollection.Contains(selectionOption) && (_isFeatureChecked == false))
                {
                    _isFeatureChecked = true; //Set the feature as selected
                    Utility.ChangedGroupVisibility(_schema.GetFeatureName().DisplayName,true);

                    //Update the change in the feature selection
                    ChangeCheckedState(true);
                }
            }
            if (selectionControl != null)
            {
                //Update the control selections and trigger the event for the GUI to update
                if (_controlCollection.Contains(selectionControl))
                {
                    //Fire the event only in the case of change in selection
                    if (_selectionControl != selectionControl)
                    {
                        _selectionControl = selectionControl;
                        Log.Msg(LogLevel.Info, "Notify the view that the control selection has changed");
                        OnSelectionControlChanged();
                    }
                }

                //Reset control selections to previous state in the case of an invalid selection
                else
                {
                    if (_schema.SetControlSelection(_selectionControl))
                    {
                        Log.Msg(LogLevel.Info, "Reverted back to previous selection");
                    }
                }
            }

            if (selectionOption != null)
            {
                //Update the option selections and trigger the event for the GUI to update
                if (_optionCollection.Contains(selectionOption))
                {
                    //Fire the event only in the case of change in selection
                    if (_selectionOption != selectionOption)
                    {
                        _selectionOption = selectionOption;
                        Log.Msg(LogLevel.Info, "Notify the view that the option selection has changed");
                        OnSelectionOptionChanged();
                    }
                }

                //Reset option selections to previous state in the case of an invalid selection
                else
                {
                    if (_schema.SetOptionSelection(_selectionOption))
                    {
                        Log.Msg(LogLevel.Info, "Reverted back to previous option selection");
                    }
                }
            }

            Log.Exit();
        }
    }
}
