/*
 * Loads every sprite image once, keyed by name, and hands out the same ImageSource for each later
 * request. The static constructor runs before first use and reads each listed key from the
 * relative path Images/{key}.png. Lookups fall back to the "Error" image when a request fails.
 */
namespace SpaceGame.Sprites
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public static class ImageSourceCache
    {
        #region Fields

        private static Dictionary<string, ImageSource> ImageSources;

        #endregion Fields
        #region Constructors

        static ImageSourceCache()
        {
            ImageSources = new Dictionary<string, ImageSource>();

            string[] keys = new string[]
            {
                "Error",
                "BossShip1", "BossShip2",
                "Ship1", "Ship2", "Ship3", "Ship4", "Ship5", "Ship6", "Ship7",
                "Explosion1a", "Explosion1b", "Explosion1c", "Explosion1d",
                "JumpIn1", "JumpIn2", "JumpIn3", "JumpIn4", "JumpIn5", "JumpIn6", "JumpIn7", "JumpIn8"
            };

            foreach (string key in keys)
            {
                // Adding a duplicate key would throw, so each name may appear only once in the
                // array.
                ImageSources.Add(key, new BitmapImage(new Uri(string.Format(@"Images/{0}.png", key), UriKind.Relative)));
            }
        }

        #endregion Constructors

        #region Methods
        public static ImageSource GetImageSource(string key)
        {
            try
            {
               // A missing key throws and is caught, so unknown names get the "Error" image
               // instead.
               return ImageSources[key];
            }
            catch
            {
                return ImageSources["Error"];
            }
        }
        #endregion Methods

    }
}
