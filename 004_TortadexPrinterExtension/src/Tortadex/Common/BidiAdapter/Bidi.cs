using Tortadex.Common.COMAdapter;

namespace Tortadex.Common.BidiAdapter
{
    public static class Bidi
    {
        /// <summary>
        /// The bidi adapter of a (local) printer queue.
        /// </summary>
        public static IBidiAdapter GetAdapter(IPrinterQueue queue)
        {
            return new BidiSplAdapter(queue.Name);
        }
    }
}
