using ConfigurationUtility.Framework.Schema;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Framework.View;
using ConfigurationUtility.Framework.Model;

using System;

namespace ConfigurationUtility.Framework.Presenter
{
    /// <summary>
    /// Presenter class for the spin edit feature (SpinEditUserControl)
    /// </summary>
    public class SpinEditableFeaturePresenter : BasePresenter
    {
        public SpinEditableFeaturePresenter(SpinEditUserControl view, SpinEditFeatureModel model)
            : base(view, model)
        {
            Log.Enter();

            Log.Msg(LogLevel.Info, "subcribing TextOptionChnage Event");
            _view.TextOptionChanged += ViewSelectionOptionChanged;

            // Hook up help texts with the buttons.
            view.IncrementButtonHelpText = model.IncrementButtonHelpText;
            view.DecrementButtonHelpText = model.DecrementButtonHelpText;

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
                // let the view display the count value
                try
                {
                    ((SpinEditUserControl)_view).Count = Int32.Parse(e.Data.Id);

                    Log.Msg(LogLevel.Verbose, "view type SpinEditUserControl");
                }
                catch (Exception ex)
                {
                    Log.Msg(LogLevel.Critical, ("Exception occur:" + ex));
                }
            }

            Log.Exit();
        }
    }
}
