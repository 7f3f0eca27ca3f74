using System;

namespace Tortadex.PrinterExtension
{
    public interface IPreferencesWindow
    {
        /// <summary>
        /// Gets or sets whether or not the print session was canceled
        /// </summary>
        bool Canceled { get; set; }

        void Show();

        Nullable<bool> ShowDialog();
    }
}
