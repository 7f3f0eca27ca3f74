/*
 * Maps a WatermarkData's source to a localised owner label, given a tooltip TextBlock and the
 * data. A null data item yields an empty string without touching the tooltip. Otherwise a tooltip,
 * a target named String and a value of exactly type WatermarkData are all required, or it throws.
 * A non-empty label makes the tooltip visible.
 */
using Tortadex.Common.Features.Watermark;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Tortadex.PrinterExtension.DataConverter
{
    public sealed class WatermarkTypeToOwnerStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var output = string.Empty;
            if(values == null || values.Count() != 2)
            {
                throw new InvalidOperationException("WatermarkTypeToOwnerString: Invalid Arguments");
            }

            var toolTip = values[0] as TextBlock;
            if(values[1] == null)
            {
                return output;
            }

            // The GetType equality test rejects subclasses of WatermarkData, so the value must be
            // that exact type.
            if(toolTip != null && targetType != null && targetType.Name.Equals("String") && values[1].GetType() == typeof(WatermarkData))
            {
                WatermarkData data = (WatermarkData)values[1];

                // A source other than Admin, System or User leaves the label empty, so the tooltip
                // is not shown.
                switch(data.Source)
                {
                    case WatermarkType.Admin:
                        output = ResourceSystem.GetString("WatermarkOwnerAdminLabel");
                        break;

                    case WatermarkType.System:
                        output = ResourceSystem.GetString("WatermarkOwnerSystemLabel");
                        break;

                    case WatermarkType.User:
                        output = ResourceSystem.GetString("WatermarkOwnerUserLabel");
                        break;
                }

                // This check runs after the switch, so it overrides the source: a User watermark
                // flagged unknown shows the unknown label.
                if(data.IsUnknown)
                {
                    output = ResourceSystem.GetString("WatermarkOwnerUnknownLabel");
                }
            }
            else
            {
                throw new InvalidOperationException("WatermarkTypeToOwnerString: Invalid Arguments");
            }

            if(!string.IsNullOrEmpty(output))
            {
                toolTip.Visibility = Visibility.Visible;
            }

            return output;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("WatermarkTypeToOwnerString: The ConvertBack Operation is not supported");
        }
    }
}
