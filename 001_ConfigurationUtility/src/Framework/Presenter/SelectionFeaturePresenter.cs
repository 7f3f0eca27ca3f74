using ConfigurationUtility.Framework.Model;
using ConfigurationUtility.Framework.View;
using ConfigurationUtility.LoggingSystem;

//see remarks section of MVP blog below for a good explanation of testable design
//https://msdn.microsoft.com/en-us/magazine/dn630647.aspx

namespace ConfigurationUtility.Framework.Presenter
{
    /// <summary>
    /// Presenter for a SelectionFeature View/Model
    /// </summary>
    /// <remarks>
    /// implements the BasePresenter class</remarks>
    public class SelectionFeaturePresenter : BasePresenter
    {
        /// <summary>
        /// SelectionFeaturePresenter constructor
        /// </summary>
        /// <param name="view"></param>
        /// <param name="model"></param>
        public SelectionFeaturePresenter(ISelectionFeatureView view, SelectionFeatureModel model)
            : base (view, model)
        {
            Log.Enter();
            _view.OptionItems = _model.OptionItems;
            _view.SelectionOption = _model.SelectionOption;
            _view.SelectionOptionChanged += ViewSelectionOptionChanged;
            Log.Exit();
        }
    }
}
