using System;
using Tortadex.Common.COMAdapter;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Properties;
using Tortadex.Common.Resources;

namespace Tortadex.Common.WatermarkManagement
{
    /// <summary>
    /// The program-specific values behind WatermarkViewUtils: the values of the dynamic-text
    /// tokens and the spoken description of a watermark. Registered with AppSpecificFactory.
    /// </summary>
    public abstract class WatermarkViewUtilsImplBase
    {
        public abstract string GetHostName();
        public abstract string GetUserName();
        public abstract string GetDateLong();
        public abstract string GetDateShort();
        public abstract string GetDateSpecific();
        public abstract string GetTime();
        public abstract string GetTimeMilitary();
        public abstract string GetTimeHrMin();
        public abstract string GetAccessibilityText(IReadOnlyWatermark wm);

        /// <summary>
        /// Model of the printer the settings are for; a localized placeholder when unknown.
        /// </summary>
        public virtual string GetModelName()
        {
            try
            {
                // The model the printer reported, else the driver's name, which names the model.
                string model = String.IsNullOrEmpty(PropertyBag.m_PrinterModel) ? PropertyBag.GetDriverName() : PropertyBag.m_PrinterModel;
                if (!String.IsNullOrEmpty(model))
                {
                    return model;
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Warning, e, "Unable to retrieve the model name.");
            }
            return ResourceSystem.GetString("WatermarkDynamicPlaceholderModelName");
        }

        /// <summary>
        /// Name of the print queue the settings are for; a localized placeholder when unknown.
        /// </summary>
        public virtual string GetPrinterName()
        {
            try
            {
                IPrinterExtensionContext context = AppSpecificFactory.Make<IPrinterExtensionContext>();
                if (context != null && context.Queue != null && !String.IsNullOrEmpty(context.Queue.Name))
                {
                    return context.Queue.Name;
                }
            }
            catch (Exception e)
            {
                Log.Exception(LogLevel.Warning, e, "Unable to retrieve the printer name.");
            }
            return ResourceSystem.GetString("WatermarkDynamicPlaceholderPrinterName");
        }
    }
}
