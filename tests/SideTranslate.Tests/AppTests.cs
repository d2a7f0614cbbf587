/*
 * Drives the whole running program through its single UI thread. Each test sets
 * AppSettings.Current, opens or triggers forms, and sends real mouse and keyboard input with
 * xdotool. It then reads back open forms, private fields, files, the clipboard and the registry.
 * All tests share one RunningApp, so the settings a test assigns and any form it leaves open carry
 * into the next test. Every read or write of a form goes through app.Ui so it runs on the thread
 * that owns the form, and waits poll with WaitForUi until their condition holds.
 */
namespace SideTranslate.Tests;

/// <summary>
/// Joining the "app" collection gives every test here the one RunningApp fixture, and xUnit runs
/// the tests of a collection one after another, which the shared forms and settings need.
/// </summary>
[Collection("app")]
public class AppTests
{
    private readonly RunningApp app;

    public AppTests(RunningApp app)
    {
        this.app = app;
    }

    [Fact]
    public void Start_keeps_the_main_form_hidden_first_and_opens_settings()
    {
        // SettingsOpenedAtStart was captured while the fixture was being built, before any test
        // could open or close a settings window.
        Assert.True(app.SettingsOpenedAtStart);
        // OpenForms[0] is the first form the program opened; the pattern requires it to be the
        // main Form1 and still not visible.
        Assert.True(app.Ui(() => Application.OpenForms[0] is Form1 { Visible: false }));
    }

    [Fact]
    public void A_selection_brings_the_badge_whose_click_shows_the_translation()
    {
        // Every request is answered with the single translation "casa", and the query's q value is
        // echoed back into the body.
        using var google = new FakeGoogle(request => FakeGoogle.Json(
            "{\"sentences\":[{\"trans\":\"casa\"}],\"src\":\"en\",\"q\":\"" + request.QueryString["q"] + "\"}"));
        // Pointing the service at the fake server and setting Spanish as the target must happen
        // before the selection triggers a translation.
        AppSettings.Current = new AppSettings { ServiceBaseUrl = google.BaseUrl, TargetLanguage = "es" };
        var window = app.Ui(() =>
        {
            // A manual start position fixes the window on screen, so the text box at (10,10) lies
            // at a known place for the mouse.
            var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(600, 400), Size = new Size(300, 80) };
            form.Controls.Add(new TextBox { Text = "house", Location = new Point(10, 10), Width = 200 });
            form.Show();
            form.Activate();
            return form;
        });
        // With no window manager here, the window gets the keyboard focus from xdotool.
        RunningApp.Xdotool("windowfocus " + app.Ui(() => window.Handle));
        // Client point (14,18) falls on the text inside the box; it is converted to screen
        // coordinates because xdotool moves the pointer in screen space.
        var text = app.Ui(() => window.PointToScreen(new Point(14, 18)));

        // A double click, with 80 ms between its two clicks, selects the word "house" the way a
        // user would; the test then waits for the badge to appear.
        RunningApp.Xdotool($"mousemove {text.X} {text.Y} click --repeat 2 --delay 80 1");
        app.WaitForUi(() => Application.OpenForms.OfType<TranslateIconForm>().Any());
        var badge = app.Open<TranslateIconForm>().Single();
        // The badge's centre is computed on the UI thread; for example, a badge at (700,380) of
        // size 24x24 gives the point (712,392).
        RunningApp.ClickAt(app.Ui(() => new Point(badge.Left + badge.Width / 2, badge.Top + badge.Height / 2)));
        app.WaitForUi(() => Application.OpenForms.OfType<PopupForm>().Any());
        var popup = app.Open<PopupForm>().Single();

