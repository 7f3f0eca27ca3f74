using System;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using System.Windows.Controls;
using System.Windows;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.FaxNames
{
    [FeatureStackId(FeatureStackId.FaxNames, FeatureStackLevel.Silver)]
    public partial class FaxNamesView : ContentFeatureView<BaseData>
    {
        #region Members
        private EventHandler<FeatureEventArgs<BaseData>> _featureContentChanged = delegate { };//avoid null checks
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor initializing members
        /// </summary>
        public FaxNamesView()
        {
            InitializeComponent();

            DataContext = this;

            FaxNamesTextBox.TextBoxCtrl.TextChanged += new TextChangedEventHandler(TextBoxCtrl_TextChanged);
            FaxNamesTextBox.TextBoxCtrl.LostFocus += new RoutedEventHandler(TextBoxCtrl_LostFocus);

            Loaded += new RoutedEventHandler(FaxNamesView_Loaded);
        }

        void FaxNamesView_Loaded(object sender, RoutedEventArgs e)
        {
            //set content to base content coming from SDO
            string fname = FeatureContent.DisplayName;
            if (!string.IsNullOrEmpty(fname) && (fname.Equals("LoggedInUserName")))
            {
                fname = System.Environment.UserName;
            }

            FaxNamesTextBox.TextBoxCtrl.Text = fname;
            BaseData _content = new BaseData(fname, fname);
            this._featureContentChanged(sender, new FeatureEventArgs<BaseData>(_content));
            return;
        }

        #endregion

        #region Events

        /// <summary>
        /// This is called when the control loses focus when the value is changed and data could be saved
        /// </summary>
        /// <param name="sender">The object that sends this event</param>
        /// <param name="e">Contains event data</param>
        void TextBoxCtrl_LostFocus(object sender, RoutedEventArgs e)
        {
            string data = (sender as TextBox).Text;
            Log.Msg(LogLevel.Inform, "User name ='{0}'", data);
            BaseData _content = new BaseData(data, data);
            this._featureContentChanged(sender, new FeatureEventArgs<BaseData>(_content));
            return;
        }

        /// <summary>
        /// This is the event that gets called when we interract with the textbox
        /// </summary>
        /// <param name="sender">The object that sends this event</param>
        /// <param name="e">Contains event data</param>
        void TextBoxCtrl_TextChanged(object sender, RoutedEventArgs e)
        {
            string data = (sender as TextBox).Text;
            Log.Msg(LogLevel.Inform, "Content ='{0}'", data);
            BaseData _content = new BaseData(data, data);
            this._featureContentChanged(sender, new FeatureEventArgs<BaseData>(_content));
            return;
        }
        #endregion

        #region ContentFeatureView overrides

        public override void UpdateView()
        {
            string fname = FeatureContent.DisplayName;
            if (!string.IsNullOrEmpty(fname) && (fname.Equals("LoggedInUserName")))
            {
                fname = System.Environment.UserName;
            }

            FaxNamesTextBox.TextBoxCtrl.Text = fname;
        }

        public override event EventHandler<FeatureEventArgs<BaseData>> FeatureContentChanged
        {
            add { _featureContentChanged = (EventHandler<FeatureEventArgs<BaseData>>)Delegate.Combine(_featureContentChanged, value); }
            remove { _featureContentChanged = (EventHandler<FeatureEventArgs<BaseData>>)Delegate.Remove(_featureContentChanged, value); }
        }
        #endregion
    }
}
