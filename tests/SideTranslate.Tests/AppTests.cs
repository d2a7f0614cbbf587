namespace SideTranslate.Tests;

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
        Assert.True(app.SettingsOpenedAtStart);
        Assert.True(app.Ui(() => Application.OpenForms[0] is Form1 { Visible: false }));
    }

    [Fact]
    public void A_selection_brings_the_badge_whose_click_shows_the_translation()
    {
        using var google = new FakeGoogle(request => FakeGoogle.Json(
            "{\"sentences\":[{\"trans\":\"casa\"}],\"src\":\"en\",\"q\":\"" + request.QueryString["q"] + "\"}"));
        AppSettings.Current = new AppSettings { ServiceBaseUrl = google.BaseUrl, TargetLanguage = "es" };
        var window = app.Ui(() =>
        {
            var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(600, 400), Size = new Size(300, 80) };
            form.Controls.Add(new TextBox { Text = "house", Location = new Point(10, 10), Width = 200 });
            form.Show();
            form.Activate();
            return form;
        });
        // With no window manager here, the window gets the keyboard focus from xdotool.
        RunningApp.Xdotool("windowfocus " + app.Ui(() => window.Handle));
        var text = app.Ui(() => window.PointToScreen(new Point(14, 18)));

        RunningApp.Xdotool($"mousemove {text.X} {text.Y} click --repeat 2 --delay 80 1");
        app.WaitForUi(() => Application.OpenForms.OfType<TranslateIconForm>().Any());
        var badge = app.Open<TranslateIconForm>().Single();
        RunningApp.ClickAt(app.Ui(() => new Point(badge.Left + badge.Width / 2, badge.Top + badge.Height / 2)));
        app.WaitForUi(() => Application.OpenForms.OfType<PopupForm>().Any());
        var popup = app.Open<PopupForm>().Single();

        Assert.Empty(app.Open<TranslateIconForm>());
        Assert.EndsWith("&q=house", Assert.Single(google.Requests));
        Assert.Equal("casa", RunningApp.Private<string>(popup, "message"));
        RunningApp.ClickAt(new Point(20, 700));
        app.WaitForUi(() => !Application.OpenForms.OfType<PopupForm>().Any());
        app.Ui(window.Close);
    }
}
