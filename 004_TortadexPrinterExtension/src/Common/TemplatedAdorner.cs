/*
 * Adorner hosting a single ContentPresenter that shows a DataTemplate beside the adorned element.
 * The template is supplied through a write-only property. Whenever the adorner's DataContext
 * changes, it becomes the presenter's Content. Layout places the content at the target's right
 * edge, or pulls it left by two thirds of its width when overlapped.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;

namespace Tortadex.PrinterExtension.Common
{
	public class TemplatedAdorner : Adorner
	{
		protected FrameworkElement _target;
		protected bool _overlapped;
		protected ContentPresenter _child = new ContentPresenter();

		public TemplatedAdorner(FrameworkElement target, bool overlapped)
			: base(target)
		{
			_target = target;
			// Registering the presenter as both logical and visual child, together with the two
			// overrides below, makes WPF measure, arrange and render it.
			AddLogicalChild(_child);
			AddVisualChild(_child);

			_overlapped = overlapped;

			// The application's resources are given to the presenter so that resources used in the
			// template can be resolved from the adorner layer.
			_child.Resources = Application.Current.Resources;

            // The presenter's Content is set only from this handler, so it stays empty until the
            // DataContext changes.
            DataContextChanged += OnDataContextChanged;                        
		}

		public DataTemplate ContentTemplate
		{
			set { _child.ContentTemplate = value; }
		}

		protected override Size MeasureOverride(Size constraint)
		{
			_child.Measure(constraint);

			return _child.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// Example: with a target 100 wide, content 30 wide and overlapped set, left is 100 −
			// 20 = 80.
			double left = _target.ActualWidth;
			
			if (_overlapped)
				left -= finalSize.Width * 2.0 / 3.0;
			
			Rect childLocation = new Rect(left, 0, finalSize.Width, finalSize.Height);

			_child.Arrange(childLocation);

			return finalSize;
		}

		protected override Visual GetVisualChild(int index)
		{
			// The presenter is the only visual child, so index 0 is the only valid index.
			if (index != 0) throw new ArgumentOutOfRangeException("index", index, "Index must be zero");

			return _child;
		}

		protected override int VisualChildrenCount
		{
			get { return 1; }
		} 

		/// <summary>
		/// Sets the DataContext for the data template ContentPresenter
		/// </summary>
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			_child.Content = DataContext;
		}
	}
}
