using System;
using System.Collections.ObjectModel;
using ConfigurationUtility.Framework.Schema;
using ConfigurationUtility.LoggingSystem;


namespace ConfigurationUtility.Framework.Model
{
    /// <summary>
    /// Base Model for a feature
    /// </summary>
    /// <remarks>
    ///  Holds a reference to its data schema Interface type e.g. ISelectionFeatureSchema</remarks>
    public abstract class BaseModel
    {
        #region private members
        protected ISelectionFeatureSchema _schema { get; set; }

        protected BaseData _selectionOption;
        protected BaseData _selectionControl;

        protected bool _isFeatureChecked;
        bool _isValid;

        protected ReadOnlyCollection<BaseData> _optionCollection;
        protected ReadOnlyCollection<BaseData> _controlCollection;
        #endregion //end private members

        /// <summary>
        /// Event fires when model control value changed
        /// </summary>
        public event EventHandler<FeatureEventArgs<BaseData>> ControlValueChanged = (e, h) => { };

        /// <summary>
        /// Event fires when model option value changed
        /// </summary>
        public event EventHandler<FeatureEventArgs<BaseData>> OptionValueChanged = (e, h) => { };

        /// <summary>
        /// Event fires when model text value changed
        /// </summary>
        public event EventHandler<FeatureEventArgs<BaseData>> TextValueChanged = (e, h) => { };

        /// <summary>
        /// Event fires when model check state changed
        /// </summary>
        public event EventHandler<FeatureEventArgs<bool>> CheckedStateChanged = (e, h) => { };

        protected BaseModel(ISelectionFeatureSchema schema)
        {
            Log.Enter();
            _schema = schema;

            Log.Msg(LogLevel.Info, "Registering for Events");
            RegisterForEvents();

            _isValid = true;

            Log.Exit();
        }

        ~BaseModel()
        {
            Log.Enter();

            Log.Msg(LogLevel.Info, "Unregistering the Events");
            UnRegisterFromEvents();

            Log.Enter();
        }

        /// <summary>
        /// Register all the EventHandlers for the Model
        /// </summary>
        protected void RegisterForEvents()
        {
            Log.Enter("Registering for Events");
            Log.Msg(LogLevel.Verbose, "Registering for schema changes");
            _schema.SchemaChanged += OnSchemaChanged;
            Log.Exit();
        }

        /// <summary>
        /// Unregister from all EventHandlers for the Model
        /// </summary>
        protected virtual void UnRegisterFromEvents()
        {
            Log.Msg(LogLevel.Verbose, "Unregistering for schema changes");
            _schema.SchemaChanged -= OnSchemaChanged;
            Log.Msg(LogLevel.Verbose, "No longer registered for schema changes");
        }

        #region public api

        #region public properties

        /// <summary>
        /// Gets and sets the selected option
        /// </summary>
        public virtual BaseData SelectionOption
        {
            get { return _selectionOption; }
            // model properties will trigger the model change event to notify the view of the change
            set
            {
                if (_selectionOption != value)
                {
                    SetCurrentOptionSelection(value);
                }
            }
        }

        /// <summary>
        /// Gets and sets the selected control
        /// </summary>
        public virtual BaseData SelectionControl
        {
            get { return _selectionControl; }
            // model properties will trigger the model change event to notify the view of the change
            set
            {
                if (_selectionControl != value)
                {
                    SetCurrentControlSelection(value);
                }
            }
        }

        /// <summary>
        /// Returns the collection of option items
        /// </summary>
        public virtual ReadOnlyCollection<BaseData> OptionItems
        {
            get { return _optionCollection; }
            set { _optionCollection = value; }
        }

        /// <summary>
        /// Returns the collection of control items
        /// </summary>
        public virtual ReadOnlyCollection<BaseData> ControlItems
        {
            get { return _controlCollection; }
            set { _controlCollection = value; }
        }

        /// <summary>
        /// Gets and sets the model's check state
        /// </summary>
        public virtual bool IsFeatureChecked
        {
            get { return _isFeatureChecked; }
            // model properties will trigger the model change event to notify the view of the change
            set
            {
                if(_isFeatureChecked != value)
                {
                    SetCurrentFeature(value);
                }
            }
        }

        /// <summary>
        /// Gets and sets the model's isvalid state
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }
       
