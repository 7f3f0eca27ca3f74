using ConfigurationUtility.Framework.Model;
using ConfigurationUtility.LoggingSystem;
using ConfigurationUtility.Framework.View;
using ConfigurationUtility.Framework.Schema;


namespace ConfigurationUtility.Framework.Presenter
{
    /// <summary>
    /// Presenter class for the editable combo user control (EditableComboBox)
    /// Write Only Interface
    /// </summary>
    public class EditableSelectionFeaturePresenter : BasePresenter
    {
        public EditableSelectionFeaturePresenter(ISelectionFeatureView view, EditableSelectionFeatureModel model)
            : base(view, model)
        {
            Log.Enter();

            _view.OptionItems = _model.OptionItems;
            _view.SelectionOption = _model.SelectionOption;

            _view.SelectionOptionChanged += ViewSelectionOptionChanged;

            Log.Msg(LogLevel.Info, "subcribing TextOptionChnage Event");
            _view.TextOptionChanged += ViewSelectionOptionChanged;

            Log.Exit();
        }

        /// <summary>
        /// This function will be called by PrintSchemaCore on selection change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void ModelTextValueChanged(object sender, FeatureEventArgs<BaseData> e)
        {
            Log.Enter();

            if (e != null)
            {
                // let the view display the text value
                Log.Msg(LogLevel.Verbose, "Setting EditableCombo to {0}", new object[] { e.Data.ToString() });

                (_view as CheckEditableComboUserControlView).TextValueChanged(e.Data.ToString());
            }

            Log.Exit();
        }
    }
}
