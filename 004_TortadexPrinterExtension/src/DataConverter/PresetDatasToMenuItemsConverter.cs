/*
 * Builds WPF menu entries from a PresetData sequence in its original order. Each preset becomes a
 * MenuItem and each null entry becomes a Separator, and new controls are created on every call.
 */
using Tortadex.Common.Presets;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Tortadex.PrinterExtension.DataConverter
{
    public sealed class PresetDatasToMenuItemsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var data = value as IEnumerable<PresetData>;
            List<object> list = new List<object>();
           
            if(data != null)
            {
                foreach(var d in data)
                {
                    if(d != null)
                    {
                        var lItem = new MenuItem();
                        lItem.Header = d.Name;
                        // The preset itself is stored in Tag, so the chosen preset can be read
                        // back from the menu item.
                        lItem.Tag = d;
                        list.Add(lItem);
                    }
                    else
                    {
                        // A null entry acts as a divider, so [A, null, B] gives item A, a
                        // separator, then item B.
                        list.Add(new Separator());
                    }
                }
            }

            return list;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("PresetDataToMenuItemConverter: The ConvertBack Operation is not supported");
        }
    }
}
