using System.Linq;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;
using Tortadex.PrinterExtension.Hotkeys;

namespace Tortadex.PrinterExtension.Features.PrintHoldKeepDuplicateDocuments
{
    /// <HTMLDOC>
    /// <DEF ns = "Tortadex.PrinterExtension.Features.PrintHoldKeepDuplicateDocuments.PrintHoldKeepDuplicateDocumentsView">
    /// <IMPL>
    /// A <see cref="SelectionFeatureView{PrintHoldKeepDuplicateDocuments}"/> with no constraints. This class contains direct references
    /// to the providers, collections and features that make up this select view to enable a toggle button.
    /// This is not constainable, therefore do not inherit from <see cref="ConstrainableSelectionFeatureView{PrintHoldKeepDuplicateDocuments}"/>
    /// </IMPL>
    /// </DEF>
    /// </HTMLDOC>
    [FeatureStackId(FeatureStackId.PrintHoldKeepDuplicateDocuments)]
    public sealed partial class PrintHoldKeepDuplicateDocumentsView : SelectionFeatureView<ToggleData>
    {
        /// <HTMLDOC>
        /// <DEF ns="PrintHoldKeepDuplicateDocumentsView.ExecuteCtor">
        /// <SYNTAX>public PrintHoldKeepDuplicateDocumentsView()</SYNTAX>
        /// <IMPL>
        /// Sets the <see cref="System.Windows.FrameworkElement.DataContext"/>
        /// and initializes the GUI element.
        /// </IMPL>
        /// </DEF>
        /// </HTMLDOC>
        public PrintHoldKeepDuplicateDocumentsView()
        {
            InitializeComponent();
            DataContext = this;
        }
    }
}
