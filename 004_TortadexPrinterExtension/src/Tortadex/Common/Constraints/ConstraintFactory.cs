/*
 * The constraint state the views show, built from the capabilities' "constrained" attribute of
 * each option: psk:DeviceSettings and psk:AdminSettings make the option restricted (it cannot be
 * chosen: the device lacks it or the administrator disallowed it), psk:PrintTicketSettings makes
 * it a warning (it conflicts with other settings of the ticket). The help ids come from the
 * option's %lps%ConstraintHelpId properties; a feature's %lps%InfoHelpId properties give info
 * entries. The state is kept per feature until Clear (the capabilities were read again).
 */
namespace Tortadex.Common.Constraints
{
    using System.Collections.Generic;
    using System.Linq;
    using Tortadex.Common.Features;
    using Tortadex.Common.PrintSchema;

    /// <summary>
    /// Kind of constraint on one option.
    /// </summary>
    public enum OptionConstraintType
    {
        None,
        Warning,
        Restricted
    }

    /// <summary>
    /// The constraint on one option and the help ids that explain it.
    /// </summary>
    public class OptionConstraint
    {
        public OptionConstraint(OptionConstraintType type, IEnumerable<long> helpIds)
        {
            Type = type;
            HelpIds = helpIds.ToList();
        }

        public OptionConstraintType Type { get; private set; }

        public IList<long> HelpIds { get; private set; }
    }

    public static class ConstraintFactory
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, Dictionary<string, OptionConstraint>> _features =
            new Dictionary<string, Dictionary<string, OptionConstraint>>();

        /// <summary>
        /// The constraint of one option of a capabilities' feature.
        /// </summary>
        public static OptionConstraint GetOptionConstraint(SchemaOption option)
        {
            if (option == null || string.IsNullOrEmpty(option.Constrained) || option.Constrained == PrintSchemaCore.PskToken + "None")
            {
                return new OptionConstraint(OptionConstraintType.None, new long[0]);
            }
            if (option.Constrained == PrintSchemaCore.PskToken + "PrintTicketSettings")
            {
                return new OptionConstraint(OptionConstraintType.Warning, option.HelpIds);
            }
            // psk:AdminSettings, psk:DeviceSettings
            return new OptionConstraint(OptionConstraintType.Restricted, option.HelpIds);
        }

        /// <summary>
        /// The constraints of every option of a feature, by option id.
        /// </summary>
        public static IDictionary<string, OptionConstraint> GetFeatureConstraints(string featurePath)
        {
            lock (_lock)
            {
                Dictionary<string, OptionConstraint> constraints;
                if (!_features.TryGetValue(featurePath, out constraints))
                {
                    constraints = new Dictionary<string, OptionConstraint>();
                    foreach (SchemaOption option in PrintSchemaCore.GetOptions(featurePath))
                    {
                        constraints[option.Id] = GetOptionConstraint(option);
                    }
                    _features[featurePath] = constraints;
                }
                return constraints;
            }
        }

        /// <summary>
        /// Sets an item's warning and restriction state from its option's constraint.
        /// </summary>
        public static void Apply(BaseData item, OptionConstraint constraint)
        {
            bool restricted = constraint != null && constraint.Type == OptionConstraintType.Restricted;
            bool warning = constraint != null && constraint.Type == OptionConstraintType.Warning;
            item.IsRestricted = restricted;
            item.RestrictedHelpIds = restricted ? constraint.HelpIds : null;
            item.WarningHelpIds = warning ? constraint.HelpIds : null;
        }

        /// <summary>
        /// The help ids a feature's view shows: the reasons of every restricted option, the warnings
        /// of the chosen option, and the feature's info entries.
        /// </summary>
        public static HelpIdsEventArgs GetHelpIds(string featurePath, string selectedOptionId)
        {
            var helpIds = new HelpIdsEventArgs();
            IDictionary<string, OptionConstraint> constraints = GetFeatureConstraints(featurePath);
            foreach (OptionConstraint constraint in constraints.Values.Where(c => c.Type == OptionConstraintType.Restricted))
            {
                foreach (long id in constraint.HelpIds)
                {
                    helpIds.Increment(ConstraintHelpType.Restricted, id);
                }
            }
            OptionConstraint selected;
            if (selectedOptionId != null && constraints.TryGetValue(selectedOptionId, out selected) &&
                selected.Type == OptionConstraintType.Warning)
            {
                foreach (long id in selected.HelpIds)
                {
                    helpIds.Increment(ConstraintHelpType.Warning, id);
                }
            }
            foreach (long id in PrintSchemaCore.GetInfoHelpIds(featurePath))
            {
                helpIds.Increment(ConstraintHelpType.Info, id);
            }
            return helpIds;
        }

        /// <summary>
        /// True when no option of the feature can be chosen.
        /// </summary>
        public static bool IsFeatureRestricted(string featurePath)
        {
            IDictionary<string, OptionConstraint> constraints = GetFeatureConstraints(featurePath);
            return constraints.Count > 0 && constraints.Values.All(c => c.Type == OptionConstraintType.Restricted);
        }

        /// <summary>
        /// Drops the constraint state; it is built again from the current capabilities.
        /// </summary>
        public static void Clear()
        {
            lock (_lock)
            {
                _features.Clear();
            }
        }
    }
}
