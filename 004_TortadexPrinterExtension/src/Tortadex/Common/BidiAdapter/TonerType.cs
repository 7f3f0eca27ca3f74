/*
 * The four toner colours whose levels IBidiAdapter.GetTonerLevel reports by percent.
 */
namespace Tortadex.Common.BidiAdapter
{
    public enum TonerType
    {
        Black,
        Cyan,
        Magenta,
        Yellow
    }
}
