using Svg;

namespace SideTranslate;

internal static class IconRenderer
{
    // A round badge holding a "文" over an "A": the translate glyph. {0} is the fill colour.
    private const string BadgeMarkup =
        "<svg xmlns='http://www.w3.org/2000/svg' viewBox='0 0 24 24'>" +
        "<circle cx='12' cy='12' r='11.5' fill='{0}'/>" +
        "<g fill='none' stroke='white' stroke-width='1.6' stroke-linecap='round' stroke-linejoin='round'>" +
        "<path d='M9 4.5v2M4.5 6.5h9M6.5 9l5.5 8M11.5 9l-6 8'/>" +
        "<path d='M13 19l3.5-8.5l3.5 8.5M14.3 16h4.4'/>" +
        "</g></svg>";

    /// <summary>
    /// A 32-bit ARGB bitmap of the badge, transparent outside the circle. The focused art is the
    /// brighter blue that the on-screen badge uses; the tray icon takes the quieter one.
    /// </summary>
    public static Bitmap CreateBadgeBitmap(int size, bool focused)
    {
        var markup = string.Format(BadgeMarkup, focused ? "#1a73e8" : "#3c6fb4");
        var document = SvgDocument.FromSvg<SvgDocument>(markup);
        var bitmap = new Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        using (var graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.Transparent);
            document.Width = size;
            document.Height = size;
            document.Draw(graphics);
        }

        return bitmap;
    }
}
