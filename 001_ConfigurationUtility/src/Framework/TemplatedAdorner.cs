/*
 * Shows a data template beside, or partly over, a framework element through a single
 * ContentPresenter child. The constructor registers the presenter as both logical and visual
 * child, gives it the application's resources so styles in the template resolve, and listens for
 * data context changes so the template content is bound to the adorner's data context. Measuring
 * sizes the adorner to whatever the presenter wants. Arranging places the presenter at the
 * target's right edge, shifted left into the target when overlapped is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ConfigurationUtility.Framework
{
    /// <summary>
    /// This class is used for overlapping and non overlapping Adorner style.
    /// </summary>
    public class TemplatedAdorner : Adorner
    {
        // The Element the adorner is going to show the reset item for.
        protected FrameworkElement _target;

        // A boolean which indicates if the adorner is going to overlap the applied target ot not
        protected bool _overlapped;

        // to store the adorer added
        protected ContentPresenter _child = new ContentPresenter();

        /// <summary>
        /// Constructor initializes all data members and sets up datatemplate for adorner.
        /// </summary>
        /// <param name="target">Specifies the FrameworkElement which adorner is going to be adorned to</param>
        /// <param name="overlapped">Specifies if adorner is to be overlapped with the target element</param>
        /// <param name="isClipEnabled">Specifies if adorner is to be clipped with the target element</param>
        public TemplatedAdorner(FrameworkElement target, bool overlapped, bool isClipEnabled)
            : base(target)
        {
            LoggingSystem.Log.Enter();

            _target = target;

            // Logical registration lets the presenter take part in resource lookup and
            // inheritance; visual registration, matched by VisualChildrenCount and GetVisualChild,
            // lets it render and receive layout.
            AddLogicalChild(_child);
            AddVisualChild(_child);

            _overlapped = overlapped;
            // Adorner.IsClipEnabled decides whether drawing outside the adorned element's bounds
            // is cut off.
            IsClipEnabled = isClipEnabled;

            // Apply app resources to this.
            // This is needed because the app contains the style and other information.
            _child.Resources = Application.Current.Resources;

            // Content is only set when the data context changes, so the presenter stays empty
            // until the first change.
            DataContextChanged += OnDataContextChanged;

            LoggingSystem.Log.Exit();
        }

        public DataTemplate ContentTemplate
        {
            set { _child.ContentTemplate = value; }
        }

        /// <summary>
        /// This is an override method, MeasureOverride
        /// </summary>
        /// <param name="constraint"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // The constraint is passed on unchanged, so the adorner asks for exactly the size its
            // template content wants.
            _child.Measure(constraint);
            return _child.DesiredSize;
        }

        /// <summary>
        /// This is override method of ArrangeOverride
        /// </summary>
        /// <param name="finalSize">Specifies final size of adorner</param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Example with a target 200 wide and an adorner 60 wide: not overlapped, x is 200 and
            // the adorner sits fully to the right; overlapped, x is 200 - 40 = 160, so two thirds
            // of it covers the target's right end and one third sticks out.
            double targetRight = _target.ActualWidth;

            if (_overlapped)
            {
                targetRight -= ((finalSize.Width * 2) / 3);
            }

            // The top is always 0, so the adorner lines up with the target's top edge.
            Rect r = new Rect(targetRight, 0, finalSize.Width, finalSize.Height);
            _child.Arrange(r);
            return finalSize;
        }

        /// <summary>
        /// GetVisualChild override
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            // Do not allow index out of range.
            if (0 != index)
            {
                // Only index 0 exists, because VisualChildrenCount always reports the one
                // presenter.
                throw new ArgumentOutOfRangeException("index", index, "Index must be zero");
            }
            return _child;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        private void OnDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // This is applied so that the content can receive the value of the data context of the
            // element its adorning.
            _child.Content = DataContext;
        }
    }
}
