namespace PackagingUtility.App.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PrinterConfigureView.xaml
    /// </summary>
    public partial class PrinterConfigureView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterConfigureView"/> class.
        /// </summary>
        public PrinterConfigureView()
        {
            this.InitializeComponent();
        }
    }
}
