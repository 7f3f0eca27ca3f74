/*
 * Describes the view side of a selection feature. The view raises events when the user changes a
 * control, an option, a text value or a check box, and it exposes write-only properties that are
 * set to fill and select its items.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace ConfigurationUtility.Framework.View
{
    public interface ISelectionFeatureView
    {
        event EventHandler<FeatureEventArgs<BaseData>> SelectionControlChanged;
        event EventHandler<FeatureEventArgs<BaseData>> SelectionOptionChanged;
        event EventHandler<FeatureEventArgs<BaseData>> TextOptionChanged;
        event EventHandler<FeatureEventArgs<bool>> CheckBoxChanged;
        /// <summary>
        /// These properties are setter-only, so the items the view currently shows cannot be read
        /// back through this interface.
        /// </summary>
        ReadOnlyCollection<BaseData> OptionItems { set; }
        ReadOnlyCollection<BaseData> ControlItems { set; }
        string FeatureDisplayName { set; }
        BaseData SelectionOption { set; }
        BaseData SelectionControl { set; }
        bool IsFeatureChecked { set; }
    }
}
