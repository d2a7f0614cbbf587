/*
 * Tests VocabularyStore on the vocabulary.json file inside AppSettings.Current.VocabularyFolder:
 * saving, looking up by text and language pair, removing, and a folder that cannot be created.
 */
namespace SideTranslate.Tests;

public class VocabularyTests
{
    /// <summary>
    /// UseFolder sets the folder and returns the path where the store's file is expected.
    /// </summary>
    private static string UseFolder(string folder)
    {
        AppSettings.Current = new AppSettings { VocabularyFolder = folder };
        return Path.Combine(folder, "vocabulary.json");
    }

    [Fact]
    public void Saved_words_are_found_by_text_and_language_pair_until_removed()
    {
        // A folder that does not exist yet, nested and with a space in its name, has to be created
        // by the first Save.
        var file = UseFolder(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "new folder"));
        var dictionary = new[] { new DictionaryEntry("noun", new[] { "casa", "cámara" }) };

        VocabularyStore.Save("house", "casa", "en", "es", dictionary);
        // Saving the same word and pair twice must leave a single "house" in the file.
        VocabularyStore.Save("house", "casa", "en", "es", dictionary);
        // Saving is allowed without a dictionary.
        VocabularyStore.Save("dog", "perro", "en", "es", null);

        Assert.True(VocabularyStore.IsSaved("house", "en", "es"));
        Assert.False(VocabularyStore.IsSaved("house", "en", "fr"));
        // Null text and languages must read as not saved rather than throw.
        Assert.False(VocabularyStore.IsSaved(null, null, null));
        var text = File.ReadAllText(file);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(text, "\"house\""));
        Assert.Contains("cámara", text);

        VocabularyStore.Remove("house", "en", "es");

        Assert.False(VocabularyStore.IsSaved("house", "en", "es"));
        Assert.True(VocabularyStore.IsSaved("dog", "en", "es"));
    }

    [Fact]
    public void A_folder_that_cannot_be_made_throws_and_reads_as_not_saved()
    {
        // GetTempFileName creates a file, so a "words" folder beneath it cannot be created: Save
        // must throw an IOException, and IsSaved must then answer false.
        var blocker = Path.GetTempFileName();
        UseFolder(Path.Combine(blocker, "words"));

        Assert.ThrowsAny<IOException>(() => VocabularyStore.Save("house", "casa", "en", "es", null));
        Assert.False(VocabularyStore.IsSaved("house", "en", "es"));
    }
}
