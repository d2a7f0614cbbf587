/*
 * Shows a small borderless, topmost, non-activating badge next to a screen point and runs a
 * translation callback when it is clicked. At most one badge is tracked at a time in the static
 * `current` field. Callers on any thread use the static methods, which marshal onto the UI thread
 * before touching a form. The badge image is pushed with per-pixel alpha through the native
 * layered-window call once the window has a handle. Clicking closes the badge first, then awaits
 * the callback with the stored text and anchor.
 */
namespace SideTranslate;

internal sealed class TranslateIconForm : Form
{
    /// <summary>
    /// Width and height of both the window and the rendered badge bitmap, so the two always match.
    /// </summary>
    private const int SizePx = 36;

    /// <summary>
    /// Only touched on the UI thread; the `FormClosed` handler clears it.
    /// </summary>
    private static TranslateIconForm? current;

    private readonly string selectedText;
    private readonly Point anchor;
    private readonly Func<string, Point, Task> translateAction;

    private TranslateIconForm(
        Point anchor,
        string selectedText,
        Func<string, Point, Task> translateAction)
    {
        this.anchor = anchor;
        this.selectedText = selectedText;
        this.translateAction = translateAction;

        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.Manual;
        ShowInTaskbar = false;
        TopMost = true;
        Size = new Size(SizePx, SizePx);
        Cursor = Cursors.Hand;
        Location = GetIconLocation(anchor);
        Click += OnIconClick;
    }

    /// <summary>
    /// Showing the badge does not take focus from whichever window is active.
    /// </summary>
    protected override bool ShowWithoutActivation => true;

    protected override CreateParams CreateParams
    {
        get
        {
            var createParams = base.CreateParams;
            // The flags are OR'd onto the base extended style, so the styles the base class sets
            // are kept.
            createParams.ExStyle |= 0x80000;
            createParams.ExStyle |= 0x00000080;
            createParams.ExStyle |= 0x08000000;

            return createParams;
        }
    }

    public static void ShowTranslateIcon(
        Point anchor,
        string selectedText,
        Func<string, Point, Task> translateAction)
    {
        // With no open form there is no UI thread to show on, so the request is dropped.
        if (Application.OpenForms.Count == 0)
        {
            return;
        }

        var uiThreadForm = Application.OpenForms[0];
        if (uiThreadForm is null)
        {
            return;
        }

        // From a worker thread the call re-enters itself on the UI thread through `BeginInvoke`
        // and returns at once.
        if (uiThreadForm.InvokeRequired)
        {
            uiThreadForm.BeginInvoke(new Action(() => ShowTranslateIcon(anchor, selectedText, translateAction)));
            return;
        }

        // Replacing a badge closes the old one first, so only one is tracked.
        current?.Close();

        var icon = new TranslateIconForm(anchor, selectedText, translateAction);
        current = icon;
        icon.FormClosed += (_, _) =>
        {
            // Clears the field only if it still points at this badge, so closing an older one
            // cannot drop a newer badge.
            if (ReferenceEquals(current, icon))
            {
                current = null;
            }
        };
        icon.Show(uiThreadForm);
    }

    public static void HideCurrent()
    {
        if (current is null)
        {
            return;
        }

        // `BeginInvoke` re-runs this method on the badge's own thread, which re-reads `current`
        // there.
        if (current.InvokeRequired)
        {
            current.BeginInvoke(new Action(HideCurrent));
            return;
        }

        current.Close();
    }

    public static bool IsPointInsideCurrent(Point point)
    {
        // `Bounds` is in screen coordinates; with no badge shown the null result compares false.
        return current?.Bounds.Contains(point) == true;
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // Runs after `Show`, when `Handle` exists and `Left`/`Top` already hold the location from
        // the constructor.
        RenderLayered();
    }

    private void RenderLayered()
    {
        using var bitmap = IconRenderer.CreateBadgeBitmap(SizePx, focused: true);
        var screenDc = NativeMethods.GetDC(IntPtr.Zero);
        var memoryDc = NativeMethods.CreateCompatibleDC(screenDc);
        // A background of all-zero ARGB keeps the bitmap's alpha channel intact for the blend.
        var bitmapHandle = bitmap.GetHbitmap(Color.FromArgb(0));
        var oldBitmapHandle = NativeMethods.SelectObject(memoryDc, bitmapHandle);

        try
        {
            NativeMethods.SizeStruct size = new() { Cx = bitmap.Width, Cy = bitmap.Height };
            NativeMethods.PointStruct source = new() { X = 0, Y = 0 };
            NativeMethods.PointStruct destination = new() { X = Left, Y = Top };
            NativeMethods.BlendFunction blend = new()
            {
                BlendOp = NativeMethods.AC_SRC_OVER,
                BlendFlags = 0,
                SourceConstantAlpha = 255,
                AlphaFormat = NativeMethods.AC_SRC_ALPHA
            };

            NativeMethods.UpdateLayeredWindow(
                Handle,
                screenDc,
                ref destination,
                ref size,
                memoryDc,
                ref source,
                0,
                ref blend,
                NativeMethods.ULW_ALPHA);
        }
        finally
        {
            // The original bitmap is selected back before the badge bitmap is deleted, then both
            // DCs are freed.
            NativeMethods.SelectObject(memoryDc, oldBitmapHandle);
            NativeMethods.DeleteObject(bitmapHandle);
            NativeMethods.DeleteDC(memoryDc);
            NativeMethods.ReleaseDC(IntPtr.Zero, screenDc);
        }
    }

    private async void OnIconClick(object? sender, EventArgs e)
    {
        // Closes the badge before the awaited callback runs.
        HideCurrent();
        await translateAction(selectedText, anchor);
    }

    private static Point GetIconLocation(Point anchor)
    {
        var area = Screen.FromPoint(anchor).WorkingArea;
        var x = anchor.X + 10;
        var y = anchor.Y + 10;

        // Flips to the other side of the anchor when the badge would leave the working area, e.g.
        // anchor X 1900 with area right 1920 gives 1910+36=1946 > 1920, so x becomes
        // 1900-36-10=1854.
        if (x + SizePx > area.Right)
        {
            x = anchor.X - SizePx - 10;
        }

        if (y + SizePx > area.Bottom)
        {
            y = anchor.Y - SizePx - 10;
        }

        // Clamps to 4 px inside the left and top edges after any flip.
        return new Point(
            Math.Max(area.Left + 4, x),
            Math.Max(area.Top + 4, y));
    }
}
