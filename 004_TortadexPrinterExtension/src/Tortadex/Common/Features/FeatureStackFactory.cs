/*
 * Builds the view of a FeatureStackId together with its model. The view is the class tagged
 * [FeatureStackId(id)] in the program's assembly (the Assembly registered with AppSpecificFactory,
 * else the entry assembly); the model reads the setting the id stands for (FeatureMap) from the
 * print ticket and capabilities, fills the view and writes the view's changes back. One model per
 * setting serves every view made for it. GetConstrainable makes only the model (it runs on worker
 * threads while the window loads); Make also makes a view (on the UI thread).
 * On OK the window asks for the models that validate, write late and keep a history.
 */
namespace Tortadex.Common.Features
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Tortadex.Common.Diagnostics;
    using Tortadex.Common.PrintSchema;

    public static class FeatureStackFactory
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, FeatureModel> _models = new Dictionary<string, FeatureModel>();
        private static readonly HashSet<FeatureStackId> _made = new HashSet<FeatureStackId>();
        private static Dictionary<FeatureStackId, Type> _viewTypes;
        private static bool _listening;

        /// <summary>
        /// Makes a new view for the id, bound to the id's model. Null when the program has no view
        /// for the id, the printer does not offer the setting, or the view cannot be made.
        /// </summary>
        public static object Make(FeatureStackId id)
        {
            Log.Enter("id={0}", id);
            Type viewType = GetViewType(id);
            FeatureModel model = viewType == null ? null : GetModel(id);
            if (model == null || !model.IsSupported)
            {
                Log.Exit("not supported");
                return null;
            }

            object view;
            try
            {
                view = Activator.CreateInstance(viewType);
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Warning, ex.InnerException ?? ex, "The view of {0} could not be made", id);
                return null;
            }

            lock (_lock)
            {
                _made.Add(id);
            }
            model.Attach(view);
            Log.Exit();
            return view;
        }

        /// <summary>
        /// Makes the view of a feature that was not made yet (since Clear); with forceCreate it is
        /// made anyway (for a feature shown under a newly made one).
        /// </summary>
        public static object MakeDeferred(FeatureStackId id, bool forceCreate)
        {
            lock (_lock)
            {
                if (!forceCreate && _made.Contains(id))
                {
                    return null;
                }
            }
            return Make(id);
        }

        /// <summary>
        /// The model of the id's setting (made and read on first use), or null when the id edits
        /// no setting.
        /// </summary>
        public static IConstrainable GetConstrainable(FeatureStackId id)
        {
            return GetModel(id);
        }

        public static IEnumerable<IValidatable> GetValidatables()
        {
            return Models.OfType<IValidatable>().ToList();
        }

        public static IEnumerable<IDelayedWritable> GetDelayedWritables()
        {
            return Models.OfType<IDelayedWritable>().ToList();
        }

        public static IEnumerable<ISerializable> GetHistoryStorable()
        {
            return Models.OfType<ISerializable>().ToList();
        }

        /// <summary>
        /// True once a model was made since the last Clear.
        /// </summary>
        public static bool IsInitialized()
        {
            lock (_lock)
            {
                return _models.Count > 0;
            }
        }

        /// <summary>
        /// Forgets every model and view (the capabilities are about to change, e.g. Ask Printer).
        /// </summary>
        public static void Clear()
        {
            List<FeatureModel> models;
            lock (_lock)
            {
                models = _models.Values.ToList();
                _models.Clear();
                _made.Clear();
                _viewTypes = null;
            }
            foreach (FeatureModel model in models)
            {
                model.DetachAll();
            }
        }

        /// <summary>
        /// A model wrote the ticket: the capabilities are read for the new ticket, and every model
        /// shows the new state (the capabilities' change event refreshes them).
        /// </summary>
        internal static void OnTicketChanged()
        {
            PrintSchemaCore.UpdateCapabilities();
        }

        private static IEnumerable<FeatureModel> Models
        {
            get
            {
                lock (_lock)
                {
                    return _models.Values.Distinct().ToList();
                }
            }
        }

        private static void PrintSchemaCore_CapabilitiesChanged(object sender, EventArgs e)
        {
            foreach (FeatureModel model in Models)
            {
                try
                {
                    model.Refresh();
                }
                catch (Exception ex)
                {
                    Log.Exception(LogLevel.Error, ex, "{0} could not be refreshed", model.SchemaName);
                }
            }
        }

        private static FeatureModel GetModel(FeatureStackId id)
        {
            string schemaName = FeatureMap.GetSchemaName(id);
            if (schemaName == null)
            {
                Log.Msg(LogLevel.Debug, "{0} edits no print setting", id);
                return null;
            }

            Type modelType = GetModelType(id, schemaName);
            string key = modelType.FullName + "|" + schemaName + (schemaName == FeatureMap.Container ? id.ToString() : string.Empty);
            FeatureModel model;
            lock (_lock)
            {
                if (!_listening)
                {
                    PrintSchemaCore.CapabilitiesChanged += PrintSchemaCore_CapabilitiesChanged;
                    _listening = true;
                }
                if (_models.TryGetValue(key, out model))
                {
                    return model;
                }
            }

            model = schemaName == FeatureMap.Container
                ? new ContainerFeatureModel()
                : (FeatureModel)Activator.CreateInstance(modelType, schemaName);
            model.Initialize();

            lock (_lock)
            {
                FeatureModel existing;
                if (_models.TryGetValue(key, out existing))
                {
                    return existing;
                }
                _models[key] = model;
            }
            return model;
        }

        /// <summary>
        /// The kind of model a setting needs, from the interfaces of the id's view: a selection of
        /// the view's item type, a spin edit, or a text; without a view, a selection of BaseData.
        /// </summary>
        private static Type GetModelType(FeatureStackId id, string schemaName)
        {
            if (schemaName == FeatureMap.Container)
            {
                return typeof(ContainerFeatureModel);
            }
            Type viewType = GetViewType(id);
            if (viewType != null)
            {
                Type selection = viewType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ISelectionFeatureView<>));
                if (selection != null)
                {
                    return typeof(SelectionFeatureModel<>).MakeGenericType(selection.GetGenericArguments());
                }
                if (typeof(ISpinEditView).IsAssignableFrom(viewType))
                {
                    return typeof(SpinEditFeatureModel);
                }
                if (viewType.GetProperty("FeatureContent") != null)
                {
                    return typeof(ContentFeatureModel);
                }
            }
            return typeof(SelectionFeatureModel<BaseData>);
        }

        private static Type GetViewType(FeatureStackId id)
        {
            Dictionary<FeatureStackId, Type> viewTypes;
            lock (_lock)
            {
                if (_viewTypes == null)
                {
                    _viewTypes = FindViewTypes();
                }
                viewTypes = _viewTypes;
            }
            Type viewType;
            return viewTypes.TryGetValue(id, out viewType) ? viewType : null;
        }

        private static Dictionary<FeatureStackId, Type> FindViewTypes()
        {
            var viewTypes = new Dictionary<FeatureStackId, Type>();
            Assembly assembly = ViewAssembly;
            if (assembly == null)
            {
                return viewTypes;
            }

            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }

            foreach (Type type in types.Where(t => !t.IsAbstract).OrderBy(t => t.FullName, StringComparer.Ordinal))
            {
                FeatureStackIdAttribute attribute;
                try
                {
                    attribute = type.GetCustomAttribute<FeatureStackIdAttribute>(false);
                }
                catch (Exception)
                {
                    continue;
                }
                if (attribute == null)
                {
                    continue;
                }
                if (viewTypes.ContainsKey(attribute.Id))
                {
                    Log.Msg(LogLevel.Warning, "{0} and {1} are both tagged {2}; {0} is used",
                            viewTypes[attribute.Id].FullName, type.FullName, attribute.Id);
                    continue;
                }
                viewTypes[attribute.Id] = type;
            }
            return viewTypes;
        }

        private static Assembly ViewAssembly
        {
            get
            {
                try
                {
                    return AppSpecificFactory.Make<Assembly>();
                }
                catch (Exception)
                {
                    return Assembly.GetEntryAssembly();
                }
            }
        }
    }
}
