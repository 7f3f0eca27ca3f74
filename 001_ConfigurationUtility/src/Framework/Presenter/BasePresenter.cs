using System;
using ConfigurationUtility.Framework.Model;
using ConfigurationUtility.Framework.View;
using ConfigurationUtility.LoggingSystem;

namespace ConfigurationUtility.Framework.Presenter
{
    /// <summary>
    /// Presenter for model and view changes
    /// </summary>
    public abstract class BasePresenter
    {
        protected ISelectionFeatureView _view;
        protected BaseModel _model;

        /// <summary>
        /// Presenter constructor
        /// </summary>
        /// <remarks>subscribe to the view's and 
        /// Model's selection changed events</remarks>
        /// <param name="view"></param>
        /// <param name="model"></param> 
        public BasePresenter(ISelectionFeatureView view, BaseModel model)
        {
            Log.Enter();
            _view = view;
            _model = model;

            Log.Msg(LogLevel.Info, "Feature DisplayName: {0}", new object[] { _model.FeatureDisplayName });

            _view.FeatureDisplayName = _model.FeatureDisplayName;
            _view.IsFeatureChecked = _model.IsFeatureChecked;
            _view.ControlItems = _model.ControlItems;
            _view.SelectionControl = _model.SelectionControl;
            _view.SelectionOption = _model.SelectionOption;

            Log.Msg(LogLevel.Info, "Subscribing events");

            _view.SelectionControlChanged += ViewSelectionControlChanged;
            _view.CheckBoxChanged += ViewCheckBoxChanged;

            _model.ControlValueChanged += ModelSelectionControlChanged;
            _model.OptionValueChanged += ModelSelectionOptionChanged;
            _model.CheckedStateChanged += ModelCheckedStateChanged;
            _model.TextValueChanged += ModelTextValueChanged;

            Log.Exit();
        }

        #region Model event handlers

        /// <summary>
        /// Handler for Model Selection changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void ModelSelectionOptionChanged(object sender, FeatureEventArgs<BaseData> e)
        {
            Log.Enter();

            if (e != null)
            {
                Log.Msg(LogLevel.Info, "Model Selected Option: {0}", new object[] { e.Data.DisplayName });
                _view.SelectionOption = e.Data;
            }

            Log.Exit();
        }

        /// <summary>
        /// Handler for Model Text changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void ModelTextValueChanged(object sender, FeatureEventArgs<BaseData> e)
        {
            // default behavior: do nothing
        }

        /// <summary>
        /// Handler for Model Control Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void ModelSelectionControlChanged(object sender, FeatureEventArgs<BaseData> e)
        {
            Log.Enter();

            if (e != null)
            {
                Log.Msg(LogLevel.Info, "Model Selected Control: {0}", new object[] { e.Data.DisplayName });
                _view.SelectionControl = e.Data;
            }

            Log.Exit();
        }

        /// <summary>
        /// Handler for Model changes to check box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void ModelCheckedStateChanged(object sender, FeatureEventArgs<bool> e)
        {
            Log.Enter();

            if (e != null)
            {
                Log.Msg(LogLevel.Info, "Model Changed Checked state: {0}", new object[] { e.Data });
                _view.IsFeatureChecked = e.Data;
            }

            Log.Exit();
        }
        #endregion //end Model event handlers

        #region View event handlers

        /// <summary>
        /// Handler for View option changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void ViewSelectionOptionChanged(object sender, FeatureEventArgs<BaseData> e)
        {
            Log.Enter();

            if (e != null)
            {
                Log.Msg(LogLevel.Info, "View Selected Option: {0}", new object[] { e.Data.DisplayName });
                _model.SelectionOption = e.Data;
            }

            Log.Exit();
        }

        /// <summary>
        /// Handler for View Control changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void ViewSelectionControlChanged(object sender, FeatureEventArgs<BaseData> e)
        {
            Log.Enter();

            if (e != null)
            {
                Log.Msg(LogLevel.Info, "View Selected Control: {0}", new object[] { e.Data.DisplayName });
                _model.SelectionControl = e.Data;
            }

            Log.Exit();
        }

        /// <summary>
        /// Handler for View checkbox changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ischecked"></param>
        protected virtual void ViewCheckBoxChanged(Object sender, FeatureEventArgs<bool> ischecked)
        {
            Log.Enter();

            Log.Msg(LogLevel.Info, "View Changed Checked state: {0}", new object[] { ischecked.Data });
            _model.IsFeatureChecked = ischecked.Data;

            Log.Exit();
        }
        #endregion //end View event handlers
    }
}
