/*
 * User control that shows a title and a subtitle, each with its own style, plus a right-arrow
 * style. It re-raises its inner button's click as its own Click event. The constructor makes the
 * control its own DataContext, so bindings in its XAML resolve against these dependency
 * properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Common
{
    /// <summary>
    /// Interaction logic for LinkButton.xaml
    /// </summary>
    public partial class LinkButton : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkButton"/> class.
        /// </summary>
        public LinkButton()
        {
            this.InitializeComponent();
            // This assignment comes after InitializeComponent, so the XAML's bindings look up
            // properties on this LinkButton instance.
            DataContext = this;
        }

        #endregion

        #region Event Field

        /// <summary>
        /// The empty delegate means Button_Click can raise Click even when nothing has subscribed.
        /// </summary>
        public event EventHandler<RoutedEventArgs> Click = delegate { };

        #endregion

        #region Dependency Property Fields

        /// <summary>
        /// The style properties are registered with null metadata, so they default to null until
        /// set.
        /// </summary>
        public static readonly DependencyProperty RightArrowStyleProperty = DependencyProperty.Register(
          "RightArrowStyle", typeof(Style), typeof(LinkButton), null);

        /// <summary>
        /// Title and SubTitle default to an empty string, not null.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
          "Title", typeof(string), typeof(LinkButton), new PropertyMetadata(""));

        public static readonly DependencyProperty TitleTextStyleProperty = DependencyProperty.Register(
          "TitleTextStyle", typeof(Style), typeof(LinkButton), null);

        public static readonly DependencyProperty SubTitleProperty = DependencyProperty.Register(
          "SubTitle", typeof(string), typeof(LinkButton), new PropertyMetadata(""));

        /// <summary>
        /// The registered name is "SubTitleTextStyle". It matches the SubTitleTextStyle property,
        /// not this field's name, and the dependency system uses the registered name.
        /// </summary>
        public static readonly DependencyProperty SubTitleStyleProperty = DependencyProperty.Register(
          "SubTitleTextStyle", typeof(Style), typeof(LinkButton), null);

        #endregion

        #region Properties

        /// <summary>
        /// Each wrapper reads and writes only through GetValue and SetValue, so values set from
        /// XAML, styles or bindings show up here as well.
        /// </summary>
        public Style RightArrowStyle
        {
            get
            {
                return (Style)this.GetValue(RightArrowStyleProperty);
            }
            set
            {
                this.SetValue(RightArrowStyleProperty, value);
            }
        }
        public string Title
        {
            get
            {
                return (string)this.GetValue(TitleProperty);
            }
            set
            {
                this.SetValue(TitleProperty, value);
            }
        }

        public Style TitleTextStyle
        {
            get
            {
                return (Style)this.GetValue(TitleTextStyleProperty);
            }
            set
            {
                this.SetValue(TitleTextStyleProperty, value);
            }
        }

        public string SubTitle
        {
            get
            {
                return (string)this.GetValue(SubTitleProperty);
            }
            set
            {
                this.SetValue(SubTitleProperty, value);
            }
        }

        public Style SubTitleTextStyle
        {
            get
            {
                return (Style)this.GetValue(SubTitleStyleProperty);
            }
            set
            {
                this.SetValue(SubTitleStyleProperty, value);
            }
        }

        #endregion

        #region Events

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            // The sender and arguments are forwarded unchanged, so subscribers see the inner
            // button as the sender, not the LinkButton.
            Click(sender, e);
        }
        #endregion
    }


}
