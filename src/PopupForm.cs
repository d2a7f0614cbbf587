/*
 * Shows a borderless, non-activating, always-on-top popup near a screen point with translated
 * text, optional dictionary lines, a language-pair header and icons for copy, vocabulary star,
 * close and speech. The static ShowMessage and ShowResult calls run on the first open form's
 * thread, close every existing popup, then build and place a new one. A static OpenPopups list
 * tracks live popups and is read by the hit-test helpers and by the global mouse hook.
 * ComputeLayout turns fonts, settings and content into cached rectangles and scroll metrics that
 * OnPaint and the mouse handlers read, so it must run before painting or hit testing and again
 * after each resize. A low-level mouse hook installed on show closes all popups on a press outside
 * every one of them and forwards wheel scrolling, because the popup never takes focus.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace SideTranslate;

internal sealed class PopupForm : Form
{
    /// <summary>
    /// Lowest popup width, used both as the MinimumSize width and as the starting floor for
    /// widthFloor in ComputeLayout.
    /// </summary>
    private const int MinPopupWidth = 320;
    private const int PaddingPx = 18;
    private const int MinHeight = 170;
    /// <summary>
    /// Together with a line height of mainFont.Height + 6, this bounds the auto-fitted content band
    /// when no saved height exists; e.g. a font height of 20 gives 26 * 8 = 208 px.
    /// </summary>
    private const int MaxContentLines = 8;
    private const int ScrollbarWidth = 5;
    private const int ResizeGripSize = 16;
    /// <summary>
    /// Shared by every instance: ShowOne adds to it, each popup's FormClosed handler removes
    /// itself, and CloseAllNow clears it.
    /// </summary>
    private static readonly List<PopupForm> OpenPopups = new();

    private readonly Font mainFont;
    private readonly Font headerFont;
    private readonly Font detailFont;
    // Header icons are sized relative to the popup's text font height so they scale
    // proportionally with the user's "popup text size" setting.
    private readonly int iconSize;
    /// <summary>
    /// Main body text; it is also what the copy icon puts on the clipboard and what the target
    /// speaker reads aloud.
    /// </summary>
    private readonly string message;
    private readonly IReadOnlyList<DictionaryEntry>? dictionary;
    /// <summary>
    /// Null for plain messages; when null or whitespace the speaker group and the star are not laid
    /// out.
    /// </summary>
    private readonly string? sourceText;
    private readonly string? sourceLang;
    private readonly string? targetLang;
    /// <summary>
    /// Which speaker icon is highlighted; ToggleSpeaker sets it and OnPlaybackEnded resets it to
    /// None.
    /// </summary>
    private SpeakerState playing = SpeakerState.None;
    private enum SpeakerState { None, Source, Target }

    /// <summary>
    /// Hit and paint rectangles in client coordinates, rebuilt by ComputeLayout; Rectangle.Empty
    /// marks a hidden item, and both painting and the mouse handlers check IsEmpty before using
    /// one.
    /// </summary>
    private Rectangle copyRect;
    private Rectangle starRect;
    private Rectangle closeRect;
    private Rectangle langRect;
    private Rectangle speakerSrcRect;
    private Rectangle speakerArrowRect;
    private Rectangle speakerTgtRect;
    /// <summary>
    /// Holds unscrolled content coordinates; OnPaint subtracts scrollOffset when drawing.
    /// </summary>
    private Rectangle mainRect;

    /// <summary>
    /// Kept in a field so the delegate given to SetWindowsHookEx stays referenced for the form's
    /// lifetime instead of being reachable only from native code.
    /// </summary>
    private readonly NativeMethods.LowLevelMouseProc mouseProc;
    /// <summary>
    /// IntPtr.Zero means no hook is installed; StartOutsideClickWatch and OnFormClosed both rely on
    /// that marker.
    /// </summary>
    private IntPtr mouseHookHandle;
    /// <summary>
    /// True during the 1200 ms after a successful copy, which paints the copy icon in the success
    /// color.
    /// </summary>
    private bool justCopied;
    private System.Windows.Forms.Timer? copyTimer;
    /// <summary>
    /// Looked up in the constructor only when saving is enabled; it decides whether the star is
    /// drawn filled.
    /// </summary>
    private bool isInVocabulary;

    /// <summary>
    /// Set only when a left press lands outside every icon and the grip; OnMouseMove drags the
    /// window only while it is set.
    /// </summary>
    private bool mouseDownInBody;
    private bool isDragging;
    /// <summary>
    /// Screen coordinates captured at the press; each move positions the window from these start
    /// values rather than adding small steps.
    /// </summary>
    private Point dragStartCursor;
    private Point dragStartLocation;

    // Scrolled-content state.
    private int scrollOffset;
    // Content area (below the header) is [contentTopY, contentTopY + visibleContentHeight);
    // full content is totalContentHeight tall.
    private int contentTopY;
    private int totalContentHeight;
    private int visibleContentHeight;
    /// <summary>
    /// True when the content is taller than the visible band; it gates both the scrollbar drawing
    /// and wheel handling.
    /// </summary>
    private bool isScrollable;

    // Popup size; both dimensions are user-resizable via the grip.
    private int currentPopupWidth;
    /// <summary>
    /// A value of zero or less means no saved height, which lets ComputeLayout choose a height from
    /// the content.
    /// </summary>
    private int currentPopupHeight;
    /// <summary>
    /// A 16 px square inset 4 px from the bottom-right corner; pressing inside it starts an
    /// OS-driven resize.
    /// </summary>
    private Rectangle resizeGripRect;
    /// <summary>
    /// Reentrancy guard: OnResize sets it around its ComputeLayout call so size changes made during
    /// layout are ignored.
    /// </summary>
    private bool inComputeLayout;
    /// <summary>
    /// One measured line per dictionary entry in unscrolled coordinates, cleared and refilled on
    /// each ComputeLayout.
    /// </summary>
    private readonly List<(string Text, Rectangle Rect)> dictLines = new();

    /// <summary>
    /// Fonts and iconSize must be set before ComputeLayout, which measures with them, and the
    /// layout must run before ClientSize so the window starts at its fitted size. The ClientSize
    /// assignment reaches OnResize before a handle exists and is skipped there.
    /// </summary>
    private PopupForm(
        string message,
        IReadOnlyList<DictionaryEntry>? dictionary,
        string? sourceText,
        string? sourceLang,
        string? targetLang)
    {
        this.message = message;
        this.dictionary = dictionary;
        this.sourceText = sourceText;
        this.sourceLang = sourceLang;
        this.targetLang = targetLang;
        // With saving turned off the star is never laid out and isInVocabulary stays false.
        if (AppSettings.Current.SaveTranslations)
        {
            this.isInVocabulary = VocabularyStore.IsSaved(
                this.sourceText, this.sourceLang, this.targetLang);
        }

        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.Manual;
        ShowInTaskbar = false;
        TopMost = true;
        BackColor = Theme.PopupBackground;
        DoubleBuffered = true;
        // All sizes here are raw pixels computed by hand, so automatic scaling is turned off to
        // keep them from being rescaled.
        this.AutoScaleMode = AutoScaleMode.None;

        // Clamps the setting to 8..48 pt; e.g. a setting of 60 gives 48, so the header font is
        // 31.2 pt and the detail font 29.76 pt.
        var textSize = Math.Max(8, Math.Min(48, AppSettings.Current.PopupTextSize));
        this.mainFont = new Font("Segoe UI", textSize);
        // The header and detail fonts follow the main size but never drop below 9 pt; e.g. main 12
        // gives 7.8 and 7.44, and both become 9.
        this.headerFont = new Font("Segoe UI", Math.Max(9f, textSize * 0.65f));
        this.detailFont = new Font("Segoe UI", Math.Max(9f, textSize * 0.62f));
        // Icons scale with the popup text so they read as a header for the larger
        // text body. ~95% of the main font's line height, with a hard floor.
        this.iconSize = Math.Max(16, (int)(mainFont.Height * 0.95));

        // Width comes from user settings; content first-fits within it. Height is always
        // reset to a content-driven value before each Show, then resizable via the grip.
        this.currentPopupWidth = Math.Max(MinPopupWidth, AppSettings.Current.PopupWidth);
        // The fit pass in ComputeLayout always replaces this; the saved height still caps the
        // fitted height there when it is positive.
        this.currentPopupHeight = AppSettings.Current.PopupHeight;
        // A starting minimum only; ComputeLayout raises it to the real header and content floors.
        this.MinimumSize = new Size(MinPopupWidth, MinHeight);

        ComputeLayout(fitToContent: true);
        ClientSize = new Size(currentPopupWidth, currentPopupHeight);

        // The hook itself is installed only once the popup has been shown.
        mouseProc = GlobalMouseCallback;
    }

    /// <summary>
    /// Showing the popup leaves keyboard focus in whatever window the user was working in.
    /// </summary>
    protected override bool ShowWithoutActivation => true;

    /// <summary>
    /// The thick-frame style gives OS resizing while WndProc suppresses the visible frame, so the
    /// window looks borderless but can still be resized.
    /// </summary>
    protected override CreateParams CreateParams
    {
        get
        {
            var cp = base.CreateParams;
            cp.Style |= 0x40000; // WS_THICKFRAME — lets the OS drive our resize drags
            cp.ExStyle |= 0x08000000; // WS_EX_NOACTIVATE
            cp.ExStyle |= 0x00000080; // WS_EX_TOOLWINDOW
            return cp;
        }
    }

    /// <summary>
    /// Intercepts the non-client messages that the thick frame would otherwise use to draw a border
    /// and title area.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case 0x0083: // WM_NCCALCSIZE — client area covers the whole window
                // When WParam is nonzero, returning without the default handler leaves the
                // proposed rectangle unchanged, so the client area fills the whole window.
                if (m.WParam != IntPtr.Zero)
                {
                    return;
                }
                break;
            case 0x0085: // WM_NCPAINT — no frame to paint
                // Mono counts a frame paint as done only in its default handler, and until then
                // never repaints the client area; there the default handler has no frame to draw either.
                if (Type.GetType("Mono.Runtime") is null)
                {
                    return;
                }

                break;
            case 0x0086: // WM_NCACTIVATE — accept without drawing an active frame
                // A result of 1 lets the activation change go ahead without the default frame
                // repaint.
                m.Result = (IntPtr)1;
                return;
        }

        base.WndProc(ref m);
    }

    /// <summary>
    /// A message popup has no source text or languages, so its header reads "? → ?" and it shows no
    /// speakers or star.
    /// </summary>
    public static void ShowMessage(string message, Point anchor)
    {
        // Close any existing popup first so repeated requests never stack popups
        // on top of each other. Force a fresh start every time.
        Run(() =>
        {
            // Old popups must be closed before ShowOne adds the new one, otherwise CloseAllNow
            // would close the new popup as well.
            CloseAllNow();
            ShowOne(new PopupForm(message, null, null, null, null), anchor);
        });
    }

    /// <summary>
    /// Exact-bounds test in screen coordinates that skips disposed and hidden popups.
    /// </summary>
    public static bool IsPointInsideAnyOpen(Point screenPoint)
    {
        foreach (var popup in OpenPopups)
        {
            if (!popup.IsDisposed && popup.Visible && popup.Bounds.Contains(screenPoint))
            {
                return true;
            }
        }

        return false;
    }

    // Hit test slightly larger than the popup's drawn bounds.
    public static bool IsPointNearAnyOpen(Point screenPoint, int buffer = 64)
    {
        foreach (var popup in OpenPopups)
        {
            if (popup.IsDisposed || !popup.Visible)
            {
                continue;
            }

            var bounds = popup.Bounds;
            bounds.Inflate(buffer, buffer);
            if (bounds.Contains(screenPoint))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The detected source language becomes sourceLang, which feeds the header label, the source
    /// speaker and the vocabulary key.
    /// </summary>
    public static void ShowResult(TranslationResult result, Point anchor)
    {
        // See ShowMessage: close any stale popup so the user can't accumulate a
        // stack of popups.
        Run(() =>
        {
            CloseAllNow();
            ShowOne(
                new PopupForm(
                    result.Text,
                    result.Dictionary,
                    result.SourceText,
                    result.DetectedSource,
                    result.TargetLanguage),
                anchor);
        });
    }

    /// <summary>
    /// Uses the size the constructor already fitted to choose a spot, registers the popup before it
    /// is shown, and shows it as an owned window of the first open form.
    /// </summary>
    private static void ShowOne(PopupForm popup, Point anchor)
    {
        var screen = Screen.FromPoint(anchor).WorkingArea;
        popup.Location = Anchored(anchor, popup.Size, screen);
        OpenPopups.Add(popup);
        // Keeps the list in sync when a popup closes itself, for example through its close icon.
        popup.FormClosed += (_, _) => OpenPopups.Remove(popup);
        popup.Show(Application.OpenForms[0]!);
    }

    /// <summary>
    /// Does nothing when no form is open. Off the UI thread the action is queued with BeginInvoke,
    /// so the caller returns before the popup exists.
    /// </summary>
    private static void Run(Action action)
    {
        if (Application.OpenForms.Count == 0 || Application.OpenForms[0] is null)
        {
            return;
        }

        var form = Application.OpenForms[0]!;
        if (form.InvokeRequired)
        {
            form.BeginInvoke(action);
        }
        else
        {
            action();
        }
    }

    // Synchronous variant of "close every popup now" — used when the caller is about
    // to construct a new popup and needs the old ones out of the way immediately,
    // not on the next message-loop tick.
    private static void CloseAllNow()
    {
        // Any speech still playing is stopped, because the popup that started it is going away.
        GoogleTtsService.Stop();
        // Iterates over a snapshot because each Close raises FormClosed, which removes that popup
        // from OpenPopups during the loop.
        foreach (var popup in OpenPopups.ToArray())
        {
            popup.Close();
        }

        // Leaves the list empty no matter what the individual close handlers did.
        OpenPopups.Clear();
    }

    /// <summary>
    /// Places the popup 16 px right of and 18 px below the anchor. If it would cross the right edge
    /// it is pulled back to 8 px inside, and if it would cross the bottom it flips above the
    /// anchor. Example: anchor (1800, 500), size 400x200, right edge 1920 gives x = 1816, which
    /// overflows, so x = 1512. The result is then clamped to at least 8 px from the left and top
    /// edges.
    /// </summary>
    private static Point Anchored(Point anchor, Size size, Rectangle screen)
    {
        var x = anchor.X + 16;
        var y = anchor.Y + 18;
        if (x + size.Width > screen.Right)
        {
            x = screen.Right - size.Width - 8;
        }

        if (y + size.Height > screen.Bottom)
        {
            y = anchor.Y - size.Height - 18;
        }

        return new Point(Math.Max(screen.Left + 8, x), Math.Max(screen.Top + 8, y));
    }

    /// <summary>
    /// With fitToContent set (constructor only), width and height follow the content within
    /// settings caps. Without it (resize path) the current size is kept, apart from being raised to
    /// the width and height floors.
    /// </summary>
    private void ComputeLayout(bool fitToContent = false)
    {
        dictLines.Clear();
        var langPair = FormatLangPair();
        var langSize = TextRenderer.MeasureText(langPair, headerFont);

        // The arrow cell is half an icon wide but never narrower than 18 px.
        var arrowWidth = Math.Max(18, iconSize / 2);
        var speakersWidth = string.IsNullOrWhiteSpace(sourceText)
            ? 0
            : iconSize + 4 + arrowWidth + 4 + iconSize;
        // Example: iconSize 24, a label 80 px wide and source text present give speakers
        // 24+4+18+4+24 = 74 and a needed width of 18+80+4+16+74+18 = 210, so the floor stays 320.
        var headerNeededWidth = PaddingPx + langSize.Width + 4
                                + (string.IsNullOrWhiteSpace(sourceText) ? 0 : 16 + speakersWidth)
                                + PaddingPx;
        var widthFloor = Math.Max(MinPopupWidth, headerNeededWidth);

        if (fitToContent)
        {
            // Example: a longest line of 500 px gives a fitted width of 536; a settings width of
            // 420 caps the result at 420, and the text then wraps.
            var naturalContent = MeasureNaturalContentWidth();
            // Padding on both sides so the longest line doesn't bump into the right edge.
            var fittedWidth = Math.Max(widthFloor, naturalContent + PaddingPx * 2);
            // Cap by the popup settings width so very long content still wraps instead of
            // forcing the window off the work area.
            var settingsCap = Math.Max(widthFloor, AppSettings.Current.PopupWidth);
            currentPopupWidth = Math.Min(fittedWidth, settingsCap);
        }

        // Enforces the floor even on a width the user dragged, so header items never overlap.
        var popupWidth = Math.Max(widthFloor, currentPopupWidth);
        if (popupWidth != currentPopupWidth)
        {
            currentPopupWidth = popupWidth;
        }

        // Reserve enough header height for the icons (which scale with the popup text).
        var headerTextHeight = Math.Max(60, mainFont.Height + 20);
        // Example: iconSize 24 and a main font height of 21 give a text band of max(60, 41) = 60
        // and a total of 10+24+4+24+12+60+18 = 152, so the minimum height stays at 170.
        var computedHeaderHeight = 10 + iconSize + 4 + iconSize + 12 + headerTextHeight + PaddingPx;
        var computedMinHeight = Math.Max(MinHeight, computedHeaderHeight);
        var minSize = new Size(widthFloor, computedMinHeight);
        // Assigning only on change avoids needless work; a larger minimum can grow the window, and
        // the OnResize that follows is ignored while inComputeLayout is set.
        if (MinimumSize != minSize)
        {
            MinimumSize = minSize;
        }

        // Positive heights below the floor are raised; zero is left for the fit and fallback
        // branches below.
        if (currentPopupHeight > 0 && currentPopupHeight < computedMinHeight)
        {
            currentPopupHeight = computedMinHeight;
        }

        var contentWidth = popupWidth - (PaddingPx * 2);
        // First header row: copy icon at the left, close icon at the right, both 10 px from the
        // top.
        copyRect = new Rectangle(PaddingPx, 10, iconSize, iconSize);
        // Star (vocabulary) sits to the right of the copy icon, but only when saving
        // is enabled and there is source text to save.
        starRect = AppSettings.Current.SaveTranslations && !string.IsNullOrWhiteSpace(sourceText)
            ? new Rectangle(copyRect.Right + 8, 10, iconSize, iconSize)
            : Rectangle.Empty;
        closeRect = new Rectangle(popupWidth - PaddingPx - iconSize, 10, iconSize, iconSize);

        // Second header row: the language label at the left and the speaker group at the right, on
        // the same icon-height line.
        var speakersTop = 10 + iconSize + 4;
        // Centers the label vertically against the icons; e.g. iconSize 24 and a label 15 px tall
        // give an offset of 4.
        var langTextTop = speakersTop + ((iconSize - langSize.Height) / 2);
        langRect = new Rectangle(PaddingPx, langTextTop, langSize.Width + 4, langSize.Height);
        // The speaker group is laid out right to left from the right padding: target, a 4 px gap,
        // arrow, a 4 px gap, source.
        if (!string.IsNullOrWhiteSpace(sourceText))
        {
            var rightBase = popupWidth - PaddingPx;
            // target (right-most)
            speakerTgtRect = new Rectangle(rightBase - iconSize, speakersTop, iconSize, iconSize);
            // arrow goes between source and target.
            speakerArrowRect = new Rectangle(
                speakerTgtRect.Left - arrowWidth - 4,
                speakersTop,
                arrowWidth,
                iconSize);
            // source (left-most of the speaker group)
            speakerSrcRect = new Rectangle(
                speakerArrowRect.Left - 4 - iconSize,
                speakersTop,
                iconSize,
                iconSize);
        }
        else
        {
            speakerSrcRect = speakerArrowRect = speakerTgtRect = Rectangle.Empty;
        }

        // Content starts 12 px below the second header row; everything from here down scrolls.
        contentTopY = speakersTop + iconSize + 12;
        var y = contentTopY;
        mainRect = new Rectangle(
            PaddingPx,
            y,
            contentWidth,
            MeasureHeight(message, mainFont, contentWidth));
        // A 10 px gap follows the main text; each dictionary line is followed by 5 px.
        y += mainRect.Height + 10;
        if (dictionary is { Count: > 0 })
        {
            foreach (var entry in dictionary)
            {
                // Built the same way as in MeasureNaturalContentWidth, so the width measured there
                // matches what is drawn.
                var text = $"{entry.PartOfSpeech}: {string.Join("、", entry.Terms)}";
                var rect = new Rectangle(
                    PaddingPx,
                    y,
                    contentWidth,
                    MeasureHeight(text, detailFont, contentWidth));
                dictLines.Add((text, rect));
                y += rect.Height + 5;
            }
        }

        // Includes the trailing gaps; e.g. main text 40 px tall plus two 20 px dictionary lines
        // give 40+10+20+5+20+5 = 100.
        totalContentHeight = Math.Max(0, y - contentTopY);

        // Example: contentTopY 70 and total 100 give a fitted height of 188. With no saved height
        // and a font height of 20 the cap is 70+208+18 = 296, so 188 is kept because it is above
        // the 170 floor.
        if (fitToContent)
        {
            var contentMaxVisible = (mainFont.Height + 6) * MaxContentLines;
            var settingsHeight = AppSettings.Current.PopupHeight;
            var maxAllowedHeight = settingsHeight > 0
                ? settingsHeight
                : contentTopY + contentMaxVisible + PaddingPx;
            var fitted = contentTopY + totalContentHeight + PaddingPx;
            currentPopupHeight = Math.Max(computedMinHeight, Math.Min(fitted, maxAllowedHeight));
        }
        else if (currentPopupHeight <= 0)
        {
            var contentMaxVisible = (mainFont.Height + 6) * MaxContentLines;
            visibleContentHeight = Math.Min(totalContentHeight, contentMaxVisible);
            currentPopupHeight = Math.Max(MinHeight, contentTopY + visibleContentHeight + PaddingPx);
        }

        // The visible band is whatever remains of the final height after the header and the bottom
        // padding.
        visibleContentHeight = Math.Max(0, currentPopupHeight - contentTopY - PaddingPx);
        isScrollable = totalContentHeight > visibleContentHeight;
        // Clamps the offset into [0, total - visible]; when the content fits, that upper bound is
        // negative and the result is 0.
        scrollOffset = Math.Max(0, Math.Min(scrollOffset, totalContentHeight - visibleContentHeight));

        resizeGripRect = new Rectangle(
            popupWidth - ResizeGripSize - 4,
            currentPopupHeight - ResizeGripSize - 4,
            ResizeGripSize,
            ResizeGripSize);
    }

    /// <summary>
    /// Picks up the size the OS applies during a grip drag and rebuilds the layout to match it.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        // Skip during initial construction (before HandleCreated) and while a layout
        // pass is already running (which would otherwise recurse).
        if (inComputeLayout || !IsHandleCreated || ClientSize.Width <= 0 || ClientSize.Height <= 0)
        {
            return;
        }

        // No layout is needed when the size already matches what ComputeLayout produced, as with
        // the constructor's own ClientSize assignment.
        if (ClientSize.Width == currentPopupWidth && ClientSize.Height == currentPopupHeight)
        {
            return;
        }

        inComputeLayout = true;
        try
        {
            currentPopupWidth = ClientSize.Width;
            currentPopupHeight = ClientSize.Height;
            ComputeLayout();
            Invalidate();
        }
        finally
        {
            inComputeLayout = false;
        }
    }

    /// <summary>
    /// Saves the final width and height once the OS resize finishes, so the next popup starts from
    /// them.
    /// </summary>
    protected override void OnResizeEnd(EventArgs e)
    {
        base.OnResizeEnd(e);
        AppSettings.Current.PopupWidth = currentPopupWidth;
        AppSettings.Current.PopupHeight = currentPopupHeight;
        AppSettings.Current.Save();
    }

    /// <summary>
    /// Example: a source of "en" and a null target give "EN → ?".
    /// </summary>
    private string FormatLangPair()
    {
        return $"{LangCode(sourceLang)} → {LangCode(targetLang)}";
    }

    internal static string LangCode(string? code) =>
        string.IsNullOrEmpty(code) ? "?" : code.ToUpperInvariant();

    // Width the popup would naturally need if no text wrapped: pick the longest single line
    // (structured dictionary lines count as their own lines).
    private int MeasureNaturalContentWidth()
    {
        var width = MeasureLongestLine(message, mainFont);
        if (dictionary is { Count: > 0 })
        {
            foreach (var entry in dictionary)
            {
                var text = $"{entry.PartOfSpeech}: {string.Join("、", entry.Terms)}";
                var w = TextRenderer.MeasureText(text, detailFont).Width;
                if (w > width)
                {
                    width = w;
                }
            }
        }

        return width;
    }

    /// <summary>
    /// CRLF is normalized first so a carriage return never stays inside a measured line; empty text
    /// measures as 0.
    /// </summary>
    private static int MeasureLongestLine(string text, Font font)
    {
        if (string.IsNullOrEmpty(text))
        {
            return 0;
        }

        var lines = text.Replace("\r\n", "\n").Split('\n');
        var max = 0;
        foreach (var line in lines)
        {
            var w = TextRenderer.MeasureText(line, font).Width;
            if (w > max)
            {
                max = w;
            }
        }

        return max;
    }

    /// <summary>
    /// Wrapped height at the given width, with a 4 px margin and a floor of one line plus 6; e.g. a
    /// font height of 21 and a one-line measure of 21 give max(27, 25) = 27.
    /// </summary>
    private static int MeasureHeight(string text, Font font, int width)
    {
        var size = TextRenderer.MeasureText(
            text,
            font,
            new Size(width, int.MaxValue),
            TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
        return Math.Max(font.Height + 6, size.Height + 4);
    }

    /// <summary>
    /// Order matters: scrolled content is drawn first under a clip, then the header is masked over
    /// it, then icons, scrollbar, grip and border are drawn on top.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        var g = e.Graphics;
        g.Clear(Theme.PopupBackground);
        g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        var iconColor = Theme.PopupTextSubtle;
        var accent = Theme.PopupAccent;
        var successColor = Theme.PopupSuccess;

        // Clipping to the visible band keeps scrolled text from spilling into the bottom padding.
        var contentRect = new Rectangle(0, contentTopY, ClientSize.Width, visibleContentHeight);
        var prevClip = g.Clip;
        g.SetClip(contentRect);

        // Shifts the content up by scrollOffset; the clip hides whatever lands outside the band.
        var mainPaintRect = new Rectangle(mainRect.X, mainRect.Y - scrollOffset, mainRect.Width, mainRect.Height);
        TextRenderer.DrawText(
            g,
            message,
            mainFont,
            mainPaintRect,
            Theme.PopupText,
            TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
        foreach (var line in dictLines)
        {
            var paintRect = new Rectangle(line.Rect.X, line.Rect.Y - scrollOffset, line.Rect.Width, line.Rect.Height);
            TextRenderer.DrawText(
                g,
                line.Text,
                detailFont,
                paintRect,
                Theme.PopupTextSubtle,
                TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
        }

        g.Clip = prevClip;

        // Mask out any scrolled-content bleed-through above contentTopY so the header looks like a sticky bar.
        using (var headerMask = new SolidBrush(Theme.PopupBackground))
        {
            g.FillRectangle(headerMask, 0, 0, ClientSize.Width, contentTopY);
        }

        var copyColor = justCopied ? successColor : iconColor;
        DrawCopyIcon(g, copyRect, copyColor);

        // Star — filled when the current (text, srclang, tgtlang) is already saved.
        if (!starRect.IsEmpty)
        {
            var starColor = isInVocabulary ? Theme.PopupStar : iconColor;
            DrawStarIcon(g, starRect, starColor, isInVocabulary);
        }

        DrawCloseIcon(g, closeRect, iconColor);
        TextRenderer.DrawText(
            g,
            FormatLangPair(),
            headerFont,
            langRect,
            iconColor,
            TextFormatFlags.VerticalCenter);

        if (!speakerSrcRect.IsEmpty)
        {
            // Color used for a speaker that cannot play, chosen to suit the dark or light theme.
            var disabledColor = Theme.IsDark
                ? Color.FromArgb(80, 80, 80)
                : Color.FromArgb(195, 195, 195);
            // The source side needs both a language and text; the target side only needs a
            // language because it reads message.
            var canPlaySource = !string.IsNullOrEmpty(sourceLang) && !string.IsNullOrWhiteSpace(sourceText);
            var canPlayTarget = !string.IsNullOrEmpty(targetLang);

            var srcColor = !canPlaySource ? disabledColor
                : playing == SpeakerState.Source ? accent
                : iconColor;
            var tgtColor = !canPlayTarget ? disabledColor
                : playing == SpeakerState.Target ? accent
                : iconColor;
            DrawSpeakerIcon(g, speakerSrcRect, srcColor, playing == SpeakerState.Source);
            TextRenderer.DrawText(
                g,
                "→",
                headerFont,
                speakerArrowRect,
                iconColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            DrawSpeakerIcon(g, speakerTgtRect, tgtColor, playing == SpeakerState.Target);
        }

        // Scrollbar sits inside the right padding, spanning only the visible content band.
        if (isScrollable)
        {
            // (18 + 5) / 2 is 11 in integer math, so on a 400 px wide popup the 5 px track runs
            // from x = 389 to 394, inside the right padding.
            var trackX = ClientSize.Width - (PaddingPx + ScrollbarWidth) / 2;
            var trackRect = new Rectangle(trackX, contentTopY + 4, ScrollbarWidth, visibleContentHeight - 8);
            using (var track = new SolidBrush(Theme.ScrollTrack))
            {
                g.FillRectangle(track, trackRect);
            }

            // Example: visible 200, total 400 and a 192 px track give a thumb of 96 px; maxOffset
            // is 200, so an offset of 100 places the thumb 48 px down.
            var visibleRatio = (float)visibleContentHeight / totalContentHeight;
            var thumbHeight = Math.Max(24, (int)(trackRect.Height * visibleRatio));
            var maxOffset = totalContentHeight - visibleContentHeight;
            var thumbY = maxOffset > 0
                ? trackRect.Y + (int)((float)scrollOffset / maxOffset * (trackRect.Height - thumbHeight))
                : trackRect.Y;
            var thumbRect = new Rectangle(trackX, thumbY, ScrollbarWidth, thumbHeight);
            using (var thumb = new SolidBrush(Theme.ScrollThumb))
            {
                g.FillRectangle(thumb, thumbRect);
            }
        }

        // Three small diagonal lines hinting at a drag-to-resize grip in the bottom-right corner.
        var prevSmooth = g.SmoothingMode;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using (var gripPen = new Pen(Theme.ResizeGrip, 1.4f) { StartCap = LineCap.Round, EndCap = LineCap.Round })
        {
            // Three strokes of length 11, 8 and 5 px, ending 2 px inside the grip's bottom-right
            // corner.
            var gx = resizeGripRect.Right - 2;
            var gy = resizeGripRect.Bottom - 2;
            g.DrawLine(gripPen, gx - 11, gy, gx, gy - 11);
            g.DrawLine(gripPen, gx - 8, gy, gx, gy - 8);
            g.DrawLine(gripPen, gx - 5, gy, gx, gy - 5);
        }

        g.SmoothingMode = prevSmooth;

        using var border = new Pen(Theme.PopupBorder);
        // Width and Height work here because WM_NCCALCSIZE makes the client area cover the whole
        // window.
        g.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
    }

    /// <summary>
    /// A press on the grip hands the resize to the OS. Presses on icons return early so their
    /// action runs on mouse-up without starting a drag. Any other left press arms a possible window
    /// drag.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button != MouseButtons.Left)
        {
            return;
        }

        if (resizeGripRect.Contains(e.Location))
        {
            // Hand the drag off to the OS as a bottom-right frame drag
            // (WM_NCLBUTTONDOWN, HTBOTTOMRIGHT); it drives the resize to mouse-up.
            NativeMethods.ReleaseCapture();
            NativeMethods.SendMessage(Handle, 0x00A1, 17, 0);
            return;
        }

        if (closeRect.Contains(e.Location) || copyRect.Contains(e.Location))
        {
            return;
        }

        if (!starRect.IsEmpty && starRect.Contains(e.Location))
        {
            return;
        }

        if (!speakerSrcRect.IsEmpty && speakerSrcRect.Contains(e.Location))
        {
            return;
        }

        if (!speakerTgtRect.IsEmpty && speakerTgtRect.Contains(e.Location))
        {
            return;
        }

        mouseDownInBody = true;
        dragStartCursor = Cursor.Position;
        dragStartLocation = Location;
        isDragging = false;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (mouseDownInBody && e.Button == MouseButtons.Left)
        {
            var current = Cursor.Position;
            var deltaX = current.X - dragStartCursor.X;
            var deltaY = current.Y - dragStartCursor.Y;
            // The 3 px threshold keeps small jitter during a click from moving the window; e.g. a
            // move of (2, 1) stays a click.
            if (!isDragging && (Math.Abs(deltaX) > 3 || Math.Abs(deltaY) > 3))
            {
                isDragging = true;
                Cursor = Cursors.SizeAll;
            }

            if (isDragging)
            {
                // Position is computed from the press origin, so the window follows the cursor
                // exactly.
                Location = new Point(dragStartLocation.X + deltaX, dragStartLocation.Y + deltaY);
            }

            return;
        }

        // Hover cursor feedback for grip and icons before any drag begins.
        var local = e.Location;
        if (resizeGripRect.Contains(local))
        {
            Cursor = Cursors.SizeNWSE;
        }
        else if (closeRect.Contains(local)
                 || copyRect.Contains(local)
                 || (!starRect.IsEmpty && starRect.Contains(local))
                 || (!speakerSrcRect.IsEmpty && speakerSrcRect.Contains(local))
                 || (!speakerTgtRect.IsEmpty && speakerTgtRect.Contains(local)))
        {
            Cursor = Cursors.Hand;
        }
        else
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Icon actions fire on release. If the press became a drag, the release only ends the drag and
    /// triggers nothing underneath.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        if (e.Button != MouseButtons.Left)
        {
            return;
        }

        if (mouseDownInBody)
        {
            mouseDownInBody = false;
            if (isDragging)
            {
                isDragging = false;
                Cursor = Cursors.Default;
                return;
            }
        }

        if (closeRect.Contains(e.Location))
        {
            Close();
            return;
        }

        if (copyRect.Contains(e.Location))
        {
            CopyToClipboard();
            return;
        }

        if (!starRect.IsEmpty && starRect.Contains(e.Location))
        {
            ToggleVocabulary();
            return;
        }

        if (!speakerSrcRect.IsEmpty && speakerSrcRect.Contains(e.Location))
        {
            ToggleSpeaker(SpeakerState.Source);
            return;
        }

        if (!speakerTgtRect.IsEmpty && speakerTgtRect.Contains(e.Location))
        {
            ToggleSpeaker(SpeakerState.Target);
        }
    }

    /// <summary>
    /// Clicking the speaker that is already playing only stops playback; playing itself stays set
    /// until OnPlaybackEnded clears it.
    /// </summary>
    private void ToggleSpeaker(SpeakerState which)
    {
        if (playing == which)
        {
            GoogleTtsService.Stop();
            return;
        }

        string text;
        string lang;
        if (which == SpeakerState.Source)
        {
            if (string.IsNullOrEmpty(sourceLang) || string.IsNullOrWhiteSpace(sourceText))
            {
                return;
            }

            text = sourceText;
            lang = sourceLang;
        }
        else
        {
            if (string.IsNullOrEmpty(targetLang))
            {
                return;
            }

            text = message;
            lang = targetLang;
        }

        // An empty mapped language means speech is not available, and nothing is played or
        // highlighted.
        lang = GoogleTtsService.ResolveTtsLang(lang);
        if (string.IsNullOrEmpty(lang))
        {
            return;
        }

        // The icon is highlighted before playback starts; the task is not awaited, and SpeakAsync
        // handles its own errors.
        playing = which;
        Invalidate();
        _ = SpeakAsync(text, lang);
    }

    /// <summary>
    /// On failure the highlight is cleared first, then a warning box shows the exception message.
    /// </summary>
    private async Task SpeakAsync(string text, string lang)
    {
        try
        {
            await GoogleTtsService.PlayAsync(text, lang, OnPlaybackEnded);
        }
        catch (Exception ex)
        {
            OnPlaybackEnded();
            MessageBox.Show("Google 語音失敗：" + ex.Message, "Side Translate", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// May be called off the UI thread, so it re-queues itself through BeginInvoke; the disposed
    /// check stops work on a closed popup.
    /// </summary>
    private void OnPlaybackEnded()
    {
        if (IsDisposed)
        {
            return;
        }

        if (InvokeRequired)
        {
            BeginInvoke(new Action(OnPlaybackEnded));
            return;
        }

        playing = SpeakerState.None;
        Invalidate();
    }

    private void CopyToClipboard()
    {
        try
        {
            // Copies message, the text shown as the main body.
            Clipboard.SetText(message);
        }
        catch
        {
            // Clipboard can be temporarily busy if another app is rendering formats. Nothing was
            // copied then, so no success flash.
            return;
        }

        justCopied = true;
        Invalidate();
        // The timer is created once and reused. Removing the Tick handler before adding it keeps
        // exactly one handler attached, and Stop then Start restarts the full 1200 ms on repeated
        // clicks.
        copyTimer ??= new System.Windows.Forms.Timer { Interval = 1200 };
        copyTimer.Stop();
        copyTimer.Tick -= OnCopyFlashEnded;
        copyTimer.Tick += OnCopyFlashEnded;
        copyTimer.Start();
    }

    /// <summary>
    /// Stops the timer so it fires once per copy, then clears the flash.
    /// </summary>
    private void OnCopyFlashEnded(object? sender, EventArgs e)
    {
        copyTimer?.Stop();
        justCopied = false;
        if (!IsDisposed)
        {
            Invalidate();
        }
    }

    /// <summary>
    /// The flag changes only after the store call succeeds, so on failure it still holds the
    /// earlier state and the message picks the remove-failed or save-failed text to match.
    /// </summary>
    private void ToggleVocabulary()
    {
        if (string.IsNullOrWhiteSpace(sourceText))
        {
            return;
        }

        try
        {
            if (isInVocabulary)
            {
                VocabularyStore.Remove(sourceText, sourceLang, targetLang);
                isInVocabulary = false;
            }
            else
            {
                VocabularyStore.Save(sourceText, message, sourceLang, targetLang, dictionary);
                isInVocabulary = true;
            }

            Invalidate();
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                this,
                (isInVocabulary ? "移除單字失敗：" : "儲存單字失敗：") + ex.Message,
                "Side Translate",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// The hook is installed only after the popup is visible, so clicks are not watched before it
    /// appears.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        StartOutsideClickWatch();
    }

    /// <summary>
    /// Releases everything the popup owns: it stops speech, removes the hook, disposes the copy
    /// timer and disposes the three fonts.
    /// </summary>
    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        GoogleTtsService.Stop();
        if (mouseHookHandle != IntPtr.Zero)
        {
            NativeMethods.UnhookWindowsHookEx(mouseHookHandle);
            mouseHookHandle = IntPtr.Zero;
        }

        if (copyTimer is not null)
        {
            copyTimer.Stop();
            copyTimer.Dispose();
            copyTimer = null;
        }

        mainFont?.Dispose();
        headerFont?.Dispose();
        detailFont?.Dispose();
        base.OnFormClosed(e);
    }

    /// <summary>
    /// Does nothing if a hook is already installed. A thread id of 0 makes this a global low-level
    /// mouse hook, so it sees presses in every application.
    /// </summary>
    private void StartOutsideClickWatch()
    {
        if (mouseHookHandle != IntPtr.Zero)
        {
            return;
        }

        mouseHookHandle = NativeMethods.SetWindowsHookEx(
            NativeMethods.WH_MOUSE_LL,
            mouseProc,
            NativeMethods.GetModuleHandle(null),
            0);
    }

    // Copy icon: back rectangle at the top-left, front rectangle offset down-right, its body
    // filled with background to mask the hidden part of the back sheet.
    private void DrawCopyIcon(Graphics g, Rectangle r, Color color)
    {
        var prevSmooth = g.SmoothingMode;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using var pen = new Pen(color, 2f);
        var scale = r.Width / 22f;
        float Sx(float v) => r.X + v * scale;
        float Sy(float v) => r.Y + v * scale;

        // Back sheet — drawn first so the front sheet's fill covers the parts that overlap.
        var backRect = new RectangleF(Sx(3), Sy(3), Sx(14) - Sx(3), Sy(14) - Sy(3));
        g.DrawRectangle(pen, backRect.X, backRect.Y, backRect.Width, backRect.Height);

        // Front sheet — fill with the popup background so the overlap is hidden.
        var frontRect = new RectangleF(Sx(7), Sy(7), Sx(19) - Sx(7), Sy(19) - Sy(7));
        using var fill = new SolidBrush(BackColor);
        g.FillRectangle(fill, frontRect);
        g.DrawRectangle(pen, frontRect.X, frontRect.Y, frontRect.Width, frontRect.Height);
        g.SmoothingMode = prevSmooth;
    }

    /// <summary>
    /// A horizontal shaft inset at both ends plus two short strokes meeting at its right end; sizes
    /// scale with r but keep small minimums.
    /// </summary>
    private static void DrawArrowIcon(Graphics g, Rectangle r, Color color)
    {
        var prevSmooth = g.SmoothingMode;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using var pen = new Pen(color, 1f) { StartCap = LineCap.Round, EndCap = LineCap.Round };
        var midY = r.Top + (r.Height / 2f);
        var endInset = Math.Max(1.5f, r.Width * 0.14f);
        var startX = r.Left + endInset;
        var endX = r.Right - endInset;
        var arrowSize = Math.Max(2.5f, r.Height * 0.20f);
        var arrowSpread = Math.Max(1.8f, r.Height * 0.14f);
        g.DrawLine(pen, startX, midY, endX, midY);
        g.DrawLine(pen, endX - arrowSize, midY - arrowSpread, endX, midY);
        g.DrawLine(pen, endX - arrowSize, midY + arrowSpread, endX, midY);
        g.SmoothingMode = prevSmooth;
    }

    // 5-pointed star — filled in the "saved" state, outlined when not yet saved.
    // The point sits centered in the cell; outputs scale with r.
    private static void DrawStarIcon(Graphics g, Rectangle r, Color color, bool filled)
    {
        var prevSmooth = g.SmoothingMode;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        var cx = r.X + (r.Width / 2f);
        var cy = r.Y + (r.Height / 2f);
        // Pull the whole star a touch up so the optical center matches the cell center.
        cy -= r.Height * 0.05f;
        var rOuter = (Math.Min(r.Width, r.Height) / 2f) * 0.95f;
        var rInner = rOuter * 0.42f;

        var points = new PointF[10];
        for (var i = 0; i < 10; i++)
        {
            var rr = i % 2 == 0 ? rOuter : rInner;
            var angle = -Math.PI / 2 + (i * Math.PI / 5);
            points[i] = new PointF(cx + (float)(rr * Math.Cos(angle)), cy + (float)(rr * Math.Sin(angle)));
        }

        if (filled)
        {
            using var brush = new SolidBrush(color);
            g.FillPolygon(brush, points);
        }
        else
        {
            using var pen = new Pen(color, 1.6f) { LineJoin = LineJoin.Round };
            g.DrawPolygon(pen, points);
        }

        g.SmoothingMode = prevSmooth;
    }

    /// <summary>
    /// Two diagonals inset by a quarter of the width; e.g. a 24 px icon is inset 6 px.
    /// </summary>
    private static void DrawCloseIcon(Graphics g, Rectangle r, Color color)
    {
        var prevSmooth = g.SmoothingMode;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using var pen = new Pen(color, 2f) { StartCap = LineCap.Round, EndCap = LineCap.Round };
        var inset = (int)Math.Round(r.Width * 0.25);
        g.DrawLine(pen, r.Left + inset, r.Top + inset, r.Right - inset, r.Bottom - inset);
        g.DrawLine(pen, r.Left + inset, r.Bottom - inset, r.Right - inset, r.Top + inset);
        g.SmoothingMode = prevSmooth;
    }

    // Standard "speaker, cone, audio waves" glyph scaled to fit r; 'active' adds the outer wave.
    private static void DrawSpeakerIcon(Graphics g, Rectangle r, Color color, bool active)
    {
        var prevSmooth = g.SmoothingMode;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        using var brush = new SolidBrush(color);
        using var pen = new Pen(color, 1.8f) { StartCap = LineCap.Round, EndCap = LineCap.Round };

        var scale = r.Width / 22f;
        float Sx(float v) => r.X + v * scale;
        float Sy(float v) => r.Y + v * scale;

        PointF[] body =
        {
            new PointF(Sx(3), Sy(9)),
            new PointF(Sx(7), Sy(9)),
            new PointF(Sx(12), Sy(4)),
            new PointF(Sx(12), Sy(18)),
            new PointF(Sx(7), Sy(13)),
            new PointF(Sx(3), Sy(13)),
        };
        g.FillPolygon(brush, body);

        var waveRect1 = new RectangleF(Sx(10), Sy(7), Sx(16) - Sx(10), Sy(15) - Sy(7));
        g.DrawArc(pen, waveRect1, -45, 90);
        if (active)
        {
            var waveRect2 = new RectangleF(Sx(10), Sy(4), Sx(19) - Sx(10), Sy(18) - Sy(4));
            g.DrawArc(pen, waveRect2, -45, 90);
        }

        g.SmoothingMode = prevSmooth;
    }

    /// <summary>
    /// Receives every mouse event system-wide, and each path ends by passing the event on through
    /// CallNextHookEx so other hooks and applications still get it.
    /// </summary>
    private IntPtr GlobalMouseCallback(int nCode, IntPtr wParam, IntPtr lParam)
    {
        if (nCode >= 0)
        {
            var message = wParam.ToInt32();
            // Only button presses dismiss the popup.
            var isButtonDown = message == 0x0201 // WM_LBUTTONDOWN
                               || message == 0x0204 // WM_RBUTTONDOWN
                               || message == 0x0207; // WM_MBUTTONDOWN

            if (isButtonDown)
            {
                var info = Marshal.PtrToStructure<NativeMethods.MouseHookStruct>(lParam);
                var point = new Point(info.Point.X, info.Point.Y);
                // Only close when the click is OUTSIDE every open popup.
                if (OpenPopups.All(p => !p.Bounds.Contains(point)))
                {
                    BeginInvoke(new Action(CloseAllNow));
                }
            }
            else if (message == 0x020A && isScrollable) // WM_MOUSEWHEEL
            {
                var info = Marshal.PtrToStructure<NativeMethods.MouseHookStruct>(lParam);
                var point = new Point(info.Point.X, info.Point.Y);
                if (Bounds.Contains(point))
                {
                    // The high word of MouseData is the signed wheel delta, 120 per notch on a
                    // standard wheel.
                    var delta = (short)((info.MouseData >> 16) & 0xFFFF);
                    // The popup never takes focus, so wheel messages go to the focused window;
                    // the hook is where they are caught.
                    BeginInvoke(new Action(() => ApplyScroll(delta)));
                }
            }
        }

        return NativeMethods.CallNextHookEx(mouseHookHandle, nCode, wParam, lParam);
    }

    /// <summary>
    /// A positive delta (wheel away from the user) moves the content back toward the top, one third
    /// of the delta in pixels. Example: a delta of 120 from an offset of 30 gives max(0, -10) = 0.
    /// </summary>
    private void ApplyScroll(int wheelDelta)
    {
        if (!isScrollable || IsDisposed)
        {
            return;
        }

        var maxOffset = totalContentHeight - visibleContentHeight;
        if (maxOffset <= 0)
        {
            return;
        }

        scrollOffset = Math.Max(0, Math.Min(maxOffset, scrollOffset - (wheelDelta / 3)));
        Invalidate();
    }
}
