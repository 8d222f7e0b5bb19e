using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace norvetor.Shared.Win32
{
    /// <summary>
    /// Sets the Windows desktop wallpaper.
    /// </summary>
    public static class Wallpaper
    {
        private const int SPI_SETDESKWALLPAPER = 20;
        private const int SPIF_UPDATEINIFILE = 0x01;
        private const int SPIF_SENDWININICHANGE = 0x02;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

        /// <summary>
        /// Sets the local file that the Uri names as the wallpaper.
        /// </summary>
        /// <param name="uri">The Uri of the image file.</param>
        /// <param name="style">The wallpaper style.</param>
        public static void Set(Uri uri, WallpaperStyle style)
        {
            Set(uri.LocalPath, style);
        }

        /// <summary>
        /// Sets the image file as the wallpaper, shown in the given style.
        /// </summary>
        /// <param name="path">The full path of the image file.</param>
        /// <param name="style">The wallpaper style.</param>
        public static void Set(string path, WallpaperStyle style)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true))
            {
                // The desktop reads the style from WallpaperStyle and whether to repeat the image
                // from TileWallpaper.
                string wallpaperStyle = "10";
                switch (style)
                {
                    case WallpaperStyle.Tile:
                    case WallpaperStyle.Center:
                        wallpaperStyle = "0";
                        break;
                    case WallpaperStyle.Stretch:
                        wallpaperStyle = "2";
                        break;
                    case WallpaperStyle.Fit:
                        wallpaperStyle = "6";
                        break;
                }
                key.SetValue("WallpaperStyle", wallpaperStyle);
                key.SetValue("TileWallpaper", style == WallpaperStyle.Tile ? "1" : "0");
            }

            SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, path, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
        }
    }
}