        // Clicking the badge must replace it with the popup, send exactly one translation request
        // for "house", and leave "casa" in the popup's message field.
        Assert.Empty(app.Open<TranslateIconForm>());
        Assert.EndsWith("&q=house", Assert.Single(google.Requests));
        Assert.Equal("casa", RunningApp.Private<string>(popup, "message"));
        // This click, at a point the test expects to lie outside the popup, has to close it.
        RunningApp.ClickAt(new Point(20, 700));
        app.WaitForUi(() => !Application.OpenForms.OfType<PopupForm>().Any());
        // Closing the text window keeps it out of OpenForms for the tests that follow.
        app.Ui(window.Close);
    }

    [Fact]
    public void The_popup_copies_stars_speaks_scrolls_resizes_and_closes_on_a_click_outside()
    {
        // Every request gets a silent 4-second WAV, so speech is still playing when the test
        // checks the "playing" field.
        using var google = new FakeGoogle(_ => FakeGoogle.Wav(4));
        // A fresh, unique folder means no earlier run has already saved "house".
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        AppSettings.Current = new AppSettings { ServiceBaseUrl = google.BaseUrl, SaveTranslations = true, VocabularyFolder = folder };
        // Thirty lines of text overflow the popup, which gives the wheel scroll below room to
        // move.
        var translation = string.Join("\n", Enumerable.Range(1, 30).Select(i => "línea " + i));
        // ShowResult is called from the test thread; the popup is only used after a visible
        // PopupForm appears on the UI thread.
        PopupForm.ShowResult(new TranslationResult("house", translation, new[] { new DictionaryEntry("noun", new[] { "casa" }) }, null, "en", "es"), new Point(300, 200));
        app.WaitForUi(() => Application.OpenForms.OfType<PopupForm>().Any(p => p.Visible));
        var popup = app.Open<PopupForm>().Single();
        // At reads a private Rectangle of the popup, which is in client coordinates, and turns its
        // centre into a screen point. For example, a rectangle at (10,20) of size 16x16 gives
        // client point (18,28), which is then shifted by the popup's screen position.
        Point At(string rect) => app.Ui(() =>
        {
            var r = RunningApp.Private<Rectangle>(popup, rect);
            return popup.PointToScreen(new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
        });

        RunningApp.ClickAt(At("copyRect"));
        // The clipboard is read on the UI thread, because the clipboard API needs an STA thread
        // and that thread is one.
        Assert.Equal(translation, app.Ui(Clipboard.GetText));

        // The star toggles: the first click saves the entry for the pair en→es, and the second
        // click removes it.
        RunningApp.ClickAt(At("starRect"));
        Assert.True(VocabularyStore.IsSaved("house", "en", "es"));
        RunningApp.ClickAt(At("starRect"));
        Assert.False(VocabularyStore.IsSaved("house", "en", "es"));

        // The source speaker requests speech in the source language, en, for "house". While the
        // WAV plays, the private "playing" value reads Source; a second click stops playback and
        // it reads None.
        RunningApp.ClickAt(At("speakerSrcRect"));
        RunningApp.WaitFor(() => google.Requests.Count == 1);
        Assert.StartsWith("/translate_tts?ie=UTF-8&client=tw-ob&tl=en&q=house", google.Requests[0]);
        Assert.Equal("Source", app.Ui(() => RunningApp.Private<object>(popup, "playing").ToString()));
        RunningApp.ClickAt(At("speakerSrcRect"));
        app.WaitForUi(() => RunningApp.Private<object>(popup, "playing").ToString() == "None");

        // X button 5 is a wheel step down at the pointer, which is still over the popup. The
        // scroll offset must grow, and the popup must stay open.
        RunningApp.Xdotool("click 5");
        Assert.True(app.Ui(() => RunningApp.Private<int>(popup, "scrollOffset")) > 0);
        Assert.True(app.Ui(() => popup.Visible));

        var grip = At("resizeGripRect");
        var before = app.Ui(() => popup.ClientSize);
        // The pauses let the press, the move and the release each reach the hook and the UI thread
        // separately, dragging the grip by (60,40).
        RunningApp.Xdotool($"mousemove {grip.X} {grip.Y} mousedown 1 sleep 0.3 mousemove {grip.X + 60} {grip.Y + 40} sleep 0.3 mouseup 1");
        // The wait ends once a positive PopupHeight has been stored in the settings.
        app.WaitForUi(() => AppSettings.Current.PopupHeight > 0);
        // The client size must grow by exactly the drag distance, and that same size must be what
        // the settings now hold.
        Assert.Equal(new Size(before.Width + 60, before.Height + 40), app.Ui(() => popup.ClientSize));
        Assert.Equal(app.Ui(() => popup.ClientSize), new Size(AppSettings.Current.PopupWidth, AppSettings.Current.PopupHeight));
        RunningApp.ClickAt(new Point(1200, 750));
        app.WaitForUi(() => popup.IsDisposed);
    }

    [Fact]
    public void Settings_save_every_value_relabel_at_once_and_cancel_discards()
    {
        // This is the settings file under the user's application data folder that Save writes.
        var settingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SideTranslate", "settings.json");
        // Starting from default settings makes every value set below a change that the saved file
        // has to show.
        AppSettings.Current = new AppSettings();
        app.Ui(SettingsForm.ShowSettings);
        var window = app.Open<SettingsForm>().Single();
        T Control<T>(string name) => RunningApp.Private<T>(window, name);

        app.Ui(() =>
        {
            Control<ComboBox>("uiLanguageBox").SelectedIndex = Array.IndexOf(Localization.UiLanguageCodes, "ja");
            // The target box is indexed through UiLanguageCodes too, so the test relies on both
            // combo boxes listing the codes in that order.
            Control<ComboBox>("targetBox").SelectedIndex = Array.IndexOf(Localization.UiLanguageCodes, "fr");
            Control<NumericUpDown>("textSizeBox").Value = 24;
            Control<RadioButton>("darkButton").Checked = true;
            Control<CheckBox>("candidatesBox").Checked = false;
            Control<CheckBox>("runAtStartupBox").Checked = true;
            Control<TextBox>("folderBox").Text = "/tmp/words";
            Control<Button>("saveButton").PerformClick();
        });
        var saved = File.ReadAllText(settingsFile);
        // The startup entry is checked in the current user's Run key; the value named
        // SideTranslate must end with the --silent argument.
        using var run = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");

        Assert.Contains("\"UiLanguage\": \"ja\"", saved);
        Assert.Contains("\"TargetLanguage\": \"fr\"", saved);
        Assert.Contains("\"PopupTextSize\": 24", saved);
        Assert.Contains("\"DarkTheme\": true", saved);
        Assert.Contains("\"ShowCandidates\": false", saved);
        Assert.Contains("\"VocabularyFolder\": \"/tmp/words\"", saved);
        Assert.EndsWith("\" --silent", (string)run!.GetValue("SideTranslate"));
        // The title and the label are read right after Save, without reopening the window, so the
        // Japanese text has to appear at once.
        Assert.Equal("Side Translate — 設定", app.Ui(() => window.Text));
        Assert.Equal("UI 言語", app.Ui(() => Control<Label>("uiLanguageLabel").Text));
        var save = Control<Button>("saveButton");
        // The save button's bounds, mapped into the window's client coordinates, must lie wholly
        // inside it, so the relabelled layout still shows the button.
        Assert.True(app.Ui(() => window.ClientRectangle.Contains(window.RectangleToClient(save.RectangleToScreen(save.ClientRectangle)))));
        Assert.True(Theme.IsDark);

        app.Ui(() =>
        {
            // Unchecking startup and saving must delete the Run value. The change to 30 is then
            // cancelled, so the settings keep 24 and the window is disposed.
            Control<CheckBox>("runAtStartupBox").Checked = false;
            Control<Button>("saveButton").PerformClick();
            Control<NumericUpDown>("textSizeBox").Value = 30;
            Control<Button>("cancelButton").PerformClick();
        });

        Assert.Null(run.GetValue("SideTranslate"));
        Assert.Equal(24, AppSettings.Current.PopupTextSize);
        Assert.True(window.IsDisposed);
    }

    [Fact]
    public void The_show_settings_signal_opens_the_one_settings_window()
    {
        // Settings windows left open, such as the one shown at start, are closed first, so the
        // count at the end proves that the signal opened only one.
        foreach (var window in app.Open<SettingsForm>())
        {
            app.Ui(window.Close);
        }

        // OpenExisting finds the named event that the running program created. The first Set opens
        // a settings window; the second Set, sent while it is open, must not add another one.
        using (var signal = EventWaitHandle.OpenExisting("Local\\SideTranslate.ShowSettings"))
        {
            signal.Set();
            app.WaitForUi(() => Application.OpenForms.OfType<SettingsForm>().Any());
            signal.Set();
        }

        // Waiting half a second gives the program time to react to the second signal before the
        // windows are counted.
        Thread.Sleep(500);
        Assert.Single(app.Open<SettingsForm>());
    }

    [Fact]
    public void Reset_asks_then_restores_the_window_defaults_and_exit_answered_no_keeps_running()
    {
        // Non-default values are set so the reset has something to restore; afterwards only the
        // target language and text size go back to their defaults, while the service URL and popup
        // width stay as they were.
        AppSettings.Current = new AppSettings { ServiceBaseUrl = "http://127.0.0.1:1", TargetLanguage = "fr", PopupTextSize = 30, PopupWidth = 700 };
        app.Ui(SettingsForm.ShowSettings);
        var window = app.Open<SettingsForm>().Single();
        // Answer clicks the button through BeginInvoke, so the modal question it opens does not
        // block the Ui call. It then waits for any form that has a button with the answer's text,
        // clicks that button, and pauses so the handler can finish.
        void Answer(string button, string answer)
        {
            app.Ui(() => window.BeginInvoke(new Action(RunningApp.Private<Button>(window, button).PerformClick)));
            app.WaitForUi(() => Application.OpenForms.OfType<Form>().Any(f => f.Controls.OfType<Button>().Any(b => b.Text == answer)));
            app.Ui(() => Application.OpenForms.OfType<Form>().SelectMany(f => f.Controls.OfType<Button>()).First(b => b.Text == answer).PerformClick());
            Thread.Sleep(300);
        }

        Answer("resetButton", "Yes");
        // Answering No to exit must leave the settings window open and the main form still first
        // among the open forms.
        Answer("exitButton", "No");

        Assert.Equal(("zh-TW", 14), (AppSettings.Current.TargetLanguage, AppSettings.Current.PopupTextSize));
        Assert.Equal(("http://127.0.0.1:1", 700), (AppSettings.Current.ServiceBaseUrl, AppSettings.Current.PopupWidth));
        Assert.False(window.IsDisposed);
        Assert.True(app.Ui(() => Application.OpenForms[0] is Form1));
        app.Ui(window.Close);
    }
}
