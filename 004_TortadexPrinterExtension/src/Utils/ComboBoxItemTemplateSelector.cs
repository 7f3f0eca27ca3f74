namespace Tortadex.PrinterExtension.Utils
{
    using System.Windows;
    using System.Windows.Controls;

    using Tortadex.PrinterExtension.Extensions;

    /// <summary>
    /// The ComboBox Item Template Selector.
    /// </summary>
    public class ComboBoxItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the not selected item template.
        /// </summary>
        /// <value>
        /// The not selected item template.
        /// </value>
        public DataTemplate NotSelectedItemTemplate { get; set; }

        /// <summary>
        /// Gets or sets the selected item template.
        /// </summary>
        /// <value>
        /// The selected item template.
        /// </value>
        public DataTemplate SelectedItemTemplate { get; set; }

        /// <summary>
        /// Selects the template.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        /// <returns>
        /// The template to use
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            ComboBoxItem comboBoxItem = container.FindVisualParent<ComboBoxItem>();
            if (comboBoxItem == null)
            {
                return this.SelectedItemTemplate;
            }

            return this.NotSelectedItemTemplate;
        }
    }
}
