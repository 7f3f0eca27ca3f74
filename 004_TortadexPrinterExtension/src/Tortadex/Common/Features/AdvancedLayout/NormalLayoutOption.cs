namespace Tortadex.Common.Features.AdvancedLayout
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Tortadex.Common.Resources;

    /// <summary>
    /// The "normal layout" choice of the advanced layout: chosen when no other layout is. It has
    /// no print ticket feature of its own and no constraints. IsSelected is announced only when it
    /// becomes true: AdvancedLayoutView answers a deselection by selecting the normal layout again.
    /// </summary>
    public class NormalLayoutOption : IAdvancedLayoutItem
    {
        private static readonly long[] NoHelpIds = new long[0];
        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public NormalLayoutOption()
        {
            _isSelected = false;
        }

        public string FeatureDisplayName
        {
            get { return ResourceSystem.GetString("NormalOption"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    PropertyChangedEventHandler handler = PropertyChanged;
                    if (value && handler != null)
                    {
                        handler(this, new PropertyChangedEventArgs("IsSelected"));
                    }
                }
            }
        }

        public IEnumerable<long> WarningHelpIds
        {
            get { return NoHelpIds; }
        }

        public IEnumerable<long> RestrictedHelpIds
        {
            get { return NoHelpIds; }
        }
    }
}
