/*
 * Builds the About dialog for the printing preferences. The constructor fills the title and text
 * blocks from localized resource strings and driver property values, then loads the icon. LoadIcon
 * picks, from a multi-resolution icon, the frame whose pixel height is nearest a size kept in the
 * window's resources. Any failure while loading the icon is logged as a warning, so the dialog
 * still opens without an icon. CloseWindow just closes the window.
 */
using Tortadex.Common.Diagnostics;

namespace Tortadex.PrinterExtension.Common
{
   using System;
   using System.IO;
   using System.Windows;
   using System.Windows.Automation;
   using System.Windows.Media.Imaging;

   using Tortadex.Common.Resources;
   using Tortadex.Common.Properties;
   using Tortadex.Common.Resources;

   using System.Linq;

   /// <summary>
   /// Interaction logic for AboutPopup.xaml
   /// </summary>
   public partial class AboutPopup : Window
   {
      #region Constructor

      public AboutPopup()
      {
         InitializeComponent();

         // The "AboutWithName" string is used as a format pattern, with the preferences name
         // filling its {0} slot to form the window title.
         string about = ResourceSystem.GetString("AboutWithName");
         string peName = ResourceSystem.GetString("PrintingPreferences");
         Title = string.Format(about, peName);

         // The areas will be specific printer driver related strings

         // Get values for controls from PrintSchema data
         aboutManufacturer.Text = ResourceSystem.GetString("PrintingPreferences");
         aboutDriverName.Text = PropertyBag.GetDriverName(); 
         aboutDriverVersion.Text = PropertyBag.GetDriverVersion();
         aboutDriverVersionLabel.Text = ResourceSystem.GetString("VersionLabel");
         aboutCopyright.Text = PropertyBag.GetCopyright();

         // Get values from resource dictionaries
         aboutCloseButton.Content = ResourceSystem.GetString("OKButton");

         // Runs after InitializeComponent because it reads the window's Resources and sets the
         // aboutIcon element that the markup creates.
         LoadIcon();
      }
      #endregion Constructor

      #region Methods

      /// <summary>
      /// Load About window icon for large DPI systems
      /// </summary>
      private void LoadIcon()
      {
         try
         {
            const string IconName = "pe.ico";

            // The unboxing cast throws if the resource key is missing or is not a GridLength; that
            // exception lands in the catch below.
            GridLength iconSizeHolder = (GridLength)(Resources["aboutIconSize"]);
            double iconSize = iconSizeHolder.Value;

            Uri iconUri = new Uri("pack://application:,,,/" + IconName, UriKind.Absolute);

            // Frames are ranked by distance from the target height. With a target of 32 and frames
            // of 16, 32 and 48 pixels, the 32-pixel frame wins. On a tie, OrderBy keeps decoder
            // order. First throws when there are no frames, which is also caught.
            BitmapFrame iconBitmap = BitmapFrame.Create(iconUri);

            // Images at several resolutions exist, use this expression to get right image
            var iconFrame = iconBitmap.Decoder.Frames
               .OrderBy(frame => Math.Abs(frame.PixelHeight - iconSize)).First();

            if (iconFrame != null)
            {
               aboutIcon.Source = iconFrame;
               AutomationProperties.SetName(aboutIcon, ResourceSystem.GetString("ApplicationIcon"));
            }
         }
         catch (Exception ex)
         {
            // Only a warning is logged and nothing is rethrown, so the About window stays usable
            // without its icon.
            Log.Exception(LogLevel.Warning, ex,
               "Unable to retrieve icon for About window.");
         }
      }

      #endregion Methods

      #region Events

      private void CloseWindow(object sender, RoutedEventArgs e)
      {
         Close();
      }
      #endregion Events
   }
}
