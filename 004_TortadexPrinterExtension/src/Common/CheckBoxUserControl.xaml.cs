/*
 * Check box selection control. It tells the shared SelectionUserControl logic which elements to
 * use: focus goes to the check box, falls back to the constraint icon, and popups anchor on the
 * check box text.
 */
namespace Tortadex.PrinterExtension.Common
{
   using System.Windows;
   using System.Windows.Controls.Primitives;

   /// <summary>
   /// Interaction logic for CheckBoxUserControl.xaml
   /// </summary>
   public partial class CheckBoxUserControl : SelectionUserControl
   {
      public CheckBoxUserControl()
      {
         InitializeComponent();
      }

      public override FrameworkElement FocusTarget
      {
         get { return CheckBoxCtrl; }
      }

      public override FrameworkElement AlternateFocusTarget
      {
         get { return constraintIcon; }
      }

      // PopupTarget
      public override FrameworkElement PopupTarget
      {
         get { return CheckBoxText; }
      }
   }
}
