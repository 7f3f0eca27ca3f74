/*
 * Defines the placeholders allowed in dynamic watermark text and turns such text into a sample for
 * previews. Each Token pairs the text the user types with a label, a preview value and optional
 * help text. Preview values are read once, when the static fields initialize, so the dates and
 * times in previews reflect the first use of the class, not the moment of preview. GetPreviewText
 * scans the text and substitutes every token it finds. AllTokens and EscapeToken are also handed
 * to other code that builds descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tortadex.Common.Resources;
using Tortadex.Common.WatermarkManagement;


namespace Tortadex.PrinterExtension.WatermarkManagement
{
    public static class WatermarkTokens
    {
        #region private members
        static Token _dateLong = new Token("%datelong%", ResourceSystem.GetString("WatermarkTokenDateLongLabel"), WatermarkViewUtils.GetDateLong(), instructiveText: null);
        static Token _dateShort = new Token("%dateshort%", ResourceSystem.GetString("WatermarkTokenDateShortLabel"), WatermarkViewUtils.GetDateShort(), instructiveText: null);
        static Token _dateDdMmYyyy = new Token("%dateddmmyyyy%", ResourceSystem.GetString("WatermarkTokenDateSpecificLabel"), WatermarkViewUtils.GetDateSpecific(), ResourceSystem.GetString("WatermarkTokenDateSpecificText"));
        static Token _time = new Token("%time%", ResourceSystem.GetString("WatermarkTokenTimeLabel"), WatermarkViewUtils.GetTime(), instructiveText: null);
        static Token _timeMilitary = new Token("%timemil%", ResourceSystem.GetString("WatermarkTokenTimeMilLabel"), WatermarkViewUtils.GetTimeMilitary(), ResourceSystem.GetString("WatermarkTokenTimeMilText"));
        static Token _timeHourMin = new Token("%timehrmn%", ResourceSystem.GetString("WatermarkTokenTimeHrMinLabel"), WatermarkViewUtils.GetTimeHrMin(), ResourceSystem.GetString("WatermarkTokenTimeHrMinText"));
        static Token _hostName = new Token("%hostname%", ResourceSystem.GetString("WatermarkTokenHostNameLabel"), WatermarkViewUtils.GetHostName(), instructiveText: null);
        static Token _modelName = new Token("%modelname%", ResourceSystem.GetString("WatermarkTokenModelNameLabel"), WatermarkViewUtils.GetModelName(), instructiveText: null);
        static Token _printer = new Token("%printer%", ResourceSystem.GetString("WatermarkTokenPrinterNameLabel"), WatermarkViewUtils.GetPrinterName(), instructiveText: null);
        static Token _userName = new Token("%username%", ResourceSystem.GetString("WatermarkTokenUserNameLabel"), WatermarkViewUtils.GetUserName(), instructiveText: null);
        /// <summary>
        /// A page number has no value at preview time, so a localized placeholder is shown instead.
        /// </summary>
        static Token _pageNumber = new Token("%pagenumber%", ResourceSystem.GetString("WatermarkTokenPageNumberLabel"), ResourceSystem.GetString("WatermarkDynamicPlaceholderPageNumber"), instructiveText: null);
        

        /// <summary>
        /// Kept out of AllTokens; callers add it separately, as GetPreviewText does by appending it
        /// last.
        /// </summary>
        static Token _escapeToken = new Token("%%", "%", "%", instructiveText: null);
        #endregion

        #region public members
        /// <summary>
        /// Yields the fixed tokens in a stable order, and that order decides which token wins when
        /// several Backing strings match at the same position.
        /// </summary>
        public static IEnumerable<Token> AllTokens
        {
            get
            {
                yield return _dateLong;
                yield return _dateShort;
                yield return _dateDdMmYyyy;
                yield return _time;
                yield return _timeMilitary;
                yield return _timeHourMin;
                yield return _hostName;
                yield return _modelName;
                yield return _printer;
                yield return _userName;
                yield return _pageNumber;

            }
        }

        public static Token EscapeToken
        {
            get { return _escapeToken; }
        }

        public static string GetPreviewText(string wmkText)
        {
            string retVal;
            // Null text, empty text, and text without the escape token's Display string are
            // returned as they are, without a scan.
            if (!string.IsNullOrEmpty(wmkText) && wmkText.IndexOf(_escapeToken.Display, StringComparison.Ordinal) >= 0)
            {
                StringBuilder sb = new StringBuilder();
                int iCurIndex = 0;

                // The escape token is tried after all the others.
                IEnumerable<Token> validTokens = AllTokens.Concat(new[] { EscapeToken });
                // Walks the text once. At each index the first token whose Backing matches
                // ordinally is replaced by its Preview, and the index jumps past it; otherwise one
                // character is copied. For example, in a 5-character text with a 3-character
                // Backing at index 1, index 0 is copied, the Preview is appended, and the scan
                // resumes at index 4.
                while (iCurIndex < wmkText.Length)
                {
                    bool bFoundToken = false;
                    // A Backing longer than the remaining text compares unequal, so the tail of
                    // the text is copied character by character.
                    foreach (Token token in validTokens)
                    {
                        // do ordinal comparison.
                        if (String.Compare(wmkText, iCurIndex, token.Backing, 0, token.Backing.Length,
                                                        System.StringComparison.Ordinal) == 0)
                        {
                            sb.Append(token.Preview);
                            iCurIndex += token.Backing.Length;
                            bFoundToken = true;
                            break;
                        }
                    }

                    if (!bFoundToken)
                    {
                        sb.Append(wmkText[iCurIndex]);
                        iCurIndex++;
                    }
                }
                retVal = sb.ToString();
            }
            else
            {
                retVal = wmkText;
            }

            return retVal;
        }
        #endregion
    }
}
