/*
 * Tests the text-to-speech service: which language codes get a voice, how long text is split for
 * the endpoint, and how pieces are fetched and played in turn with a single end callback,
 * including when playback is stopped early. The playback tests point AppSettings.Current at a
 * FakeGoogle that serves silent WAVs, so how long playback takes follows the length of each WAV.
 */
using System.Diagnostics;

namespace SideTranslate.Tests;

public class SpeechTests
{
    [Fact]
    public void Only_languages_with_a_voice_get_a_speech_code()
    {
        // "zh-cn" must come back as "zh-CN", and a code with no voice, "haw", gives an empty
        // string.
        Assert.Equal(new[] { "zh-TW", "zh-CN", "en", "" }, new[] { "zh-TW", "zh-cn", "en", "haw" }.Select(GoogleTtsService.ResolveTtsLang));
    }

    [Fact]
    public void Long_text_is_cut_at_spaces_into_pieces_the_endpoint_accepts()
    {
        // The 120 words run to well over 200 characters. Rejoining the pieces with single spaces
        // must give the text back, so cuts fall only on spaces and those spaces are dropped.
        var words = string.Join(" ", Enumerable.Range(0, 120).Select(i => "word" + i));
        var unbroken = new string('x', 450);

        var pieces = GoogleTtsService.SplitIntoPieces(words).ToList();

        Assert.All(pieces, p => Assert.InRange(p.Length, 1, 200));
        Assert.Equal(words, string.Join(" ", pieces));
        // Text with no space is cut hard every 200 characters: 450 gives 200, 200 and 50.
        Assert.Equal(new[] { 200, 200, 50 }, GoogleTtsService.SplitIntoPieces(unbroken).Select(p => p.Length));
    }

    [Fact]
    public async Task Each_piece_is_fetched_and_played_in_turn_then_ends_once()
    {
        using var google = new FakeGoogle(_ => FakeGoogle.Wav(0.3));
        AppSettings.Current = new AppSettings { ServiceBaseUrl = google.BaseUrl };
        var ended = 0;
        var clock = Stopwatch.StartNew();

        // The text is 150 a's, a space and 150 b's, 301 characters in all, so it splits at the
        // space into two requests; two 0.3 s WAVs played one after the other take at least 0.6 s.
        await GoogleTtsService.PlayAsync(new string('a', 150) + " " + new string('b', 150), "en", () => ended++);

        Assert.Equal(1, ended);
        Assert.Equal(2, google.Requests.Count);
        Assert.StartsWith("/translate_tts?ie=UTF-8&client=tw-ob&tl=en&q=aaa", google.Requests[0]);
        Assert.True(clock.Elapsed >= TimeSpan.FromSeconds(0.6), "each piece plays for its length");
    }

    [Fact]
    public async Task Stop_ends_playback_at_once()
    {
        using var google = new FakeGoogle(_ => FakeGoogle.Wav(5));
        AppSettings.Current = new AppSettings { ServiceBaseUrl = google.BaseUrl };
        var ended = 0;
        var clock = Stopwatch.StartNew();

        // The 5-second WAV is stopped after half a second; the end callback must still run exactly
        // once, and the whole test must finish well before the WAV would have ended.
        var playing = GoogleTtsService.PlayAsync("hello", "en", () => ended++);
        await Task.Delay(500);
        GoogleTtsService.Stop();
        await playing;

        Assert.Equal(1, ended);
        Assert.True(clock.Elapsed < TimeSpan.FromSeconds(3));
    }
}
