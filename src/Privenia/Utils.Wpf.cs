using System;
using System.Windows.Media.Imaging;

namespace Privenia
{
    // the part of Utils that needs WPF
    public static partial class Utils
    {
        // the image is read whole into memory, so the file is free at once; null on failure
        public static BitmapImage SafeLoadBitmapImage(String path)
        {
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(path);
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
