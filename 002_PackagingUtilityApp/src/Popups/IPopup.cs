/*
 * Declares the contract for showing popups by kind or as a caption and message box, each call
 * returning an int code, plus the state a popup's view model exposes back.
 */
using System;
using System.Windows;
using PackagingUtility.App.Common;

namespace PackagingUtility.App.Popups
{
    public interface IPopup
    {
        /// <summary>
        /// Shows the popup type
        /// </summary>
        /// <param name="popupType"></param>
        /// <returns></returns>
        int Show(PopupType popupType);

        int Show(PopupType popupType, string inParam, ref string outPatam);
        /// <summary>
        /// Position is nullable, so a caller may pass null when it gives no placement.
        /// </summary>
        int Show(PopupType popupType, Point? position, string inParam, ref string outParam);

        int Show(string caption, string message, int style);
    }

    public interface IPopupViewModel
    {
        int ReturnCode { get; set; }
        string OutParams { get; set; }
        PopupType Type { get; }
        double Height { get; }
        double Width { get; }        
    }
}
