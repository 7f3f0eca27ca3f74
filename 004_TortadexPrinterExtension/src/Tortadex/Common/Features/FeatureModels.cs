/*
 * The feature models behind the views. A model reads its setting from the print ticket and the
 * capabilities (PrintSchemaCore), gives its views the items, selection, limits and constraint
 * state, takes the views' changes and writes them into the ticket. One model serves every view
 * made for its setting. The models know the views only through the view interfaces, so they load
 * no UI type.
 */
namespace Tortadex.Common.Features
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using Tortadex.Common.COMAdapter;
    using Tortadex.Common.Constraints;
    using Tortadex.Common.Diagnostics;
    using Tortadex.Common.Features.Color;
    using Tortadex.Common.Features.PaperSize;
    using Tortadex.Common.Features.PrintHold;
    using Tortadex.Common.Features.Watermark;
    using Tortadex.Common.PrintSchema;
    using Tortadex.Common.WatermarkManagement;

    /// <summary>
    /// What every feature model does: its value for IConstrainable, its views, and the refresh
    /// after the ticket or the capabilities changed.
    /// </summary>
    internal abstract class FeatureModel : IConstrainable
    {
        /// <summary>
        /// Every view attached to this model, in attach order. The list is locked for each change,
        /// and readers use the Views snapshot, so Attach or DetachAll on another thread cannot
        /// break a loop that is pushing to the views.
        /// </summary>
        private readonly List<object> _views = new List<object>();
        /// <summary>
        /// The last value Initialize or Refresh read. Refresh raises ValueChangedAsString only when
        /// the new value differs from it. If Initialize was never called, the first Refresh
        /// compares against null and raises the event for any non-null value.
        /// </summary>
        private string _value;

        protected FeatureModel(string schemaName)
        {
            SchemaName = schemaName;
        }

        public event EventHandler<FeatureEventArgs<string>> ValueChangedAsString;

        /// <summary>The setting's token name (a feature path or a parameter name).</summary>
        public string SchemaName { get; private set; }

        /// <summary>Whether the printer offers the setting.</summary>
        public abstract bool IsSupported { get; }

        /// <summary>Whether the setting is a parameter of the capabilities rather than a feature.</summary>
        protected bool IsParameter
        {
            // Asked of PrintSchemaCore on every call, so the choice between parameter and feature
            // can change after the capabilities are read again. SelectionFeatureModel uses it to
            // pick between GetParameter/SetParameter and GetSelectedOption/SetOption.
            get { return PrintSchemaCore.HasParameter(SchemaName); }
        }

        protected bool IsLocked
        {
            get { return PrintSchemaCore.IsLockedByConfigUtil(SchemaName); }
        }

        protected IEnumerable<object> Views
        {
            get
            {
                lock (_views)
                {
                    // ToList copies the list while the lock is held. Callers then loop over that
                    // copy, so a view attached during a push is not seen by that loop.
                    return _views.ToList();
                }
            }
        }

        public string GetValue()
        {
            return ReadValue();
        }

        /// <summary>
        /// The view is first stored, then subscribed to through Bind, then given the current state
        /// through Push. A view attached after a Refresh is therefore shown the same items and
        /// selection as the views that were already there.
        /// </summary>
        public void Attach(object view)
        {
            lock (_views)
            {
                _views.Add(view);
            }
            Bind(view, true);
            Push(view);
        }

        /// <summary>
        /// Views are unsubscribed from the snapshot first and the list is cleared afterwards. Any
        /// view attached between the two steps is dropped from the list while staying subscribed.
        /// </summary>
        public virtual void DetachAll()
        {
            foreach (object view in Views)
            {
                Bind(view, false);
            }
            lock (_views)
            {
                _views.Clear();
            }
        }

        /// <summary>
        /// Reads the setting again and shows it in every view; tells ValueChangedAsString when the
        /// value changed.
        /// </summary>
        public virtual void Refresh()
        {
            // Load comes first so that Push hands every view the newly read items and limits.
            // ReadValue is then compared with _value to decide on the event.
            Load();
            foreach (object view in Views)
            {
                Push(view);
            }
            string value = ReadValue();
            if (value != _value)
            {
                _value = value;
                // The handler is copied into a local so that an unsubscribe between the null check
                // and the call cannot turn the call into a null dereference.
                EventHandler<FeatureEventArgs<string>> handler = ValueChangedAsString;
                if (handler != null)
                {
                    handler(this, new FeatureEventArgs<string>(value));
                }
            }
        }

        /// <summary>The value as the ticket holds it.</summary>
        protected abstract string ReadValue();

        /// <summary>
        /// Reads the setting for the first time.
        /// </summary>
        public void Initialize()
        {
            // Records the starting value without raising ValueChangedAsString. Only later changes,
            // seen by Refresh, raise the event.
            Load();
            _value = ReadValue();
        }

        /// <summary>Reads items and limits from the capabilities and ticket.</summary>
        public virtual void Load()
        {
        }

        /// <summary>Subscribes to (or unsubscribes from) the view's change events.</summary>
        protected abstract void Bind(object view, bool subscribe);

        /// <summary>Gives the view the model's state.</summary>
        protected abstract void Push(object view);

        /// <summary>
        /// Gives a view that shows constraints the feature's constraint state and lock.
        /// </summary>
        protected void PushConstraintState(object view, string selectedOptionId, bool isOptionFeature)
        {
            // Views that do not show constraints are skipped entirely. A feature with options gets
            // its help ids for the selected option and its restricted flag. A parameter gets only
            // a visibility flag, taken from IsParameterInUse.
            var constrainable = view as IConstrainableView;
            if (constrainable == null)
            {
                return;
            }
            if (isOptionFeature)
            {
                constrainable.HelpIds = ConstraintFactory.GetHelpIds(SchemaName, selectedOptionId);
                constrainable.IsFeatureRestricted = ConstraintFactory.IsFeatureRestricted(SchemaName);
            }
            else
            {
                constrainable.IsFeatureVisible = PrintSchemaCore.IsParameterInUse(SchemaName);
            }
            // The enabled state is written only when it differs, so a view is not told about a
            // property change that did not happen.
            bool enabled = !IsLocked;
            if (constrainable.IsFeatureEnabled != enabled)
            {
                constrainable.IsFeatureEnabled = enabled;
            }
        }

        protected string DisplayName
        {
            get
            {
                // Falls back to a name made from the token when the capabilities give none.
                // "%lps%JobFaxNameID" has no '/', so LastIndexOf returns -1 and the whole string
                // is kept; the text after the last '%' gives "JobFaxNameID".
                string name = PrintSchemaCore.GetDisplayName(SchemaName);
                if (string.IsNullOrEmpty(name))
                {
                    string last = SchemaName.Substring(SchemaName.LastIndexOf('/') + 1);
                    name = last.Substring(last.LastIndexOf('%') + 1);
                }
                return name;
            }
        }

        /// <summary>
        /// The ticket changed: the capabilities are read for it and every model refreshes.
        /// </summary>
        protected void OnTicketChanged()
        {
            // The factory reads the capabilities for the new ticket and refreshes every model,
            // including this one, so settings that depend on each other update together.
            FeatureStackFactory.OnTicketChanged();
        }
    }

    /// <summary>
    /// A choice among items: the options of a capabilities feature, or for a parameter the values
    /// the items provider lists (watermarks, the job accounting history) plus the ticket's value.
    /// </summary>
    internal class SelectionFeatureModel<T> : FeatureModel, ISerializable where T : BaseData
    {
        /// <summary>
        /// The history stored by UpdateJobAccountingUserPropertyBag is cut to this many entries,
        /// newest first.
        /// </summary>
        private const int MaxHistory = 10;
        /// <summary>
        /// Prefixed to SchemaName to form the key in the user's property bag. For example,
        /// "History:%lps%JobAccountTrackingUserName" holds the user names entered for job
        /// accounting.
        /// </summary>
        private const string HistoryPrefix = "History:";
        /// <summary>
        /// Local option names that mark the unchecked option of an on/off feature. The comparison
        /// ignores case, so "OFF" and "off" both match.
        /// </summary>
        private static readonly string[] OffNames = { "Off", "None", "No", "False", "Disabled", "Uncollated", "OneSided" };

        /// <summary>
        /// Keeps one item instance per id across loads, so an unchanged option list yields the same
        /// objects. SequenceEqual in Load then finds the lists equal, the ReadOnlyCollection is
        /// kept, and Push's reference check avoids reassigning the view's Items. An entry is
        /// replaced when the same id comes back with another display name.
        /// </summary>
        private readonly Dictionary<string, T> _itemsById = new Dictionary<string, T>();
        private List<T> _items = new List<T>();
        private ReadOnlyCollection<T> _itemsView;
        private T _selection;

        public SelectionFeatureModel(string schemaName)
            : base(schemaName)
        {
            // Only a watermark model listens to WatermarkManager, so a change in the stored
            // watermarks reloads its items. The static event holds the model until DetachAll
            // removes the handler.
            if (typeof(T) == typeof(WatermarkData))
            {
                WatermarkManager.WatermarksChanged += WatermarkManager_WatermarksChanged;
            }
        }

        private void WatermarkManager_WatermarksChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        public override void DetachAll()
        {
            WatermarkManager.WatermarksChanged -= WatermarkManager_WatermarksChanged;
            base.DetachAll();
        }

        public override bool IsSupported
        {
            get { return PrintSchemaCore.HasFeature(SchemaName) || IsParameter; }
        }

        public IList<T> Items
        {
            get { return _items; }
        }

        public T Selection
        {
            get { return _selection; }
        }

        protected override string ReadValue()
        {
            return IsParameter ? PrintSchemaCore.GetParameter(SchemaName) : PrintSchemaCore.GetSelectedOption(SchemaName);
        }

        public override void Load()
        {
            base.Load();
            var items = new List<T>();
            // The value is read before the items are built. A parameter's value may then be added
            // as an item of its own, and the selection is found in the new list.
            string value = ReadValue();
            if (IsParameter)
            {
                foreach (KeyValuePair<string, string> entry in ParameterItems())
                {
                    items.Add(GetItem(entry.Key, entry.Value, null));
                }
                // A ticket value missing from the offered values still gets an item, so the
                // selection can show it. With history "A" and "B" and ticket value "C", the items
                // are A, B, C. A watermark item made this way is marked IsUnknown.
                if (!string.IsNullOrEmpty(value) && !items.Any(i => i.Id == value))
                {
                    T item = GetItem(value, value, null);
                    var watermark = item as WatermarkData;
                    if (watermark != null)
                    {
                        watermark.IsUnknown = true;
                    }
                    items.Add(item);
                }
            }
            else
            {
                IDictionary<string, OptionConstraint> constraints = ConstraintFactory.GetFeatureConstraints(SchemaName);
                foreach (SchemaOption option in PrintSchemaCore.GetOptions(SchemaName))
                {
                    T item = GetItem(option.Id, option.DisplayName, option);
                    OptionConstraint constraint;
                    // TryGetValue leaves constraint null for an option that has no constraint
                    // entry, and that null is what Apply receives.
                    constraints.TryGetValue(option.Id, out constraint);
                    ConstraintFactory.Apply(item, constraint);
                    items.Add(item);
                }
            }

            // The list and its read-only wrapper are replaced only when the items differ, or on
            // the first load when there is no wrapper yet.
            if (_itemsView == null || !items.SequenceEqual(_items))
            {
                _items = items;
                _itemsView = new ReadOnlyCollection<T>(_items);
            }
            // The selection is null when the ticket value matches no item, for example an option
            // the capabilities do not list.
            _selection = _items.FirstOrDefault(i => i.Id == value);
        }

        private T GetItem(string id, string displayName, SchemaOption option)
        {
            T item;
            // A cached item is reused only when both the id and the display name match. Otherwise
            // a new item is created and overwrites the cache entry for that id.
            if (_itemsById.TryGetValue(id, out item) && item.DisplayName == displayName)
            {
                return item;
            }
            item = CreateItem(id, displayName, option);
            _itemsById[id] = item;
            return item;
        }

        private static T CreateItem(string id, string displayName, SchemaOption option)
        {
            object item;
            // Known item types are built directly. Any other T must have a public constructor
            // taking (string, string); otherwise Activator.CreateInstance throws
            // MissingMethodException.
            if (typeof(T) == typeof(ToggleData))
            {
                item = new ToggleData(id, displayName, IsOnOption(id));
            }
            else if (typeof(T) == typeof(ColorData))
            {
                item = new ColorData(id, displayName);
            }
            else if (typeof(T) == typeof(PaperSizeData))
            {
                var paperSize = new PaperSizeData(id, displayName);
                if (option != null)
                {
                    // Sizes come from the option's scored properties. A missing or non-integer
                    // value gives 0 for that dimension.
                    paperSize.WidthMicrons = ParseMicrons(option, "%psk%MediaSizeWidth");
                    paperSize.HeightMicrons = ParseMicrons(option, "%psk%MediaSizeHeight");
                }
                item = paperSize;
            }
            else if (typeof(T) == typeof(PrintHoldData))
            {
                item = new PrintHoldData(id, displayName);
            }
            else if (typeof(T) == typeof(WatermarkData))
            {
                var watermark = new WatermarkData(id, displayName);
                IReadOnlyWatermark stored = FindWatermark(id);
                if (stored != null)
                {
                    watermark.Source = stored.Source;
                }
                item = watermark;
            }
            else if (typeof(T) == typeof(BaseData))
            {
                item = new BaseData(id, displayName);
            }
            else
            {
                item = Activator.CreateInstance(typeof(T), id, displayName);
            }
            return (T)item;
        }

        /// <summary>
        /// An option is the "checked" one of an on/off feature unless its name says off.
        /// </summary>
        private static bool IsOnOption(string id)
        {
            // Only the part after the last '%' is compared. "%psk%OneSided" gives "OneSided",
            // which is off. "%psk%TwoSidedLongEdge" is on. A null id gives an empty name, which is
            // on.
            string local = id == null ? string.Empty : id.Substring(id.LastIndexOf('%') + 1);
            return !OffNames.Any(n => string.Equals(n, local, StringComparison.OrdinalIgnoreCase));
        }

        private static int ParseMicrons(SchemaOption option, string scoredName)
        {
            string text;
            int value;
            if (option.ScoredValues.TryGetValue(scoredName, out text) &&
                int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }

        private static IReadOnlyWatermark FindWatermark(string id)
        {
            try
            {
                // An exception while looking up the watermark is logged and treated as "not
                // stored", so the item is still created, just without a Source.
                return WatermarkManager.FindWatermark(id);
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Warning, ex, "Watermark {0} not found", id);
                return null;
            }
        }

        /// <summary>
        /// The values a parameter offers besides its current one: the watermarks for a watermark
        /// parameter, else the values entered before (the history in the user's property bag).
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> ParameterItems()
        {
            if (typeof(T) == typeof(WatermarkData))
            {
                IEnumerable<IReadOnlyWatermark> watermarks;
                try
                {
                    // ToList runs the enumeration inside the try, so a failure while the
                    // watermarks are enumerated is caught here instead of later in Load.
                    watermarks = WatermarkManager.GetManageableWatermarks().ToList();
                }
                catch (Exception ex)
                {
                    Log.Exception(LogLevel.Warning, ex, "No watermarks");
                    watermarks = Enumerable.Empty<IReadOnlyWatermark>();
                }
                return watermarks.Select(w => new KeyValuePair<string, string>(w.Id, w.TicketDisplayName));
            }
            return ReadHistory().Select(v => new KeyValuePair<string, string>(v, v));
        }

        private static IPrinterPropertyBag UserProperties
        {
            get
            {
                try
                {
                    // Any failure to get the extension context or its properties yields null.
                    // ReadHistory and UpdateJobAccountingUserPropertyBag both treat null as "no
                    // property bag".
                    return AppSpecificFactory.Make<IPrinterExtensionContext>().UserProperties;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        private List<string> ReadHistory()
        {
            try
            {
                IPrinterPropertyBag bag = UserProperties;
                string text = bag == null ? null : bag.GetString(HistoryPrefix + SchemaName);
                if (!string.IsNullOrEmpty(text))
                {
                    // The history is stored as one string with '\n' between entries. Empty pieces,
                    // such as those from a trailing newline, are dropped.
                    return text.Split('\n').Where(v => v.Length > 0).ToList();
                }
            }
            catch (Exception ex)
            {
                Log.Msg(LogLevel.Verbose, "No history for {0}: {1}", SchemaName, ex.Message);
            }
            return new List<string>();
        }

        /// <summary>
        /// Stores the chosen value first in the history of entered values (at most 10).
        /// </summary>
        public bool UpdateJobAccountingUserPropertyBag()
        {
            // Returns true when there is nothing to store: the setting is not a parameter, it is a
            // watermark, or the value is empty. It returns false only when the bag is missing or
            // the write fails.
            if (!IsParameter || typeof(T) == typeof(WatermarkData))
            {
                return true;
            }
            string value = ReadValue();
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }
            try
            {
                IPrinterPropertyBag bag = UserProperties;
                if (bag == null)
                {
                    return false;
                }
                // Moving the value to the front keeps the history free of duplicates. History B,
                // A, C with value A becomes A, B, C. With ten entries and a new value, the oldest
                // entry is dropped by Take.
                List<string> history = ReadHistory();
                history.Remove(value);
                history.Insert(0, value);
                bag.SetString(HistoryPrefix + SchemaName, string.Join("\n", history.Take(MaxHistory)));
                return true;
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Warning, ex, "History of {0} not stored", SchemaName);
                return false;
            }
        }

        protected override void Bind(object view, bool subscribe)
        {
            // Only views of the same item type T are subscribed. Any other view is left unbound.
            var selectionView = view as ISelectionFeatureView<T>;
            if (selectionView != null)
            {
                if (subscribe)
                {
                    selectionView.SelectionChanged += View_SelectionChanged;
                }
                else
                {
                    selectionView.SelectionChanged -= View_SelectionChanged;
                }
            }
        }

        protected override void Push(object view)
        {
            var selectionView = view as ISelectionFeatureView<T>;
            if (selectionView == null)
            {
                return;
            }
            selectionView.FeatureDisplayName = DisplayName;
            var editable = view as IEditableSelectionFeatureView;
            if (editable != null)
            {
                SchemaParameter definition = PrintSchemaCore.GetParameterDef(SchemaName);
                if (definition != null && definition.MaxLength.HasValue)
                {
                    editable.MaximumLength = definition.MaxLength.Value;
                }
            }
            // The comparison is by reference. A view already holding this wrapper is not given it
            // again, which happens whenever Load kept the old list.
            if (selectionView.Items != _itemsView)
            {
                selectionView.Items = _itemsView;
            }
            // A null selection is not pushed, so the view keeps what it showed before.
            if (_selection != null)
            {
                selectionView.Selection = _selection;
            }
            PushConstraintState(view, _selection == null ? null : _selection.Id, !IsParameter);

            bool locked = IsLocked;
            // The view's flag is the opposite of IsLocked. It is written only when it currently
            // equals locked, that is, when it is wrong.
            if (selectionView.IsFeatureConfigUtilEnabled == locked)
            {
                selectionView.IsFeatureConfigUtilEnabled = !locked;
            }
            PushConfigUtilValue(selectionView);
        }

        /// <summary>
        /// Tells the view the value the Configuration Utility set for the feature (QPBSelection).
        /// </summary>
        private void PushConfigUtilValue(ISelectionFeatureView<T> view)
        {
            // Looks for a Configuration Utility entry whose tokenized key names this setting,
            // skipping entries of type ConfigTypeSave. FirstOrDefault on a KeyValuePair gives a
            // pair whose Value is null when nothing matches.
            KeyValuePair<string, Tuple<string, string>> entry = PrintSchemaCore.DicConfigUtil
                .FirstOrDefault(e => e.Value.Item2 != PrintSchemaCore.ConfigTypeSave && PrintSchemaCore.TokenizeConfigName(e.Key) == SchemaName);
            if (entry.Value == null)
            {
                return;
            }
            // A parameter's value is used as stored. A feature's option name is tokenized first,
            // so it can be matched against item ids.
            string id = IsParameter ? entry.Value.Item1 : PrintSchemaCore.TokenizeConfigName(entry.Value.Item1);
            T item = _items.FirstOrDefault(i => i.Id == id);
            if (item == null)
            {
                return;
            }
            try
            {
                // The view may reject the item. The exception is logged so the rest of Push has
                // already run and is not undone.
                view.QPBSelection = item;
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Warning, ex, "{0} does not take the Configuration Utility value {1}", SchemaName, id);
            }
        }

        private void View_SelectionChanged(object sender, FeatureEventArgs<T> e)
        {
            if (e == null || e.Data == null)
            {
                return;
            }
            Select(e.Data.Id);
        }

        /// <summary>
        /// Writes the chosen item into the ticket. When the ticket does not change (the same value,
        /// or an option the printer does not have), the views are given the model's selection again.
        /// </summary>
        public void Select(string id)
        {
            Log.Msg(LogLevel.Debug, "{0} <- {1}", SchemaName, id);
            // The Set methods report whether the ticket changed. A change refreshes every model
            // through the factory. No change refreshes only this model, so the views go back to
            // the model's selection.
            bool changed = IsParameter ? PrintSchemaCore.SetParameter(SchemaName, id) : PrintSchemaCore.SetOption(SchemaName, id);
            if (changed)
            {
                OnTicketChanged();
            }
            else
            {
                Refresh();
            }
        }
    }

    /// <summary>
    /// A number (a spin edit): a parameter with the capabilities' limits.
    /// </summary>
    internal class SpinEditFeatureModel : FeatureModel
    {
        public SpinEditFeatureModel(string schemaName)
            : base(schemaName)
        {
        }

        public override bool IsSupported
        {
            get { return IsParameter; }
        }

        protected override string ReadValue()
        {
            // An absent ticket value falls back to the definition's default. The value is null
            // when neither exists.
            string value = PrintSchemaCore.GetParameter(SchemaName);
            if (value == null)
            {
                SchemaParameter definition = PrintSchemaCore.GetParameterDef(SchemaName);
                value = definition == null ? null : definition.DefaultValue;
            }
            return value;
        }

        protected override void Bind(object view, bool subscribe)
        {
            var spinEdit = view as ISpinEditView;
            if (spinEdit != null)
            {
                if (subscribe)
                {
                    spinEdit.CountChanged += View_CountChanged;
                }
                else
                {
                    spinEdit.CountChanged -= View_CountChanged;
                }
            }
        }

        protected override void Push(object view)
        {
            var spinEdit = view as ISpinEditView;
            if (spinEdit == null)
            {
                return;
            }
            spinEdit.FeatureDisplayName = DisplayName;
            SchemaParameter definition = PrintSchemaCore.GetParameterDef(SchemaName);
            if (definition != null && definition.MinValue.HasValue && spinEdit.MinCount != definition.MinValue.Value)
            {
                spinEdit.MinCount = definition.MinValue.Value;
            }
            if (definition != null && definition.MaxValue.HasValue && spinEdit.MaxCount != definition.MaxValue.Value)
            {
                spinEdit.MaxCount = definition.MaxValue.Value;
            }
            int count;
            // A value that does not parse as an integer leaves the view's Count unchanged.
            if (int.TryParse(ReadValue(), NumberStyles.Integer, CultureInfo.InvariantCulture, out count) && spinEdit.Count != count)
            {
                spinEdit.Count = count;
            }
            PushConstraintState(view, null, false);
        }

        private void View_CountChanged(object sender, FeatureEventArgs<int> e)
        {
            SchemaParameter definition = PrintSchemaCore.GetParameterDef(SchemaName);
            // With limits 1 to 999, a count of 0 or 1000 is only logged; the ticket and the views
            // are left unchanged.
            if (definition != null &&
                ((definition.MinValue.HasValue && e.Data < definition.MinValue.Value) ||
                 (definition.MaxValue.HasValue && e.Data > definition.MaxValue.Value)))
            {
                Log.Msg(LogLevel.Debug, "{0}: {1} is out of range", SchemaName, e.Data);
                return;
            }
            // Invariant culture keeps the number free of locale digits or separators in the
            // ticket.
            if (PrintSchemaCore.SetParameter(SchemaName, e.Data.ToString(CultureInfo.InvariantCulture)))
            {
                OnTicketChanged();
            }
        }
    }

    /// <summary>
    /// A text (a text parameter). The edits are kept until OK (IDelayedWritable), when they are
    /// written into the ticket; on OK their length is checked and the views that show errors are told (IValidatable).
    /// </summary>
    internal class ContentFeatureModel : FeatureModel, IDelayedWritable, IValidatable
    {
        /// <summary>
        /// The text typed since the last Write, or null when there is none. ReadValue prefers it,
        /// so Push and Validate see the typed text before OK. An empty string counts as a pending
        /// edit.
        /// </summary>
        private string _pending;

        public ContentFeatureModel(string schemaName)
            : base(schemaName)
        {
        }

        public override bool IsSupported
        {
            get { return IsParameter; }
        }

        protected override string ReadValue()
        {
            return _pending ?? PrintSchemaCore.GetParameter(SchemaName);
        }

        protected override void Bind(object view, bool subscribe)
        {
            // Only views declared for BaseData are bound and pushed.
            IContentFeatureView<BaseData> content = view as IContentFeatureView<BaseData>;
            if (content != null)
            {
                if (subscribe)
                {
                    content.FeatureContentChanged += View_FeatureContentChanged;
                }
                else
                {
                    content.FeatureContentChanged -= View_FeatureContentChanged;
                }
            }
        }

        protected override void Push(object view)
        {
            IContentFeatureView<BaseData> content = view as IContentFeatureView<BaseData>;
            if (content == null)
            {
                return;
            }
            content.FeatureDisplayName = DisplayName;
            SchemaParameter definition = PrintSchemaCore.GetParameterDef(SchemaName);
            if (definition != null && definition.MinLength.HasValue)
            {
                content.MinimumLength = definition.MinLength.Value;
            }
            if (definition != null && definition.MaxLength.HasValue)
            {
                content.MaximumLength = definition.MaxLength.Value;
            }
            // the views read FeatureContent when they load: a text the ticket does not set shows its default
            string value = ReadValue() ?? (definition != null ? definition.DefaultValue : null) ?? string.Empty;
            // A new BaseData is given only when the shown text differs from the value. This keeps
            // the view from being reset while the value is unchanged.
            if (content.FeatureContent == null || content.FeatureContent.Id != value)
            {
                content.FeatureContent = new BaseData(value, value);
            }
            PushConstraintState(view, null, false);
        }

        private void View_FeatureContentChanged(object sender, FeatureEventArgs<BaseData> e)
        {
            if (e != null && e.Data != null)
            {
                _pending = e.Data.Id;
            }
        }

        /// <summary>
        /// Writes only when there is a pending edit and then clears it. Write does not call
        /// OnTicketChanged.
        /// </summary>
        public void Write()
        {
            if (_pending != null)
            {
                PrintSchemaCore.SetParameter(SchemaName, _pending);
                _pending = null;
            }
        }

        /// <summary>
        /// On OK: the text of a used, shown parameter must have the length its definition allows
        /// (a PIN of the required length; an empty dialing prefix is fine). Each view is told the
        /// result: an invalid one shows its error and takes the focus, a valid one clears a stale
        /// error. The views keep out wrong characters themselves while the text is typed.
        /// </summary>
        public bool Validate()
        {
            // With MinLength 4 and MaxLength 4, "12" fails and "1234" passes. Only views that
            // validate, for a parameter in use and not hidden, are told and counted. With no such
            // views the result is true.
            bool valid = true;
            SchemaParameter definition = PrintSchemaCore.GetParameterDef(SchemaName);
            string value = ReadValue() ?? (definition != null ? definition.DefaultValue : null) ?? string.Empty;
            bool lengthValid = definition == null ||
                ((!definition.MinLength.HasValue || value.Length >= definition.MinLength.Value) &&
                 (!definition.MaxLength.HasValue || value.Length <= definition.MaxLength.Value));
            foreach (object view in Views)
            {
                var validatable = view as IValidatableView;
                var constrainable = view as IConstrainableView;
                if (validatable != null && PrintSchemaCore.IsParameterInUse(SchemaName) &&
                    (constrainable == null || constrainable.IsFeatureVisible))
                {
                    validatable.IsValid = lengthValid;
                    valid = valid && lengthValid;
                }
            }
            return valid;
        }
    }

    /// <summary>
    /// A view that only holds other features (the advanced layout); its setting is theirs.
    /// </summary>
    internal class ContainerFeatureModel : FeatureModel
    {
        /// <summary>
        /// Has no setting of its own: ReadValue is always null, so Refresh after Initialize never
        /// raises ValueChangedAsString. Bind and Push do nothing, and IsSupported is always true.
        /// </summary>
        public ContainerFeatureModel()
            : base(string.Empty)
        {
        }

        public override bool IsSupported
        {
            get { return true; }
        }

        protected override string ReadValue()
        {
            return null;
        }

        protected override void Bind(object view, bool subscribe)
        {
        }

        protected override void Push(object view)
        {
        }
    }
}
