/*
 * Names each list item for UI Automation by joining the list's own automation name and the item's
 * text, as each container is prepared; subclasses change the item text by overriding GetContent.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Tortadex.PrinterExtension.Common
{
    public class AccessibleListBox : ListBox
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            ListBoxItem lbItem = element as ListBoxItem;
            if (lbItem != null)
            {
                var lbName = this.GetValue(AutomationProperties.NameProperty).ToString();
                // A list named "Paper size" with an item whose content is "A4" gives the item the
                // name "Paper size: A4".
                lbItem.SetValue(AutomationProperties.NameProperty, String.Format("{0}: {1}", lbName, GetContent(lbItem)));
            }
        }

        protected virtual string GetContent(ListBoxItem lbItem)
        {
            return lbItem.Content.ToString();
        }
    }
}
