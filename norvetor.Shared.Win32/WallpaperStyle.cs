namespace norvetor.Shared.Win32
{
    /// <summary>
    /// The ways the desktop can show its wallpaper.
    /// </summary>
    public enum WallpaperStyle
    {
        Tile,
        Center,
        Stretch,
        Fit,
        Fill
    }
}
