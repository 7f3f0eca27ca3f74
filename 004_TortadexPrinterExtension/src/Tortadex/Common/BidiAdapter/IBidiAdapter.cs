using System.Collections.Generic;

namespace Tortadex.Common.BidiAdapter
{
    /// <summary>
    /// Asks a printer about its state through the print system's bidi communication.
    /// </summary>
    public interface IBidiAdapter
    {
        /// <summary>
        /// The toner levels (percent) the printer reports; empty when it reports none.
        /// </summary>
        Dictionary<TonerType, int> GetTonerLevel();
    }
}
