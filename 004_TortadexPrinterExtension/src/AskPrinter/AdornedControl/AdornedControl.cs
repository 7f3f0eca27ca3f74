/*
 * A content control that can lay a second element (AdornerContent) over its content in the
 * adorner layer, for example the "please wait" overlay of the print-preferences window while the
 * printer is asked for its options. IsAdornerVisible shows or hides it; the placement properties
 * put the adorner inside the control's edges or just outside them, and the adorner element's own
 * alignment picks the edge (Stretch covers the whole control).
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Tortadex.PrinterExtension.AskPrinter.AdornedControl
{
    /// <summary>
    /// A ContentControl that shows AdornerContent in an adorner over its content.
    /// </summary>
    public class AdornedControl : ContentControl
    {
        public static readonly DependencyProperty IsAdornerVisibleProperty =
            DependencyProperty.Register("IsAdornerVisible", typeof(bool), typeof(AdornedControl),
                new FrameworkPropertyMetadata(false, OnIsAdornerVisibleChanged));

        public static readonly DependencyProperty AdornerContentProperty =
            DependencyProperty.Register("AdornerContent", typeof(FrameworkElement), typeof(AdornedControl),
                new FrameworkPropertyMetadata(null, OnAdornerContentChanged));

        public static readonly DependencyProperty HorizontalAdornerPlacementProperty =
            DependencyProperty.Register("HorizontalAdornerPlacement", typeof(AdornerPlacement), typeof(AdornedControl),
                new FrameworkPropertyMetadata(AdornerPlacement.Inside));

        public static readonly DependencyProperty VerticalAdornerPlacementProperty =
            DependencyProperty.Register("VerticalAdornerPlacement", typeof(AdornerPlacement), typeof(AdornedControl),
                new FrameworkPropertyMetadata(AdornerPlacement.Inside));

        private AdornerLayer _adornerLayer;
        private ContentAdorner _adorner;

        public AdornedControl()
        {
            Focusable = false;
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Shows (true) or hides (false) the adorner.
        /// </summary>
        public bool IsAdornerVisible
        {
            get { return (bool)GetValue(IsAdornerVisibleProperty); }
            set { SetValue(IsAdornerVisibleProperty, value); }
        }

        /// <summary>
        /// The element shown in the adorner layer over the content.
        /// </summary>
        public FrameworkElement AdornerContent
        {
            get { return (FrameworkElement)GetValue(AdornerContentProperty); }
            set { SetValue(AdornerContentProperty, value); }
        }

        /// <summary>
        /// Whether the adorner sits inside the left and right edges or just outside them.
        /// </summary>
        public AdornerPlacement HorizontalAdornerPlacement
        {
            get { return (AdornerPlacement)GetValue(HorizontalAdornerPlacementProperty); }
            set { SetValue(HorizontalAdornerPlacementProperty, value); }
        }

        /// <summary>
        /// Whether the adorner sits inside the top and bottom edges or just outside them.
        /// </summary>
        public AdornerPlacement VerticalAdornerPlacement
        {
            get { return (AdornerPlacement)GetValue(VerticalAdornerPlacementProperty); }
            set { SetValue(VerticalAdornerPlacementProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateAdorner();
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            // A new parent may mean a new adorner layer.
            RemoveAdorner();
            base.OnVisualParentChanged(oldParent);
            UpdateAdorner();
        }

        private static void OnIsAdornerVisibleChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((AdornedControl)o).UpdateAdorner();
        }

        private static void OnAdornerContentChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            AdornedControl control = (AdornedControl)o;
            control.RemoveAdorner();
            control.UpdateAdorner();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_adorner != null)
            {
                _adorner.DataContext = DataContext;
            }
        }

        private void UpdateAdorner()
        {
            if (IsAdornerVisible)
            {
                AddAdorner();
            }
            else
            {
                RemoveAdorner();
            }
        }

        private void AddAdorner()
        {
            if (_adorner != null || AdornerContent == null)
            {
                return;
            }

            if (_adornerLayer == null)
            {
                _adornerLayer = AdornerLayer.GetAdornerLayer(this);
            }

            // Before the control is in a visual tree with an adorner layer the adorner cannot be
            // added; OnVisualParentChanged and OnApplyTemplate try again.
            if (_adornerLayer != null)
            {
                _adorner = new ContentAdorner(AdornerContent, this);
                _adorner.DataContext = DataContext;
                _adornerLayer.Add(_adorner);
            }
        }

        private void RemoveAdorner()
        {
            if (_adorner != null && _adornerLayer != null)
            {
                _adornerLayer.Remove(_adorner);
                _adorner.DisconnectChild();
            }

            _adorner = null;
            _adornerLayer = null;
        }

        /// <summary>
        /// The adorner that hosts AdornerContent and places it by the owner's placement settings.
        /// </summary>
        private class ContentAdorner : Adorner
        {
            private readonly FrameworkElement _child;
            private readonly AdornedControl _owner;

            public ContentAdorner(FrameworkElement child, AdornedControl owner)
                : base(owner)
            {
                _child = child;
                _owner = owner;
                AddLogicalChild(_child);
                AddVisualChild(_child);
            }

            public void DisconnectChild()
            {
                RemoveLogicalChild(_child);
                RemoveVisualChild(_child);
            }

            protected override Size MeasureOverride(Size constraint)
            {
                _child.Measure(constraint);
                return _child.DesiredSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                double ownerWidth = _owner.ActualWidth;
                double ownerHeight = _owner.ActualHeight;
                double width = _child.DesiredSize.Width;
                double height = _child.DesiredSize.Height;
                double x;
                double y;

                switch (_child.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        x = _owner.HorizontalAdornerPlacement == AdornerPlacement.Outside ? -width : 0;
                        break;
                    case HorizontalAlignment.Right:
                        x = _owner.HorizontalAdornerPlacement == AdornerPlacement.Outside ? ownerWidth : ownerWidth - width;
                        break;
                    case HorizontalAlignment.Center:
                        x = (ownerWidth - width) / 2;
                        break;
                    default:
                        x = 0;
                        width = ownerWidth;
                        break;
                }

                switch (_child.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        y = _owner.VerticalAdornerPlacement == AdornerPlacement.Outside ? -height : 0;
                        break;
                    case VerticalAlignment.Bottom:
                        y = _owner.VerticalAdornerPlacement == AdornerPlacement.Outside ? ownerHeight : ownerHeight - height;
                        break;
                    case VerticalAlignment.Center:
                        y = (ownerHeight - height) / 2;
                        break;
                    default:
                        y = 0;
                        height = ownerHeight;
                        break;
                }

                _child.Arrange(new Rect(x, y, width, height));
                return finalSize;
            }

            protected override int VisualChildrenCount
            {
                get { return 1; }
            }

            protected override Visual GetVisualChild(int index)
            {
                if (index != 0)
                {
                    throw new ArgumentOutOfRangeException("index", index, "Index must be zero");
                }

                return _child;
            }

            protected override IEnumerator LogicalChildren
            {
                get { return new ArrayList { _child }.GetEnumerator(); }
            }
        }
    }
}
