namespace Tortadex.Common.Features
{
    using System;

    /// <summary>
    /// Tags the view class that shows a feature. FeatureStackFactory finds the view of a
    /// FeatureStackId by this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class FeatureStackIdAttribute : Attribute
    {
        public FeatureStackIdAttribute(FeatureStackId id)
            : this(id, FeatureStackLevel.Default)
        {
        }

        public FeatureStackIdAttribute(FeatureStackId id, FeatureStackLevel level)
        {
            Id = id;
            Level = level;
        }

        public FeatureStackId Id { get; private set; }

        public FeatureStackLevel Level { get; private set; }
    }
}
