using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Tortadex.Common.Features;
using Tortadex.PrinterExtension.Common;

namespace Tortadex.PrinterExtension.Features.Fold
{
   /// <HTMLDOC>
   /// <DEF ns="Tortadex.Printer.Features.fold.FoldView">
   /// <IMPL>
   /// A <see cref="SelectionFeatureView{Fold}"/>. This class contains direct references
   /// to the providers, collections and features that make up this select view to fold a document.
   /// </IMPL>
   /// </DEF>
   /// </HTMLDOC>
   [FeatureStackId(FeatureStackId.Fold)]
   public partial class FoldView : SelectionFeatureView<BaseData>
   {
      /// <HTMLDOC>
      /// <DEF ns="Tortadex.Printer.Features.fold.FoldView.ExecuteCtor">
      /// <SYNTAX>public FoldView()</SYNTAX>
      /// <IMPL>
      /// Sets the <see cref="System.Windows.FrameworkElement.DataContext"/>
      /// and initializes the GUI element.
      /// </IMPL>
      /// </DEF>
      /// </HTMLDOC>
      public FoldView()
      {
         InitializeComponent();
         DataContext = this;
      }
   }
}
