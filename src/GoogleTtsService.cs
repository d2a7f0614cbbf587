using System.Net.Http;

namespace SideTranslate;

/// <summary>
/// Speaks text through Google's speech endpoint. Each piece is downloaded to a temporary file and
/// played through MCI, one after another; only one playback runs at a time.
/// </summary>
internal static class GoogleTtsService
{
    // The endpoint refuses longer text, so longer text is cut into pieces of at most this size.
    private const int MaxPieceLength = 200;
    private const string Alias = "sidetranslate_tts";

    private static readonly HttpClient Http = new();

    // Languages the speech endpoint has a voice for, by the codes the popup shows.
    private static readonly HashSet<string> SpeechLanguages = new(StringComparer.OrdinalIgnoreCase)
    {
        "af", "ar", "bg", "bn", "bs", "ca", "cs", "cy", "da", "de", "el", "en", "eo", "es", "et", "fi",
        "fr", "gu", "hi", "hr", "hu", "hy", "id", "is", "it", "iw", "ja", "jw", "km", "kn", "ko", "la",
        "lv", "mk", "ml", "mr", "ms", "my", "ne", "nl", "no", "pl", "pt", "ro", "ru", "si", "sk", "sq",
        "sr", "su", "sv", "sw", "ta", "te", "th", "tl", "tr", "uk", "ur", "vi", "zh-CN", "zh-TW"
    };

    private static CancellationTokenSource? playback;

    public static string ResolveTtsLang(string code) =>
        SpeechLanguages.TryGetValue(code, out var known) ? known : "";

    public static async Task PlayAsync(string text, string lang, Action onEnded)
    {
        Stop();
        var cancel = new CancellationTokenSource();
        playback = cancel;
        try
        {
            foreach (var piece in SplitIntoPieces(text))
            {
                var url = AppSettings.Current.ServiceBaseUrl.TrimEnd('/')
                          + "/translate_tts?ie=UTF-8&client=tw-ob&tl=" + Uri.EscapeDataString(lang)
                          + "&q=" + Uri.EscapeDataString(piece);
                var audio = await Http.GetByteArrayAsync(url);
                if (cancel.IsCancellationRequested)
                {
                    break;
                }

                var path = Path.GetTempFileName();
                try
                {
                    File.WriteAllBytes(path, audio);
                    // "play ... wait" blocks until the sound ends or Stop is sent, so it runs off the UI thread.
                    await Task.Run(() => PlayFile(path, cancel.Token));
                }
                finally
                {
                    File.Delete(path);
                }

                if (cancel.IsCancellationRequested)
                {
                    break;
                }
            }
        }
        finally
        {
            Interlocked.CompareExchange(ref playback, null, cancel);
        }

        onEnded();
    }

    public static void Stop()
    {
        var running = Interlocked.Exchange(ref playback, null);
        if (running is null)
        {
            return;
        }

        running.Cancel();
        // Ends a blocking "play ... wait" on the other thread; harmless when nothing is open.
        NativeMethods.mciSendString("stop " + Alias, null, 0, IntPtr.Zero);
    }

    private static void PlayFile(string path, CancellationToken cancel)
    {
        Mci($"open \"{path}\" type mpegvideo alias {Alias}");
        try
        {
            if (!cancel.IsCancellationRequested)
            {
                var error = NativeMethods.mciSendString($"play {Alias} wait", null, 0, IntPtr.Zero);
                // A play cut short by Stop reports an error that is no failure.
                if (error != 0 && !cancel.IsCancellationRequested)
                {
                    throw new InvalidOperationException("MCI error " + error);
                }
            }
        }
        finally
        {
            NativeMethods.mciSendString("close " + Alias, null, 0, IntPtr.Zero);
        }
    }

    private static void Mci(string command)
    {
        var error = NativeMethods.mciSendString(command, null, 0, IntPtr.Zero);
        if (error != 0)
        {
            throw new InvalidOperationException("MCI error " + error);
        }
    }

    /// <summary>
    /// Cuts text into pieces of at most MaxPieceLength characters, at the last space within the
    /// limit where there is one, else hard at the limit.
    /// </summary>
    internal static IEnumerable<string> SplitIntoPieces(string text)
    {
        var rest = text.Trim();
        while (rest.Length > MaxPieceLength)
        {
            var cut = rest.LastIndexOf(' ', MaxPieceLength);
            if (cut <= 0)
            {
                cut = MaxPieceLength;
            }

            yield return rest.Substring(0, cut).Trim();
            rest = rest.Substring(cut).Trim();
        }

        if (rest.Length > 0)
        {
            yield return rest;
        }
    }
}
