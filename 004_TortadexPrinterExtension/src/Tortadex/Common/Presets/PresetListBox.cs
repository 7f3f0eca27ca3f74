using System.Windows.Controls;
using Tortadex.PrinterExtension.Common;


namespace Tortadex.Common.Presets
{
    /// <summary>
    /// Derived class from AccessibleListBox.
    /// 
    /// It provides the GetContent virtual function to handle Name property from PresetData class.
    /// 
    /// </summary>
    public class PresetListBox : AccessibleListBox
    {
        protected override string GetContent(ListBoxItem lbItem)
        {
            string itemNameFromPresetData = string.Empty;           
            PresetData pd = lbItem.Content as PresetData;
            if (pd != null)
            {
                itemNameFromPresetData = pd.Name.ToString();
            }
            return itemNameFromPresetData;
        }
    }
}
