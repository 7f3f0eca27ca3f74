/*
 * Defines how a feature's schema exposes option and control values to the view. It has getters for
 * the current selections and item lists, setters that return whether the change was taken, and
 * SchemaChanged to announce updates.
 */
using System;
using System.Collections.ObjectModel;

namespace ConfigurationUtility.Framework.Schema
{
    /// <summary>
    /// Chooses the option side or the control side when GetDisplayNameFromId maps an id to a
    /// display name.
    /// </summary>
    public enum BaseDataType
    {
        Option,
        Control
    }

    public interface IBaseSchema
    {
        /// <summary>
        /// Notify that schema has changed.
        /// </summary>
        event EventHandler<FeatureEventArgs<bool>> SchemaChanged;
    }

    public interface ISelectionFeatureSchema : IBaseSchema
    {
        BaseData GetOptionSelection();
        BaseData GetControlSelection();
        bool SetControlSelection(BaseData value);
        bool SetOptionSelection(BaseData value);
        ReadOnlyCollection<BaseData> GetControlItems();
        ReadOnlyCollection<BaseData> GetOptionItems();
        BaseData GetFeatureName();
        bool SetFeature(bool value);
        string GetDisplayNameFromId(string id, BaseDataType type);
        void InitializeOptionSelection(string option);

        BaseData GetSelection();
    }
}
