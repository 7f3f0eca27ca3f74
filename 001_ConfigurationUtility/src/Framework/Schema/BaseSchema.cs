/*
 * Gives schema classes a SchemaChanged event that keeps no handlers of its own: add and remove
 * pass each handler straight to SchemaCore.ConfigurationChanged, so subscribers hear that shared
 * event.
 */
using System;
using ConfigurationUtility.SchemaCoreData;
using ConfigurationUtility.XmlData;
using ConfigurationUtility.LoggingSystem;
namespace ConfigurationUtility.Framework.Schema
{
    public abstract class BaseSchema
    {
        public virtual event EventHandler<FeatureEventArgs<bool>> SchemaChanged
        {
            add { SchemaCore.ConfigurationChanged += value; }
            remove { SchemaCore.ConfigurationChanged -= value; }
        }
    }
}
