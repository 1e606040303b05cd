using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media.Imaging;

namespace Valbera;

/// <summary>A card that reads a QR code with the camera, opened on demand.</summary>
/// <remarks>
/// The panel owns only the camera: the page decides through
/// <see cref="Accepts"/> what a scanned code may add, and a refused code
/// shows the <see cref="NotAccepted"/> line. The preview shows the frames
/// the decoder reads.
/// </remarks>
public sealed partial class CameraScanPanel
{
    /// <summary>The page's test for one scanned text: null to keep reading, else the text to hand on.</summary>
    internal Func<string, string?> Accepts { get; set; } = _ => null;

    /// <summary>What the page says once the camera runs.</summary>
    internal string PointAt { get; set; } = "";

    /// <summary>What the page says when a decoded code belongs elsewhere.</summary>
    internal string NotAccepted { get; set; } = "";

    /// <summary>The queue of the thread that created the panel.</summary>
    private readonly DispatcherQueue ui = DispatcherQueue.GetForCurrentThread();

    private readonly CameraHolder<CameraScanner> camera;
    private SoftwareBitmapSource? shown;
    private bool running;
    private volatile bool previewBusy;
    private string? lastRefused;

    public CameraScanPanel()
    {
        this.InitializeComponent();
        ScanButton.Content = "Scan with camera";
        // Every scanner the factory makes is wired to this panel's handlers.
        camera = new CameraHolder<CameraScanner>(() =>
        {
            var result = new CameraScanner();
            result.Previewed += OnPreviewed;
            result.Scanned += OnRead;
            result.Lost += OnLost;
            return result;
        });
        // The camera closes when the panel leaves the tree.
        Unloaded += (_, _) => Stop();
    }

    /// <summary>Text the camera read and the page accepted.</summary>
    internal event Action<string>? Scanned;

    /// <summary>Starts or stops the camera.</summary>
    private async void OnScan(object sender, RoutedEventArgs e)
    {
        if (camera.Active)
        {
            Stop();
            return;
        }

        // The button is disabled while opening, so a second click cannot start another open.
        ScanButton.IsEnabled = false;
        CameraOpened<CameraScanner> opened;
        try
        {
            opened = await camera.Open();
        }
        catch (Exception)
        {
            // An open failure becomes a status line instead of an exception escaping this async
            // void handler.
            opened = new CameraOpened<CameraScanner>(null, CameraProblem.Other);
        }
        ScanButton.IsEnabled = true;

        if (opened.Problem is { } problem)
        {
            Say(ScanWording.For(problem));
            return;
        }
        // The panel stays idle if no camera was returned or the holder went inactive while
        // opening.
        if (opened.Camera is null || !camera.Active) return;

        running = true;
        // A new session shows the refusal again, even for the same code.
        lastRefused = null;
        ScanButton.Content = "Stop scanning";
        PreviewFrame.Visibility = Visibility.Visible;
        Say(PointAt);
    }

    /// <summary>Closes the camera and returns the button to its word.</summary>
    internal void Stop()
    {
        running = false;
        camera.Stop();
        ScanButton.Content = "Scan with camera";
        PreviewFrame.Visibility = Visibility.Collapsed;
        Preview.Source = null;
        shown?.Dispose();
        shown = null;
        StatusText.Visibility = Visibility.Collapsed;
    }

    /// <summary>Shows a status line.</summary>
    private void Say(string text)
    {
        StatusText.Text = text;
        StatusText.Visibility = Visibility.Visible;
    }

    /// <summary>Draws the last frame the decoder read; a frame arriving while one is drawn is skipped, not queued.</summary>
    private void OnPreviewed(Windows.Graphics.Imaging.SoftwareBitmap frame)
    {
        // Each copy arrives owned by the panel, so a skipped frame must be disposed here.
        if (previewBusy) { frame.Dispose(); return; }
        previewBusy = true;
        // TryEnqueue returns false when the queue is shutting down. The flag is cleared anyway, or
        // no preview would draw again.
        if (!ui.TryEnqueue(async () =>
        {
            try
            {
                if (!running) return;
                // The source is created lazily because Stop disposes it.
                shown ??= new SoftwareBitmapSource();
                Preview.Source = shown;
                await shown.SetBitmapAsync(frame);
            }
            catch (Exception)
            {
            }
            finally
            {
                frame.Dispose();
                previewBusy = false;
            }
        }))
        {
            frame.Dispose();
            previewBusy = false;
        }
    }

    /// <summary>Offers a decoded text to the page; refuses it with its own words.</summary>
    private void OnRead(string text) =>
        ui.TryEnqueue(() =>
        {
            if (!running) return;
            var accepted = Accepts(text);
            if (accepted is not null)
            {
                // Stopping first clears running, so codes queued from later frames are ignored.
                Stop();
                Scanned?.Invoke(accepted);
                return;
            }
            // A refused code repeats on every frame, so only a change of code rewrites the status.
            if (text != lastRefused)
            {
                lastRefused = text;
                Say(NotAccepted);
            }
        });

    /// <summary>Stops on a lost camera and says why.</summary>
    private void OnLost(CameraProblem problem) =>
        ui.TryEnqueue(() =>
        {
            if (!running) return;
            Stop();
            // Say comes after Stop because Stop hides the status line.
            Say(ScanWording.For(problem));
        });
}
