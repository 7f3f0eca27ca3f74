/*
 * Exposes the watermarks a user can manage, together with a current selection, for a WPF view, and
 * reloads the list whenever WatermarkManager raises WatermarksChanged. New, Delete and Rename act
 * only through WatermarkManager and never touch Watermarks directly. The list therefore changes
 * only on construction or through that event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Tortadex.Common.Utils;
using Tortadex.Common.WatermarkManagement;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    public class WatermarkManagerVM : DependencyObject
    {
        public WatermarkManagerVM()
        {
            // Subscribes before the first load, so a change signalled once construction has begun
            // triggers a reload.
            WeakStaticEvent.Subscribe(this, h => WatermarkManager.WatermarksChanged += h, h => WatermarkManager.WatermarksChanged -= h, (vm, s, e) => vm.WatermarksChanged(s, e));
            LoadWatermarks();
        }

        public IReadOnlyWatermark New()
        {
            return WatermarkManager.GetTempWatermark();
        }

        /// <summary>
        /// Delete and Rename act on whatever Selection holds at the time of the call.
        /// </summary>
        public void Delete()
        {
            WatermarkManager.DeleteWatermark(Selection);
        }

        public void Rename(string newName)
        {
            WatermarkManager.RenameWatermark(Selection, newName);
        }

        public static readonly DependencyProperty WatermarksProperty =
            DependencyProperty.Register("Watermarks", typeof(IEnumerable<IReadOnlyWatermark>), typeof(WatermarkManagerVM), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectionProperty =
            DependencyProperty.Register("Selection", typeof(IReadOnlyWatermark), typeof(WatermarkManagerVM), new PropertyMetadata(null));

        public IEnumerable<IReadOnlyWatermark> Watermarks
        {
            get { return (IEnumerable<IReadOnlyWatermark>)GetValue(WatermarksProperty); }
            set { SetValue(WatermarksProperty, value); }
        }

        public IReadOnlyWatermark Selection
        {
            get { return (IReadOnlyWatermark)GetValue(SelectionProperty); }
            set { SetValue(SelectionProperty, value); }
        }

        private void WatermarksChanged(object sender, EventArgs e)
        {
            LoadWatermarks();
        }

        private void LoadWatermarks()
        {
            // Replaces the whole collection, so bound views see one property change rather than
            // edits to single items.
            Watermarks = WatermarkManager.GetManageableWatermarks();
        }
    }
}
