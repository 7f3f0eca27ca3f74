namespace ConfigurationUtility.MenuHandlerSystem
{
    using System;
    using ConfigurationUtility.Framework;

    /// <summary>
    /// Define the <see cref="MenuHandler" />
    /// </summary>
    public static class MenuHandler
    {
        /// <summary>
        /// Define the default menu handler item.
        /// </summary>
        private static IMenuHandlerImpl _system = CreateMenuHandlerItem();

        /// <summary>
        /// An event that is invoked when the file name is changed.
        /// </summary>
        public static event EventHandler<FeatureEventArgs<string>> FileNameChanged
        {
            add
            {
                _system.FileNameChanged += value;
            }

            remove
            {
                _system.FileNameChanged -= value;
            }
        }

        /// <summary>
        /// Create the specific menu handler item for the application.
        /// </summary>
        /// <returns><see cref="IMenuHandlerImpl"/></returns>
        private static IMenuHandlerImpl CreateMenuHandlerItem()
        {
            return AppSpecificFactory.Make<IMenuHandlerImpl>();
        }

        /// <summary>
        /// Defines the <see cref="New(bool)" />
        /// </summary>
        /// <param name="ischangeSaved">Defines if the changes has been saved or not.</param>
        public static bool New(bool ischangeSaved)
        {
            return _system.New(ischangeSaved);
        }

        /// <summary>
        /// Open the printer configuration file.
        /// </summary>
        /// <param name="ischangeSaved">Defines if the changes has been saved or not.</param>
        public static void Open(bool ischangeSaved)
        {
            _system.Open(ischangeSaved);
        }

        /// <summary>
        /// Reset all the binding data to the default value.
        /// </summary>
        public static void Reset()
        {
            _system.Reset();
        }

        /// <summary>
        /// Save the changes.
        /// </summary>
        /// <param name="configFile">Defines the config file.</param>
        /// <returns><see cref="bool"/>Result.</returns>
        public static bool Save(string configFile = "")
        {
            return _system.Save(configFile);
        }

        /// <summary>
        /// Save the changes as the printer configuration file.
        /// </summary>
        public static void SaveAs()
        {
            _system.SaveAs();
        }

        /// <summary>
        /// Save the changes to the printer(s) and reset all the binding data to the actual value.
        /// </summary>
        public static void ApplyToPrinter()
        {
            _system.ApplyToPrinter();
        }

        /// <summary>
        /// Show the about information.
        /// </summary>
        public static void About()
        {
            _system.About();
        }

        public static void ApplySettingsToUI(string file, bool showError = false)
        {
            _system.ApplySettingsToUI(file, showError);
        }
    }
}
