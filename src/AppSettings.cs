using System.Text.Json;

namespace SideTranslate;

internal sealed class AppSettings
{
    private static readonly string FilePath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        "SideTranslate",
        "settings.json");

    public static AppSettings Current { get; set; } = Load();

    public string UiLanguage { get; set; } = "en";
    public string TargetLanguage { get; set; } = "zh-TW";
    public string SecondLanguage { get; set; } = "en";
    public int PopupTextSize { get; set; } = 14;
    public bool ShowCandidates { get; set; } = true;
    public bool AutoSwitch { get; set; } = true;
    public bool DarkTheme { get; set; }
    public bool AlwaysRunAsAdmin { get; set; }
    public bool SaveTranslations { get; set; }
    public string VocabularyFolder { get; set; } = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
        "SideTranslate");

    // Width cap for fitted popups and the height cap (0 = none), both set by the resize grip.
    public int PopupWidth { get; set; } = 480;
    public int PopupHeight { get; set; }

    // Not shown in the settings window; pointing it elsewhere lets another host serve the same endpoints.
    public string ServiceBaseUrl { get; set; } = "https://translate.google.com";

    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
    }

    private static AppSettings Load()
    {
        try
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<AppSettings>(File.ReadAllText(FilePath)) ?? new AppSettings()
                : new AppSettings();
        }
        catch (Exception ex) when (ex is JsonException or IOException or UnauthorizedAccessException)
        {
            // A damaged or unreadable file must not stop the tray program; defaults apply until the next Save.
            return new AppSettings();
        }
    }
}
