namespace Tortadex.Common.Help
{
    /// <summary>
    /// The help file's topic ids of the feature collections (the value is the topic id).
    /// 7500 is the help contents, 7558 the presets, 7563 the watermark manager, 7569 the watermark editor.
    /// </summary>
    public enum HelpTopicId
    {
        Layout = 7550,
        Paper = 7551,
        Finishing = 7552,
        PrintHold = 7553,
        Quality = 7554,
        Watermark = 7555,
        JobAccounting = 7556,

        FaxRecipientSelection = 380,
        FaxGeneralSettingsFax384 = 384,
        FaxCoverPageSettings388 = 388,
        FaxJobAccounting391 = 391,
        FaxWatermarkSettings394 = 394
    }
}
