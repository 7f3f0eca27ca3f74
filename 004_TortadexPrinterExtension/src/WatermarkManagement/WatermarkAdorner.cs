/*
 * Places the adorner's child at the adorned element's bottom-right corner, either just inside that
 * corner or hanging outside it.
 */
using Tortadex.PrinterExtension.Common;
using System.Windows;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    /// <summary>
    /// Templated adorner placed at the corner of a watermark preview
    /// </summary>
    class WatermarkAdorner : TemplatedAdorner
    {
        public WatermarkAdorner(FrameworkElement target, bool overlapped) : base(target, overlapped) { }
        
        protected override Size ArrangeOverride(Size finalSize)
        {
            double x = this._target.ActualWidth;
            double y = this._target.ActualHeight;

            // Overlapped pulls the child back by its own size: with a 200x100 target and a 16x16
            // child, the rect starts at (184, 84).
            if (this._overlapped == true)
            {
                x -= finalSize.Width;
                y -= finalSize.Height;
            }

            Rect rect = new Rect(x, y, finalSize.Width, finalSize.Height);
            _child.Arrange(rect);

            return finalSize;
        }
    }
}
