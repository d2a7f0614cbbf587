namespace SideTranslate;

/// <summary>
/// Popup colors, each a dark and a light variant picked by the saved theme.
/// </summary>
internal static class Theme
{
    // Read on every use, so a theme saved in the settings window holds for the next popup.
    public static bool IsDark => AppSettings.Current.DarkTheme;

    public static Color PopupBackground => IsDark ? Color.FromArgb(32, 32, 32) : Color.White;
    public static Color PopupText => IsDark ? Color.FromArgb(240, 240, 240) : Color.FromArgb(28, 28, 28);
    public static Color PopupTextSubtle => IsDark ? Color.FromArgb(160, 160, 160) : Color.FromArgb(110, 110, 110);
    public static Color PopupAccent => IsDark ? Color.FromArgb(96, 165, 250) : Color.FromArgb(26, 115, 232);
    public static Color PopupSuccess => IsDark ? Color.FromArgb(74, 222, 128) : Color.FromArgb(22, 163, 74);
    /// <summary>
    /// The same in both themes.
    /// </summary>
    public static Color PopupStar => Color.FromArgb(250, 180, 20);
    public static Color PopupBorder => IsDark ? Color.FromArgb(70, 70, 70) : Color.FromArgb(210, 210, 210);
    public static Color ScrollTrack => IsDark ? Color.FromArgb(50, 50, 50) : Color.FromArgb(235, 235, 235);
    public static Color ScrollThumb => IsDark ? Color.FromArgb(110, 110, 110) : Color.FromArgb(180, 180, 180);
    public static Color ResizeGrip => IsDark ? Color.FromArgb(100, 100, 100) : Color.FromArgb(170, 170, 170);
}