        /// <summary>
        /// Gets the display name for the model's feature group
        /// </summary>
        public virtual string FeatureDisplayName
        {
            get
            {
                return _schema.GetFeatureName().DisplayName;
            }
        }
        #endregion //end public properties
        #endregion //end public api

        #region private and protected implementation

        /// <summary>
        /// sets the current Option selection
        /// </summary>
        /// <param name="value"></param>
        protected virtual void SetCurrentOptionSelection(BaseData value)
        {
            Log.Enter();

            //first make sure the value is not the same and value is a valid value in the collection
            if (Equals(value, _selectionOption))
            {
                Log.Msg(LogLevel.Info, "No change in selected value");
                return;
            }

            //then check to make sure _optionCollection contains the value
            if (!_optionCollection.Contains(value))
            {
                Log.Msg(LogLevel.Info, "OnSelectionOptionChanged Fire changed event to notify the view to revert back to a valid state");
                OnSelectionOptionChanged();
                return;
            }

            // valid now call associated schema
            if (_schema.SetOptionSelection(value))
            {
                Log.Msg(LogLevel.Info, "Setting new option");
                _selectionOption = value;
            }
            else
            {
                // event fires to notify the view to revert back to a valid state
                Log.Msg(LogLevel.Info, "fire OnSelectionOptionChanged evet");
                OnSelectionOptionChanged();
            }

            Log.Exit();
        }

        /// <summary>
        /// sets the current control selection
        /// </summary>
        /// <param name="value"></param>
        protected virtual void SetCurrentControlSelection(BaseData value)
        {
            Log.Enter();
            
            //first make sure the value is not the same and value is a valid value in the collection
            if (Equals(value, _selectionControl))
            {
                Log.Msg(LogLevel.Info, "No change in selected value");
                return;
            }

            //then check to make sure _controlCollection contains the value
            if (!_controlCollection.Contains(value))
            {
                Log.Msg(LogLevel.Info, "OnSelectionControlChanged Fire changed event to notify the view to revert back to a valid state");
                OnSelectionControlChanged();
                return;
            }

            // valid now call associated schema
            if (_schema.SetControlSelection(value))
            {
                Log.Msg(LogLevel.Info, "Setting new control");
                _selectionControl = value;
            }
            else
            {
                // event fires to notify the view to revert back to a valid state
                Log.Msg(LogLevel.Info, "Fire OnSelectionControlChanged evet");
                OnSelectionControlChanged();
            }
            Log.Exit();
        }

        /// <summary>
        /// set the current model check state
        /// </summary>
        /// <param name="value"></param>
        protected virtual void SetCurrentFeature(bool value)
        {
            Log.Enter();
            //Call the model schema to process the new value
            if (_schema.SetFeature(value)) // returns true if success
            {
                Log.Msg(LogLevel.Info, "Setting featureChecked to {0}", new object[] { value });
                _isFeatureChecked = value;
            }

            Log.Exit();
        }

        protected void ChangeCheckedState(bool state)
        {
            Log.Msg(LogLevel.Info, "ChangeCheckedState event fired with state {0}", new object[] { state });
            CheckedStateChanged(this, new FeatureEventArgs<bool>(state));
        }

        /// <summary>
        /// Notify the view that the selection was changed
        /// </summary>
        protected virtual void OnSelectionOptionChanged()
        {
            Log.Msg(LogLevel.Info, "OnSelectionOptionChanged event fired with option {0}", new object[] { _selectionOption });
            OptionValueChanged(this, new FeatureEventArgs<BaseData>(_selectionOption));
        }

        /// <summary>
        /// Notifies view the text has been changed to new value
        /// </summary>
        protected virtual void OnTextOptionChanged()
        {
            Log.Msg(LogLevel.Info, "OnTextOptionChanged event fired with option {0}", new object[] { _selectionOption });
            TextValueChanged(this, new FeatureEventArgs<BaseData>(_selectionOption));
        }

        /// <summary>
        /// Notifies view that the control changed
        /// </summary>
        protected virtual void OnSelectionControlChanged()
        {
            Log.Msg(LogLevel.Info, "OnSelectionControlChanged event fired with control {0}", new object[] { _selectionControl });
            ControlValueChanged(this, new FeatureEventArgs<BaseData>(_selectionControl));
        }

        /// <summary>
        /// Monitor for schema changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected abstract void OnSchemaChanged(Object sender, FeatureEventArgs<bool> e);

        #endregion //end private and protected implementations
    }
}
