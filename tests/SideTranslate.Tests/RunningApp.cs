using System.Diagnostics;

namespace SideTranslate.Tests;

/// <summary>
/// The program started through its entry point, Program.Main, on a UI thread of its own, for all
/// the tests of the "app" collection. Mouse input goes through xdotool to the X server, where the
/// stand-in's hook picks it up as the user's would be.
/// </summary>
public sealed class RunningApp : IDisposable
{
    private readonly Form main;

    public RunningApp()
    {
        var thread = new Thread(() => typeof(Program).Assembly.EntryPoint!.Invoke(null, new object[] { new string[0] }));
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        WaitFor(() => Application.OpenForms.Count > 0 && Application.OpenForms[0].IsHandleCreated);
        main = Application.OpenForms[0];
        SettingsOpenedAtStart = WaitedFor(() => Open<SettingsForm>().Length == 1);
    }

    public bool SettingsOpenedAtStart { get; }

    private static bool WaitedFor(Func<bool> condition)
    {
        try
        {
            WaitFor(condition);
            return true;
        }
        catch (Xunit.Sdk.XunitException)
        {
            return false;
        }
    }

    public T Ui<T>(Func<T> action) => (T)main.Invoke(action);

    public void Ui(Action action) => Ui(() =>
    {
        action();
        return 0;
    });

    public T[] Open<T>() where T : Form => Ui(() => Application.OpenForms.OfType<T>().ToArray());

    public static void WaitFor(Func<bool> condition, int seconds = 10)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(seconds), "timed out waiting");
            Thread.Sleep(50);
        }
    }

    public void WaitForUi(Func<bool> condition) => WaitFor(() => Ui(condition));

    public static T Private<T>(object target, string field) =>
        (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.GetValue(target);

    public static void ClickAt(Point point) => Xdotool($"mousemove {point.X} {point.Y} click 1");

    public static void Xdotool(string arguments)
    {
        using var process = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false });
        process!.WaitForExit();
        // Let the hook's thread and the UI thread take the input in.
        Thread.Sleep(300);
    }

    public void Dispose()
    {
        if (main.IsHandleCreated)
        {
            main.BeginInvoke(new Action(Application.Exit));
        }
    }
}

[CollectionDefinition("app")]
public sealed class AppCollection : ICollectionFixture<RunningApp>
{
}
