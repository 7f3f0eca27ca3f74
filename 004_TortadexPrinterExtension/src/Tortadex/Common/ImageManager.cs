using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Tortadex.Common
{
    /// <summary>
    /// Puts the images and icons the views read by key into the application's resources
    /// (key "xSource" ← the program's resource image Images/x.png).
    /// </summary>
    public static class ImageManager
    {
        private static readonly string[] _imageNames =
        {
            "errorIcon24",
            "restrictIcon24",
            "restrictIcon16",
            "warnIcon24",
            "warnIcon16",
            "ecoIcon24",
            "ecoIcon16",
            "tonerImageUnavailable",
            "tonerMonoImageAvailable",
            "tonerColorImageAvailable"
        };

        private static bool _initialized;

        /// <summary>
        /// Loads the images once; called before the main window's InitializeComponent.
        /// </summary>
        public static void Initialize()
        {
            if (!_initialized)
            {
                ReloadImages();
            }
        }

        /// <summary>
        /// Loads the images again (after a display or high contrast change).
        /// </summary>
        public static void ReloadImages()
        {
            ResourceDictionary resources = Application.Current.Resources;

            foreach (string name in _imageNames)
            {
                var image = new BitmapImage(new Uri("pack://application:,,,/Images/" + name + ".png", UriKind.Absolute));
                image.Freeze();
                resources[name + "Source"] = image;
            }

            _initialized = true;
        }
    }
}
