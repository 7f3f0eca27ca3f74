/*
 * Lets a schema check its current values and raise ShowError with a string payload.
 */
using System;

namespace ConfigurationUtility.Framework.Model
{
    public interface IValidatable
    {
        /// <summary>
        /// Evaluate this schema against its current constraint
        /// logic.
        /// </summary>
        /// <returns></returns>
        bool Validate();

        /// <summary>
        /// Notifies listeners that schema has detected a change.
        /// </summary>
        event EventHandler<FeatureEventArgs<string>> ShowError;
    }
}
