using System.Diagnostics;

namespace SideTranslate;

internal static class Program
{
    private const string SingleInstanceMutexName = "Local\\SideTranslate.SingleInstance";
    private const string ShowSettingsEventName = "Local\\SideTranslate.ShowSettings";

    /// <summary>Set when the user chose "Run as administrator" from the tray; after exit, Main starts a new elevated process.</summary>
    public static bool RestartAsAdminRequested { get; set; }

    /// <summary>Set when the user chose "Restart as standard user" from the tray; after exit, Main starts explorer with the exe so the new process doesn't inherit elevation.</summary>
    public static bool RestartAsStandardRequested { get; set; }

    /// <summary>True when launched with --silent: start minimized to tray (e.g. from Windows startup).</summary>
    public static bool SilentStart { get; private set; }

    [STAThread]
    static void Main(string[] args)
    {
        SilentStart = args.Any(a => a.Equals("--silent", StringComparison.OrdinalIgnoreCase));

        // Any failure here, such as the export being absent, is ignored so startup continues with
        // default theming.
        try { NativeMethods.SetPreferredAppMode(1); } catch { }

        using Mutex mutex = new Mutex(true, SingleInstanceMutexName, out bool createdNew);
        // createdNew is false when another process already owns the named mutex, so this process
        // only signals and exits.
        if (!createdNew)
        {
            // Another instance is running. Ask it to show settings and exit so the user doesn't get a second process.
            try
            {
                using EventWaitHandle signal = EventWaitHandle.OpenExisting(ShowSettingsEventName);
                signal.Set();
            }
            catch
            {
                // Ignore: main instance gone or event not ready yet.
            }
            // Returning here skips Application.Run, so the second copy never shows a tray icon.
            return;
        }

        // First instance: listen for "show settings" requests (e.g. from the second instance) and open the settings window.
        using EventWaitHandle showSettingsSignal = new EventWaitHandle(false, EventResetMode.AutoReset, ShowSettingsEventName);
        // AutoReset plus executeOnlyOnce false means each Set from a second instance wakes this
        // callback once, and it keeps listening for every later launch.
        RegisteredWaitHandle registeredWait = ThreadPool.RegisterWaitForSingleObject(
            showSettingsSignal,
            (_, _) =>
            {
                if (Application.OpenForms.Count == 0)
                    return;
                Form? form = Application.OpenForms[0];
                if (form == null || form.IsDisposed)
                    return;
                // BeginInvoke marshals onto the UI thread; this callback runs on a thread-pool
                // thread, where touching forms directly is not allowed. Exceptions are swallowed
                // because the form may close between the check and the call.
                try { form.BeginInvoke(SettingsForm.ShowSettings); } catch { }
            },
            null,
            Timeout.Infinite,
            executeOnlyOnce: false);

        try
        {
            ApplicationConfiguration.Initialize();
            Application.Run(new Form1());
        }
        finally
        {
            // Unregister comes before the event's using scope ends, so the wait never fires on a
            // disposed handle.
            registeredWait.Unregister(null);
            try { mutex.ReleaseMutex(); } catch { }
        }

        // If the user chose "Restart as admin" or "Restart as standard", start a new process after the current one exits.
        if (RestartAsAdminRequested)
        {
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = ElevationHelper.GetExePath(),
                    UseShellExecute = true,
                    Verb = "runas"
                });
            }
            catch { /* UAC or path error - user can restart manually */ }
        }
        else if (RestartAsStandardRequested)
        {
            try
            {
                // Launching through explorer gives the new process explorer's unelevated token
                // rather than this process's admin rights.
                Process.Start(new ProcessStartInfo
                {
                    FileName = "explorer.exe",
                    Arguments = "\"" + ElevationHelper.GetExePath() + "\"",
                    UseShellExecute = true
                });
            }
            catch { /* Path or explorer error - user can start the app manually */ }
        }
    }
}
