namespace Tortadex.Common.Features
{
    /// <summary>
    /// The product level a view was written for, as its FeatureStackId attribute names it.
    /// </summary>
    public enum FeatureStackLevel
    {
        Default,
        External,
        First,
        InputFeature,
        Item,
        Job,
        Level150,
        Silver,
        TopLevel
    }
}
