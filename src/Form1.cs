namespace SideTranslate;

/// <summary>
/// The program's main form. It never shows, but stays open for the whole run as
/// Application.OpenForms[0]: popups, the badge and Program's signal marshal onto its thread and
/// popups take it as owner. It holds the tray icon and the selection watcher.
/// </summary>
internal sealed class Form1 : Form
{
    private readonly NotifyIcon trayIcon;
    private readonly ToolStripMenuItem settingsItem = new();
    private readonly ToolStripMenuItem restartItem = new();
    private readonly ToolStripMenuItem exitItem = new();
    private readonly SelectionWatcher watcher;

    public Form1()
    {
        ShowInTaskbar = false;
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.Manual;
        Location = new Point(-32000, -32000);
        Size = new Size(1, 1);

        settingsItem.Click += (_, _) => SettingsForm.ShowSettings();
        restartItem.Click += (_, _) => RestartWithOtherRights();
        exitItem.Click += (_, _) => Application.Exit();
        var menu = new ContextMenuStrip();
        menu.Items.AddRange(new ToolStripItem[] { settingsItem, restartItem, new ToolStripSeparator(), exitItem });
        // Labels are set each time the menu opens, so a UI language saved meanwhile shows at once.
        menu.Opening += (_, _) => LabelMenu();
        LabelMenu();

        using var art = IconRenderer.CreateBadgeBitmap(32, focused: false);
        trayIcon = new NotifyIcon
        {
            Icon = Icon.FromHandle(art.GetHicon()),
            Text = "Side Translate",
            ContextMenuStrip = menu,
            Visible = true
        };
        trayIcon.DoubleClick += (_, _) => SettingsForm.ShowSettings();
        watcher = new SelectionWatcher(this);
        // Mono ends Application.Run without closing a hidden form, so the clean-up hangs on the
        // application's exit rather than on FormClosed.
        Application.ApplicationExit += (_, _) =>
        {
            watcher.Stop();
            trayIcon.Dispose();
        };
    }

    protected override void SetVisibleCore(bool value)
    {
        // Application.Run shows the form once, off-screen, and it hides again at once. Showing is
        // what puts it in Application.OpenForms under Mono; Windows does that when the handle is made.
        var first = !IsHandleCreated;
        base.SetVisibleCore(value && first);
        base.SetVisibleCore(false);
        if (first)
        {
            watcher.Start();
            BeginInvoke(new Action(OnStarted));
        }
    }

    private void OnStarted()
    {
        if (AppSettings.Current.AlwaysRunAsAdmin && !ElevationHelper.IsElevated)
        {
            Program.RestartAsAdminRequested = true;
            Application.Exit();
            return;
        }

        if (!Program.SilentStart)
        {
            SettingsForm.ShowSettings();
        }
    }

    private void LabelMenu()
    {
        settingsItem.Text = Localization.Get("TrayMenu.Settings");
        restartItem.Text = ElevationHelper.IsElevated
            ? Localization.Get("TrayMenu.RestartAsStandard")
            : Localization.Get("Settings.RestartAsAdmin");
        exitItem.Text = Localization.Get("TrayMenu.Exit");
    }

    private static void RestartWithOtherRights()
    {
        // Program.Main starts the new process once this one has left Application.Run.
        if (ElevationHelper.IsElevated)
        {
            Program.RestartAsStandardRequested = true;
        }
        else
        {
            Program.RestartAsAdminRequested = true;
        }

        Application.Exit();
    }
}
