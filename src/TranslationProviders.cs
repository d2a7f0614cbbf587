/*
 * Translates text with one HTTP GET to the configured translate endpoint and turns the JSON reply
 * into a `TranslationResult`. `TranslateAsync` reads the current settings, requests the target
 * language and, when auto-switch is on and the detected source already equals the target, asks
 * again for the second language. `ToResult` joins the sentence fragments, picks up a transcription
 * and, for single words with candidates enabled, collects dictionary entries. All requests share
 * one static `HttpClient`.
 */
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace SideTranslate;

internal sealed record DictionaryEntry(
    string PartOfSpeech,
    IReadOnlyList<string> Terms);

internal sealed record TranslationResult(
    string SourceText,
    string Text,
    IReadOnlyList<DictionaryEntry> Dictionary,
    string? Transcription = null,
    string? DetectedSource = null,
    string? TargetLanguage = null);

/// <summary>
/// Translates through Google's public translate endpoint (client=gtx), at the base address that
/// AppSettings names.
/// </summary>
internal sealed class GoogleTranslationProvider
{
    private static readonly HttpClient Http = new();

    public async Task<TranslationResult> TranslateAsync(string text)
    {
        var settings = AppSettings.Current;
        using var answer = await RequestAsync(text, settings.TargetLanguage);
        var json = answer.RootElement;
        // When the reply has no `src`, `detected` is null and the comparison below is false, so no
        // second request is made.
        var detected = json.TryGetProperty("src", out var src) ? src.GetString() : null;
        var target = settings.TargetLanguage;
        // Text already in the target language is of no use translated into itself.
        if (settings.AutoSwitch && string.Equals(detected, target, StringComparison.OrdinalIgnoreCase))
        {
            target = settings.SecondLanguage;
            using var switched = await RequestAsync(text, target);
            return ToResult(text, switched.RootElement, detected, target, settings.ShowCandidates);
        }

        return ToResult(text, json, detected, target, settings.ShowCandidates);
    }

    private static async Task<JsonDocument> RequestAsync(string text, string target)
    {
        // Trimming '/' from the base avoids a double slash before the path; the target and the
        // text are both URL-escaped.
        var url = AppSettings.Current.ServiceBaseUrl.TrimEnd('/')
                  + "/translate_a/single?client=gtx&sl=auto&tl=" + Uri.EscapeDataString(target)
                  + "&dt=t&dt=bd&dt=rm&dj=1&q=" + Uri.EscapeDataString(text);
        using var response = await Http.GetAsync(url);
        // A non-success status throws here, before any parsing, and the exception reaches the
        // caller.
        response.EnsureSuccessStatusCode();
        // The caller owns the returned document and disposes it.
        return JsonDocument.Parse(await response.Content.ReadAsStringAsync());
    }

    private static TranslationResult ToResult(
        string text,
        JsonElement json,
        string? detected,
        string target,
        bool showCandidates)
    {
        var translated = new StringBuilder();
        string? transcription = null;
        // Throws if the reply has no `sentences` array; fragments are appended in order to form
        // the full translation.
        foreach (var sentence in json.GetProperty("sentences").EnumerateArray())
        {
            if (sentence.TryGetProperty("trans", out var trans))
            {
                translated.Append(trans.GetString());
            }
            else if (sentence.TryGetProperty("translit", out var translit))
            {
                // The last element carries the romanisation of the translation instead of a sentence.
                transcription = translit.GetString();
            }
        }

        var dictionary = new List<DictionaryEntry>();
        // Candidates only make sense for one word; a phrase's dict entries describe single words of it.
        var singleWord = !text.Trim().Any(char.IsWhiteSpace);
        if (showCandidates && singleWord && json.TryGetProperty("dict", out var dict))
        {
            foreach (var entry in dict.EnumerateArray())
            {
                dictionary.Add(new DictionaryEntry(
                    entry.GetProperty("pos").GetString() ?? "",
                    entry.GetProperty("terms").EnumerateArray().Select(t => t.GetString() ?? "").ToList()));
            }
        }

        return new TranslationResult(text, translated.ToString(), dictionary, transcription, detected, target);
    }
}
