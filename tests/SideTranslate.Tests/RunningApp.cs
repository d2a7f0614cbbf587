using System.Diagnostics;

namespace SideTranslate.Tests;

/// <summary>
/// The program as Program.Main runs it: Form1 under Application.Run on its own UI thread, for all
/// the tests of the "app" collection. Mouse input goes through xdotool to the X server, where the
/// stand-in's hook picks it up as the user's would be.
/// </summary>
public sealed class RunningApp : IDisposable
{
    private readonly Form1 main;

    public RunningApp()
    {
        var created = new ManualResetEventSlim();
        Form1? form = null;
        var thread = new Thread(() =>
        {
            ApplicationConfiguration.Initialize();
            form = new Form1();
            created.Set();
            Application.Run(form);
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        created.Wait();
        main = form!;
        WaitFor(() => main.IsHandleCreated && Application.OpenForms.Count > 0);
        SettingsOpenedAtStart = Open<SettingsForm>().Length == 1 || WaitedFor(() => Open<SettingsForm>().Length == 1);
    }

    public bool SettingsOpenedAtStart { get; }

    private static bool WaitedFor(Func<bool> condition)
    {
        Thread.Sleep(2000);
        return condition();
    }

    public T Ui<T>(Func<T> action)
    {
        WaitFor(() => main.IsHandleCreated);
        return (T)main.Invoke(action);
    }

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
