/*
 * The contracts between the feature models (made by FeatureStackFactory from the print ticket and
 * capabilities) and the window: the model side (IConstrainable, IValidatable, IDelayedWritable,
 * ISerializable) and the view side, which 004's view classes implement and the models fill.
 */
namespace Tortadex.Common.Features
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A feature model: its current value as the ticket holds it (an option id such as
    /// "%psk%Portrait" or a parameter value) and a notification when it changes.
    /// </summary>
    public interface IConstrainable
    {
        string GetValue();

        event EventHandler<FeatureEventArgs<string>> ValueChangedAsString;
    }

    /// <summary>
    /// A feature whose value must be valid before the window may close with OK.
    /// </summary>
    public interface IValidatable
    {
        bool Validate();
    }

    /// <summary>
    /// A feature that keeps the user's edits and writes them into the ticket on OK.
    /// </summary>
    public interface IDelayedWritable
    {
        void Write();
    }

    /// <summary>
    /// A feature that keeps a history of entered values (the job accounting combo boxes) in the
    /// user's property bag.
    /// </summary>
    public interface ISerializable
    {
        bool UpdateJobAccountingUserPropertyBag();
    }

    /// <summary>
    /// A view that shows constraint state.
    /// </summary>
    public interface IConstrainableView
    {
        HelpIdsEventArgs HelpIds { get; set; }

        bool IsFeatureVisible { get; set; }

        bool IsFeatureRestricted { get; set; }

        bool IsFeatureEnabled { get; set; }
    }

    /// <summary>
    /// A view that offers a choice among items. The view raises SelectionChanged for a user pick and
    /// does not set Selection itself; the model answers with Selection.
    /// </summary>
    public interface ISelectionFeatureView<T> where T : BaseData
    {
        ReadOnlyCollection<T> Items { get; set; }

        T Selection { get; set; }

        string FeatureDisplayName { get; set; }

        string DefaultValue { get; set; }

        T QPBSelection { get; set; }

        bool IsFeatureConfigUtilEnabled { get; set; }

        event EventHandler<FeatureEventArgs<T>> SelectionChanged;
    }

    /// <summary>
    /// A view that edits a text.
    /// </summary>
    public interface IContentFeatureView<T> where T : BaseData
    {
        string FeatureDisplayName { get; set; }

        T FeatureContent { get; set; }

        int MinimumLength { get; set; }

        int MaximumLength { get; set; }

        event EventHandler<FeatureEventArgs<T>> FeatureContentChanged;
    }

    /// <summary>
    /// A selection view whose text can also be typed.
    /// </summary>
    public interface IEditableSelectionFeatureView
    {
        int MaximumLength { get; set; }

        bool IsTextEditable { get; set; }
    }

    /// <summary>
    /// A view that edits a number with a spin edit.
    /// </summary>
    public interface ISpinEditView
    {
        string FeatureDisplayName { get; set; }

        int Count { get; set; }

        int MinCount { get; set; }

        int MaxCount { get; set; }

        event EventHandler<FeatureEventArgs<int>> CountChanged;
    }

    /// <summary>
    /// A view that checks its own input and shows an error when it is invalid.
    /// </summary>
    public interface IValidatableView
    {
        bool IsValid { get; set; }
    }
}
