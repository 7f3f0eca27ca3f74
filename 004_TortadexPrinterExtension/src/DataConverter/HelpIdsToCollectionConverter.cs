/*
 * Multi-binding converter that builds one help-id collection for display. values[0] must be a
 * HelpIdsEventArgs and values[1] may be a sequence of warning ids. Restricted entries, then the
 * warnings, then info entries are fed into a fresh HelpIdsEventArgs, and its Get result is
 * returned.
 */
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Features;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace Tortadex.PrinterExtension.DataConverter
{
    public class HelpIdsToCollectionConverter:IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
                           System.Globalization.CultureInfo culture)
        {
            // The check compares the simple type name, so only a type named exactly IEnumerable
            // passes; a generic IEnumerable<T> is named IEnumerable`1 and is rejected.
            if (targetType == null || !targetType.Name.Equals("IEnumerable"))
            {
                Log.Msg(LogLevel.Warn, "Target type is not IEnumerable");
                throw new InvalidOperationException("HelpIdsToCollectionConverter: The target must be a IEnumerable");
            }


            if (values == null)
            {
                Log.Msg(LogLevel.Warn, "HelpIdsToCollection Convert value is null");
                throw new InvalidOperationException("HelpIdsToCollectionConverter: value is null");
            }

            var helpIds = values[0] as HelpIdsEventArgs;
            // At least two values are required, because values[1] is read unconditionally. A
            // non-sequence there becomes null and adds no warnings.
            var warnings = values[1] as IEnumerable<long>;
            if (helpIds != null)
            {
                return GetHelpIdList(helpIds, warnings);
            }

            // This throws when values[0] is not a HelpIdsEventArgs, including when it is null.
            throw new InvalidOperationException("The passed type could not be converted to a HelpIds object");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            Log.Msg(LogLevel.Warn, "ConvertBack method is not supported");
            throw new NotImplementedException("HelpIdsToCollectionConverter: The ConvertBack Operation is not supported");
        }

        private IEnumerable<HelpId> GetHelpIdList(HelpIdsEventArgs helpIds, IEnumerable<long> warnings)
        {
            // A new instance is used so that the source argument's counts are left unchanged.
            HelpIdsEventArgs final = new HelpIdsEventArgs();
            List<HelpId> restrictionList = helpIds.GetRestricteds();
            foreach (HelpId helpId in restrictionList)
            {
                final.Increment(helpId.HelpType, helpId.Id);
            }

            if (warnings != null)
            {
                foreach (long warn in warnings)
                {
                    // Every warning id is recorded with type Warn, whatever type it had before.
                    final.Increment(ConstraintHelpType.Warn, warn);
                }
            }

            List<HelpId> infoList = helpIds.GetInfos();
            foreach (HelpId help in infoList)
            {
                final.Increment(help.HelpType, help.Id);
            }

            return final.Get();
        }

    }
}
