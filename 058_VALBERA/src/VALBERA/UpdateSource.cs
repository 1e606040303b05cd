using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Valbera;

// Where the one version file lives and how it is read.
//
// Split out of Updater because the NUnit test project compiles the Valbera sources it needs
// into its own assembly (Valbera.Tests/ValberaTests.csproj), which builds on Linux as well as
// Windows. Pulling in MainWindow and its generated XAML there did not build at all, so
// none of Microsoft.WinUI's types existed in the test assembly. Everything in this file
// is plain .NET, so the tests build where they always could.

/// <summary>Reads the update host's version file.</summary>
internal interface IUpdateSource
{
    /// <summary>The file's text. Throws when the host cannot be reached or does not answer.</summary>
    Task<string> ReadLatest(CancellationToken cancel);
}

/// <summary>
/// The real host, over HTTPS.
///
/// Cookie-less, no redirects, ten seconds unless told otherwise.
/// </summary>
internal sealed class HttpUpdateSource : IUpdateSource, IDisposable
{
    /// <summary>
    /// Host and BucketPath are constants inlined at compile time, so declaring them after this
    /// field does not matter.
    /// </summary>
    public static readonly Uri LatestUrl = new(
        $"https://{Host}{BucketPath}latest.json");

    public const string Host = "storage.googleapis.com";
    public const string BucketPath = "/example-updates/windows/";

    // The file is a few lines. Anything larger is not it, and there is no reason to buffer it.
    private const int MaxBytes = 64 * 1024;

    private readonly HttpClient http;

    public HttpUpdateSource(TimeSpan? timeout = null, HttpMessageHandler? handler = null)
    {
        // No cookies, no credentials, no redirects to follow on our behalf: the only thing
        // this handler says is that someone asked for latest.json.
        var inner = handler ?? new SocketsHttpHandler { UseCookies = false, AllowAutoRedirect = false };
        // A body larger than MaxBytes fails the read instead of being buffered.
        http = new HttpClient(inner)
        {
            Timeout = timeout ?? TimeSpan.FromSeconds(10),
            MaxResponseContentBufferSize = MaxBytes,
        };
        // The User-Agent names only the app and the purpose of the request.
        http.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(ApplicationId.Name + "-update-check", "1"));
    }

    public async Task<string> ReadLatest(CancellationToken cancel)
    {
        // A cancellation the caller asked for passes through unchanged. Only the client's timeout
        // becomes an HttpRequestException.
        try
        {
            // ResponseContentRead buffers the whole body before returning, so the size cap and
            // timeout cover the body as well.
            using var response = await http.GetAsync(
                LatestUrl, HttpCompletionOption.ResponseContentRead, cancel);
            // Redirects are not followed, so a 3xx answer arrives here and counts as a failure
            // like any other non-200.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new HttpRequestException($"The version file answered {(int)response.StatusCode}.");
            }
            return await response.Content.ReadAsStringAsync(cancel);
        }
        catch (TaskCanceledException) when (!cancel.IsCancellationRequested)
        {
            // The client's own timeout, which is expected to happen and is a failure like
            // any other (oracle: an offline host must be indistinguishable from up-to-date).
            throw new HttpRequestException("The version file did not answer in time.");
        }
    }

    public void Dispose() => http.Dispose();
}
