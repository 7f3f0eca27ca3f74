namespace Tortadex.Common.Features
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The constraint help ids of a feature, counted by kind: Increment adds one report of a help
    /// id, the Get methods list each reported id once, restricted first, then warnings, then infos.
    /// </summary>
    public class HelpIdsEventArgs : EventArgs
    {
        private readonly List<HelpId> _helpIds = new List<HelpId>();

        public HelpIdsEventArgs()
        {
        }

        public void Increment(ConstraintHelpType type, long helpId)
        {
            HelpId existing = _helpIds.FirstOrDefault(h => h.HelpType == type && h.Id == helpId);
            if (existing != null)
            {
                existing.Count++;
            }
            else
            {
                _helpIds.Add(new HelpId(type, helpId));
            }
        }

        public List<HelpId> GetRestricteds()
        {
            return _helpIds.Where(h => h.HelpType == ConstraintHelpType.Restricted).ToList();
        }

        public List<HelpId> GetWarnings()
        {
            return _helpIds.Where(h => h.HelpType == ConstraintHelpType.Warning).ToList();
        }

        public List<HelpId> GetInfos()
        {
            return _helpIds.Where(h => h.HelpType == ConstraintHelpType.Info || h.HelpType == ConstraintHelpType.Eco).ToList();
        }

        public IEnumerable<HelpId> Get()
        {
            return GetRestricteds().Concat(GetWarnings()).Concat(GetInfos()).ToList();
        }
    }
}
