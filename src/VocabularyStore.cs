using System.Text.Encodings.Web;
using System.Text.Json;

namespace SideTranslate;

internal sealed record VocabularyEntry(
    string Text,
    string Translation,
    string? SourceLanguage,
    string? TargetLanguage,
    IReadOnlyList<DictionaryEntry> Dictionary);

/// <summary>
/// The saved words live in one indented JSON file in the folder chosen in the settings window,
/// so a person can read or edit it. Every call reads the file again, so edits made meanwhile count.
/// </summary>
internal static class VocabularyStore
{
    private static string FilePath => Path.Combine(AppSettings.Current.VocabularyFolder, "vocabulary.json");

    public static bool IsSaved(string? text, string? sourceLang, string? targetLang)
    {
        // Popups without source text (messages) have nothing to look up.
        return !string.IsNullOrWhiteSpace(text)
               && File.Exists(FilePath)
               && Read().Any(e => Matches(e, text!, sourceLang, targetLang));
    }

    public static void Save(
        string text,
        string translation,
        string? sourceLang,
        string? targetLang,
        IReadOnlyList<DictionaryEntry>? dictionary)
    {
        var entries = File.Exists(FilePath) ? Read() : new List<VocabularyEntry>();
        entries.RemoveAll(e => Matches(e, text, sourceLang, targetLang));
        entries.Add(new VocabularyEntry(text, translation, sourceLang, targetLang, dictionary ?? Array.Empty<DictionaryEntry>()));
        Write(entries);
    }

    public static void Remove(string text, string? sourceLang, string? targetLang)
    {
        if (!File.Exists(FilePath))
        {
            return;
        }

        var entries = Read();
        entries.RemoveAll(e => Matches(e, text, sourceLang, targetLang));
        Write(entries);
    }

    private static bool Matches(VocabularyEntry entry, string text, string? sourceLang, string? targetLang) =>
        entry.Text == text
        && string.Equals(entry.SourceLanguage, sourceLang, StringComparison.OrdinalIgnoreCase)
        && string.Equals(entry.TargetLanguage, targetLang, StringComparison.OrdinalIgnoreCase);

    private static List<VocabularyEntry> Read() =>
        JsonSerializer.Deserialize<List<VocabularyEntry>>(File.ReadAllText(FilePath)) ?? new List<VocabularyEntry>();

    private static void Write(List<VocabularyEntry> entries)
    {
        Directory.CreateDirectory(AppSettings.Current.VocabularyFolder);
        File.WriteAllText(FilePath, JsonSerializer.Serialize(entries, new JsonSerializerOptions
        {
            WriteIndented = true,
            // Words in any script stay as they are instead of \u escapes.
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        }));
    }
}
