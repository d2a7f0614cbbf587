/*
 * Serves set HTTP answers on a free loopback port, so the translation and speech code can run
 * against it. The constructor picks a port, starts an HttpListener and runs a background loop. For
 * each request, the loop records the path and query in Requests, calls the test's answer function,
 * and writes back its status, type and body. Json and Wav build ready-made answers, and Dispose
 * closes the listener, which ends the loop through the catch or the IsListening check.
 */
using System.Net;
using System.Text;

namespace SideTranslate.Tests;

/// <summary>
/// An HTTP server on 127.0.0.1 that answers the Google endpoints with what each test hands it,
/// and records the queries it got.
/// </summary>
internal sealed class FakeGoogle : IDisposable
{
    private readonly HttpListener listener = new();

    public FakeGoogle(Func<HttpListenerRequest, (int Status, string Type, byte[] Body)> answer)
    {
        // Binding a TcpListener to port 0 lets the system choose a free port; it is read and
        // released so the HttpListener can take it.
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        BaseUrl = $"http://127.0.0.1:{port}";
        listener.Prefixes.Add(BaseUrl + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                // Requests is written from the listener's background thread, so additions are made
                // under a lock on the list.
                lock (Requests)
                {
                    Requests.Add(context.Request.Url.PathAndQuery);
                }

                // The answer function runs on the listener thread, once for each request, after
                // the request has been recorded.
                var (status, type, body) = answer(context.Request);
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
    }

    public string BaseUrl { get; }

    public List<string> Requests { get; } = new();

    public static (int, string, byte[]) Json(string json) => (200, "application/json", Encoding.UTF8.GetBytes(json));

    /// <summary>A silent 16-bit mono WAV of the given length, as the speech stand-in returns.</summary>
    public static (int, string, byte[]) Wav(double seconds)
    {
        // Eight thousand samples per second at two bytes each: 4 seconds gives 64000 data bytes,
        // and 0.3 seconds gives 2400 samples, or 4800 bytes.
        var data = (int)(seconds * 8000) * 2;
        using var stream = new MemoryStream();
        using var writer = new BinaryWriter(stream);
        writer.Write(Encoding.ASCII.GetBytes("RIFF"));
        // The RIFF size counts everything after this field: 4 bytes for "WAVE", 24 for the fmt
        // chunk and 8 for the data header, which makes 36, plus the samples.
        writer.Write(36 + data);
        writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        // The fmt chunk: a size of 16, PCM format 1, one channel, 8000 Hz, 16000 bytes per second
        // (8000 × 2), a block size of 2 and 16 bits per sample.
        writer.Write(16);
        writer.Write((short)1);
        writer.Write((short)1);
        writer.Write(8000);
        writer.Write(16000);
        writer.Write((short)2);
        writer.Write((short)16);
        writer.Write(Encoding.ASCII.GetBytes("data"));
        writer.Write(data);
        // Zeroed 16-bit PCM samples are silence.
        writer.Write(new byte[data]);
        return (200, "audio/wav", stream.ToArray());
    }

    public void Dispose() => listener.Close();
}
