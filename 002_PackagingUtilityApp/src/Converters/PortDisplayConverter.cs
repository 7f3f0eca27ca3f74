/*
 * Formats a PrinterInfo's port for display. It picks the IP address, the port name or the type tag
 * according to the port type, and falls back to a localized not-applicable label.
 */
using System;
using System.Windows.Data;
using PackagingUtility.App.Common;
using System.Globalization;
using PackagingUtility.App.Models;

namespace PackagingUtility.App.Converters
{
    class PortDisplayConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // This default text is kept for any value that is not a PrinterInfo and for port types
            // not listed below.
            var portText = LocalizationModel.Current.GetLabel("LBL_NOT_APPLICABLE");
            try
            {
                var printerInfo = (PrinterInfo)value;
                if (printerInfo == null || printerInfo.Port == null)
                    return portText;
                switch (printerInfo.Port.PortType)
                {
                    case PortTypes.STANDARD_TCP_IP:
                        // For TCP/IP ports the port's own address wins; the device's address is
                        // used only when the port has none.
                        if (printerInfo.Port.PortIpAddress == null)
                            portText = printerInfo.Device.IpAddress;
                        else
                            portText = printerInfo.Port.PortIpAddress;
                        break;
                    case PortTypes.TRAVELPRINT:
                    case PortTypes.LOCAL:
                    case PortTypes.UNC:
                        portText = printerInfo.Port.PortName;
                        break;
                    // USB ports show the type tag, not a name.
                    case PortTypes.USB:
                        portText = printerInfo.Port.PortTypeTag;
                        break;
                }
            }
            catch (InvalidCastException) { }
            return portText;
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Display only, so bindings using this converter must be one-way.
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
