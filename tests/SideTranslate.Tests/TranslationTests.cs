/*
 * Tests GoogleTranslationProvider against FakeGoogle: the query it sends, how it reads
 * translations, transliteration and dictionary entries from the JSON, when it switches to the
 * second language, and that an error status throws. The assembly attribute here turns off parallel
 * runs for the whole test assembly; the test classes need this because they all assign the static
 * AppSettings.Current.
 */
using System.Net.Http;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SideTranslate.Tests;

public class TranslationTests
{
    /// <summary>
    /// The first sentence carries the translation, and a second entry carries only the
    /// transliteration; the dictionary lists two parts of speech.
    /// </summary>
    private const string HouseAnswer =
        "{\"sentences\":[{\"trans\":\"Casa\",\"orig\":\"house\"},{\"translit\":\"KA-sa\",\"src_translit\":\"\"}]," +
        "\"dict\":[{\"pos\":\"noun\",\"terms\":[\"casa\",\"cámara\"]},{\"pos\":\"verb\",\"terms\":[\"albergar\"]}],\"src\":\"en\"}";

    private static void UseSettings(string baseUrl, bool candidates = true, bool autoSwitch = true)
    {
        AppSettings.Current = new AppSettings
        {
            ServiceBaseUrl = baseUrl,
            TargetLanguage = "es",
            SecondLanguage = "en",
            ShowCandidates = candidates,
            AutoSwitch = autoSwitch
        };
    }

    [Fact]
    public async Task A_word_gets_its_translation_transcription_and_candidates()
    {
        using var google = new FakeGoogle(_ => FakeGoogle.Json(HouseAnswer));
        UseSettings(google.BaseUrl);

        var result = await new GoogleTranslationProvider().TranslateAsync("house");

        // The exact query asks for translation (t), dictionary (bd) and transliteration (rm) with
        // automatic source detection.
        Assert.Equal("/translate_a/single?client=gtx&sl=auto&tl=es&dt=t&dt=bd&dt=rm&dj=1&q=house", Assert.Single(google.Requests));
        // The transcription is taken from the translit of the second sentence entry, and the
        // detected source from src.
        Assert.Equal(("house", "Casa", "KA-sa", "en", "es"), (result.SourceText, result.Text, result.Transcription, result.DetectedSource, result.TargetLanguage));
        Assert.Equal(new[] { "noun: casa, cámara", "verb: albergar" }, result.Dictionary.Select(d => d.PartOfSpeech + ": " + string.Join(", ", d.Terms)));
    }

    [Fact]
    public async Task Sentences_are_joined_and_a_phrase_or_candidates_off_gives_no_dictionary()
    {
        using var google = new FakeGoogle(_ => FakeGoogle.Json(
            "{\"sentences\":[{\"trans\":\"La casa. \"},{\"trans\":\"El perro.\"}],\"dict\":[{\"pos\":\"noun\",\"terms\":[\"x\"]}],\"src\":\"en\"}"));
        UseSettings(google.BaseUrl);
        // The two sentence translations are joined as they stand, "La casa. " plus "El perro.",
        // into "La casa. El perro.". This phrase gets no dictionary even though the answer has
        // one, and with candidates off neither does a single word.
        var phrase = await new GoogleTranslationProvider().TranslateAsync("The house. The dog.");
        UseSettings(google.BaseUrl, candidates: false);
        var word = await new GoogleTranslationProvider().TranslateAsync("house");

        Assert.Equal("La casa. El perro.", phrase.Text);
        Assert.Null(phrase.Transcription);
        Assert.Empty(phrase.Dictionary);
        Assert.Empty(word.Dictionary);
    }

    [Fact]
    public async Task Text_already_in_the_target_goes_to_the_second_language_only_with_auto_switch()
    {
        // Every answer reports Spanish as the source and echoes the tl it was asked for, so the
        // result text shows which target was used.
        using var google = new FakeGoogle(request => FakeGoogle.Json(
            "{\"sentences\":[{\"trans\":\"to " + request.QueryString["tl"] + "\"}],\"src\":\"es\"}"));
        UseSettings(google.BaseUrl);
        // With auto-switch, text detected as the target language es is asked for again with the
        // second language en, which takes two requests; without it, one request, for three in
        // total.
        var switched = await new GoogleTranslationProvider().TranslateAsync("la casa");
        UseSettings(google.BaseUrl, autoSwitch: false);
        var kept = await new GoogleTranslationProvider().TranslateAsync("la casa");

        Assert.Equal(("to en", "en", "es"), (switched.Text, switched.TargetLanguage, switched.DetectedSource));
        Assert.Equal(("to es", "es"), (kept.Text, kept.TargetLanguage));
        Assert.Equal(3, google.Requests.Count);
    }

    [Fact]
    public async Task A_refused_request_throws()
    {
        // An error status of 400 must surface as an HttpRequestException.
        using var google = new FakeGoogle(_ => (400, "text/plain", new byte[0]));
        UseSettings(google.BaseUrl);

        await Assert.ThrowsAsync<HttpRequestException>(() => new GoogleTranslationProvider().TranslateAsync("house"));
    }
}
