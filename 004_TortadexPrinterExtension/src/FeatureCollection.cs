/*
 * Holds UI grouping data. A FeatureCollection carries a title, a help topic and an automation id,
 * plus an observable list of UiFeature entries, each wrapping one control with nested observable
 * collections of sub-controls. The properties are set only in the constructors, so afterwards only
 * the collections' contents change.
 */
using System.Collections.ObjectModel;
using System.Windows;

using Tortadex.Common.Help;
using Tortadex.Common.Resources;

namespace Tortadex.PrinterExtension
{
    public class FeatureCollection
    {
        public FeatureCollection(string title, HelpTopicId helpId, string helpAutomationId)
        {
            Title = title;
            HelpId = helpId;
            HelpAutomationId = helpAutomationId;
            Features = new ObservableCollection<UiFeature>();
        }

        public string Title { get; private set; }
        public HelpTopicId HelpId { get; private set; }
        public string HelpAutomationId { get; private set; }
        /// <summary>
        /// Recomputed on every read by inserting Title into the localised CollectionHelpText
        /// resource.
        /// </summary>
        public string HelpAutomationName { get { return string.Format(ResourceSystem.GetString("CollectionHelpText"), Title); } }

        public ObservableCollection<UiFeature> Features { get; private set; } 
    }

    public class UiFeature
    {
        public UiFeature(FrameworkElement control)
        {
            SubControls = new ObservableCollection<ObservableCollection<FrameworkElement>>();
            Control = control;
        }

        public FrameworkElement Control { get; private set; }
        public ObservableCollection<ObservableCollection<FrameworkElement>> SubControls { get; private set; } 
    }
}
