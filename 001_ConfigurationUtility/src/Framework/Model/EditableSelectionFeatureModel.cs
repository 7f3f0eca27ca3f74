using ConfigurationUtility.Framework.Schema;
using ConfigurationUtility.LoggingSystem;

namespace ConfigurationUtility.Framework.Model
{
    /// <summary>
    /// Provides the data and methods to process of a selection feature controllable by an editable combo box (bindable within the XAML)
    /// </summary>
    public class EditableSelectionFeatureModel : BaseModel
    {
       
        /// <summary>
        /// Constructor for the EditableSelectionFeatureModel class
        /// </summary>
        /// <param name="schema">A reference to the editable selection feature schema</param>
        public EditableSelectionFeatureModel(ISelectionFeatureSchema schema) : base(schema)
        {
            Log.Enter();

            _schema = schema;
            _optionCollection = _schema.GetOptionItems();
            _controlCollection = _schema.GetControlItems();

            if (_controlCollection.Count == 0)
            {
                Log.Msg(LogLevel.Info, "Control Collection count 0");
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
                        Log.Msg(LogLevel.Info, "Setting first item as current option selection");
                        _selectionOption = new BaseData(_optionCollection[0].Id, _optionCollection[0].DisplayName);
                    
                    }
                }

                if (_selectionControl == null)
                {
                    _selectionControl = _schema.GetControlSelection();
                    if (_selectionControl == null)
                    {
                        // Set the default values in the case no information on the current selection exists.
                        Log.Msg(LogLevel.Info, "Setting first item as current control selection");
                        _selectionControl = new BaseData(_controlCollection[0].Id, _controlCollection[0].DisplayName);
                    }
                }
            }
            catch(System.Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Could not find the current selection from the Ticket.");
                IsValid = false;
            }

            Log.Exit();
        }

        /// <summary>
        /// Method to set the current option selection, if always any constraints are met.
        /// </summary>
        /// <param name="value">Reference to the base data that contains the ID and Display Value of the option</param>
        protected override void SetCurrentOptionSelection(BaseData value)
        {
            Log.Enter();

            //If the value is null then fired as a result of invalid entry
            if (value.Id == null)
            {
                Log.Msg(LogLevel.Info, "TextOptionChanged event fired as value is null");
                OnTextOptionChanged();
                return;
            }

            //Avoid the unnecessary repetition of steps for no change in value
            if (value.Equals(_selectionOption))
            {
                Log.Msg(LogLevel.Info, "No change in SelectionOption");
                return;
            }

            //Update the new value in the ticket and component selection value
            if (_schema.SetOptionSelection(value))
            {
                Log.Msg(LogLevel.Info, "Setting new value in Option: {0}", new object[] { value });
                _selectionOption = value;
            }
            else
            {
                //Revert back to the previous value in the selection if an invalid entry is passed.
                Log.Msg(LogLevel.Info, "Revert back to old valid state");
                OnTextOptionChanged();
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
                if (_controlCollection.Contains(selectionControl) && (_isFeatureChecked == false))
                {
                    _isFeatureChecked = true; //Set the feature as selected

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
                        Log.Msg(LogLevel.Info, "Notify the view that the selection has changed");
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

            //Update the option selections and trigger the event for the GUI to update
            if (selectionOption != null)
            {
                //Fire the event only in the case of change in selection
                if (_selectionOption != selectionOption)
                {
                    _selectionOption = selectionOption;
                    Log.Msg(LogLevel.Info, "Notify the view that the text has changed");
                    OnTextOptionChanged();
                }
            }

            Log.Exit();
        }

    }
}
