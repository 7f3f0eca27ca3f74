using ConfigurationUtility.Framework.Schema;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Framework.View;
using ConfigurationUtility.Framework.Model;

using System;

namespace ConfigurationUtility.Framework.Presenter
{
    /// <summary>
    /// Presenter class for the editable feature (TextBoxUserControl)
    /// </summary>
    public class EditableFeaturePresenter : BasePresenter
    {
        public EditableFeaturePresenter(ISelectionFeatureView view, EditableFeatureModel model)
            : base(view, model)
        {
            Log.Enter();

            Log.Msg(LogLevel.Info, "subcribing TextOptionChnage Event");
            _view.TextOptionChanged += ViewSelectionOptionChanged;

            Log.Exit();
        }

        /// <summary>
        /// This function will be called by PrintSchemaCore on Selection change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void ModelTextValueChanged(object sender, FeatureEventArgs<BaseData> e)
        {
            Log.Enter();

            if (e != null)
            {
                // let the view display the text value
                try
                {
                    Log.Msg(LogLevel.Verbose, "view type TextBoxUserControl");
                    ((TextBoxUserControl)_view).Text = e.Data.Id;
                }
                catch (Exception ex)
                {
                    Log.Msg(LogLevel.Critical,("Exception occur:" + ex));
                }                              
            }

            Log.Exit();
        }
    }
}
