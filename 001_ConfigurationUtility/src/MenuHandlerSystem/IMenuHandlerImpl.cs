/*
 * Defines what each menu command does and how a settings file is loaded into the UI. New and Open
 * are told whether current changes are saved. FileNameChanged carries a string when the file name
 * changes.
 */
using System;
using ConfigurationUtility.Framework;

namespace ConfigurationUtility.MenuHandlerSystem
{
    public interface IMenuHandlerImpl
    {
        /// <summary>
        /// Implementation for New Menu.
        /// </summary>
        /// <param name="ischangeSaved">is changed saved or not.</param>
        bool New(bool ischangeSaved);

        /// <summary>
        /// Implementation for Open Menu.
        /// </summary>
        /// <param name="ischangeSaved">is changed saved or not.</param>
        void Open(bool ischangeSaved);

        /// <summary>
        /// Implementation for Reset Menu.
        /// </summary>
        void Reset();

        /// <summary>
        /// Implementation for Save Menu.
        /// </summary>
        bool Save(string configFile = "");

        /// <summary>
        /// Implementation for Save As... Menu.
        /// </summary>
        void SaveAs();

        /// <summary>
        /// Implementation for Apply To.. Menu.
        /// </summary>
        void ApplyToPrinter();

        void About();

        /// <summary>
        /// showError defaults to false; like Save's configFile default, this value is fixed at the
        /// call site from this declaration, not from the implementation's.
        /// </summary>
        void ApplySettingsToUI(string file, bool showError = false);

        event EventHandler<FeatureEventArgs<string>> FileNameChanged;
    }
}
