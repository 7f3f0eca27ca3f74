/*
 * Supplies the extension's values for watermark placeholders and a spoken description of a
 * watermark. Machine and user names come from the environment. When a name is empty or cannot be
 * read, the method logs it and returns localized placeholder text. Date and time strings use the
 * current clock and culture at each call. GetAccessibilityText joins name, text, sample text and
 * owner into one comma-separated string.
 */
using System;
using System.Windows;
using Tortadex.Common.WatermarkManagement;
using Tortadex.Common.Resources;
using System.Windows.Forms;
using DiagnosticsLog = Tortadex.Common.Diagnostics.Log;
using LogLevel = Tortadex.Common.Diagnostics.LogLevel;

namespace Tortadex.PrinterExtension.WatermarkManagement
{
    public class WatermarkViewUtilsImplPE : WatermarkViewUtilsImplBase
    {
        public WatermarkViewUtilsImplPE()
        {

        }
        


        #region Methods

        /// <summary>
        /// Returns the machine name. An exception or an empty name is logged, and the caller
        /// receives a localized placeholder instead.
        /// </summary>
        public override string GetHostName()
        {
            try
            {
                string machineName = System.Environment.MachineName;
                if (!String.IsNullOrEmpty(machineName))
                    return machineName;
            }
            catch (Exception e)
            {
                DiagnosticsLog.Exception(LogLevel.Minor, e);
            }

            DiagnosticsLog.Msg(LogLevel.Minor, "Unable to retrieve machine name.");
            return ResourceSystem.GetString("WatermarkDynamicPlaceholderMachineName");
        }

        /// <summary>
        /// Same fallback pattern as GetHostName, applied to the current user's name.
        /// </summary>
        public override string GetUserName()
        {
            try
            {
                string userName = System.Environment.UserName;

                if (!String.IsNullOrEmpty(userName))
                {
                    return userName;
                }
            }
            catch (System.Exception e)
            {
                DiagnosticsLog.Exception(LogLevel.Minor, e);
            }
            DiagnosticsLog.Msg(LogLevel.Minor, "Unable to retrieve user name.");
            return ResourceSystem.GetString("WatermarkDynamicPlaceholderUsersName");
        }

        public override string GetDateLong()
        {
            return DateTime.Now.ToLongDateString();
        }
        public override string GetDateShort()
        {
            return DateTime.Now.ToShortDateString();
        }
        /// <summary>
        /// In a custom format, '/' stands for the culture's date separator, so a culture that uses
        /// dots gives dd.MM.yyyy.
        /// </summary>
        public override string GetDateSpecific()
        {
            return DateTime.Now.ToString(@"dd/MM/yyyy");
        }
        public override string GetTime()
        {
            return DateTime.Now.ToLongTimeString();
        }
        /// <summary>
        /// 24-hour clock with seconds; ':' likewise becomes the culture's time separator.
        /// </summary>
        public override string GetTimeMilitary()
        {
            return DateTime.Now.ToString(@"HH:mm:ss");
        }
        public override string GetTimeHrMin()
        {
            return DateTime.Now.ToShortTimeString();
        }
        /// <summary>
        /// Builds five parts joined by " , ": name, tokenized watermark text, sample text, owner
        /// and a locked note. Parts that do not apply stay empty but keep their separators. Any
        /// exception is logged and an empty string is returned, because accessibleText is assigned
        /// only after every part is built.
        /// </summary>
        public override string GetAccessibilityText(IReadOnlyWatermark wm)
        {
            string accessibleText = string.Empty;
            try
            {
                string Stext = string.Empty;
                string previewText;

                //sampletext watermark
                if (wm.IsDynamic)
                {
                    // Sample text is added only when token substitution changed something.
                    previewText = WatermarkTokens.GetPreviewText(wm.Text);
                    if (!previewText.Equals(wm.Text))
                        Stext = String.Format("{0}:  {1}", ResourceSystem.GetString("WatermarkSampleTextLabel"), previewText);
                }

                //get name
                string strName = String.Format("{0}  {1}", ResourceSystem.GetString("NameLabel"), wm.TicketDisplayName);

                //get watermark text
                Tokenizer tokenizer = new Tokenizer(WatermarkTokens.AllTokens, WatermarkTokens.EscapeToken);
                string wmkText = tokenizer.GetTokenizedText(wm.Text);

                string strText = String.Format("{0}  {1}", ResourceSystem.GetString("WatermarkTextLabel"), wmkText);

                //get owner
                string owner = String.Empty;
                string defaultDescription = string.Empty;

                // The owner label follows the watermark's source, and any other source leaves it
                // empty. Only the shipped (System) ones add the locked description.
                switch (wm.Source)
                {
                    case WatermarkType.System://system
                        owner = ResourceSystem.GetString("WatermarkOwnerSystemLabel");
                        defaultDescription = ResourceSystem.GetString("WatermarkLockedAccessibleText");
                        break;

                    case WatermarkType.Admin://admin
                        owner = ResourceSystem.GetString("WatermarkOwnerAdminLabel");
                        break;

                    case WatermarkType.User://user
                        owner = ResourceSystem.GetString("WatermarkOwnerUserLabel");
                        break;
                }
                // An unknown watermark overrides any owner chosen above.
                if (wm.IsUnknown)
                    owner = ResourceSystem.GetString("WatermarkOwnerUnknownLabel");

                owner = String.Format("{0}  {1}", ResourceSystem.GetString("WatermarkOwnerLabel"), owner);

                accessibleText = String.Format("{0} , {1} , {2} , {3} , {4}", strName, strText, Stext, owner, defaultDescription);
            }
            catch (Exception e)
            {
                DiagnosticsLog.Exception(LogLevel.Minor, e, "Error getting Accessibility string");
            }

            return accessibleText;
        }
        #endregion


    }
}
