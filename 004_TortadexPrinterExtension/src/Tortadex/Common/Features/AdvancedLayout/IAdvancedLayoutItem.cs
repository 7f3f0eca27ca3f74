namespace Tortadex.Common.Features.AdvancedLayout
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// One choice of the advanced layout (normal, booklet, poster): whether it is chosen and the
    /// constraint help ids that choosing it brings or that keep it from being chosen.
    /// </summary>
    public interface IAdvancedLayoutItem : INotifyPropertyChanged
    {
        bool IsSelected { get; set; }

        IEnumerable<long> WarningHelpIds { get; }

        IEnumerable<long> RestrictedHelpIds { get; }
    }
}
