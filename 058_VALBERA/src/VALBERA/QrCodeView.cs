/*
 * Turns text into a QR symbol drawn as a WinUI control, and reads QR text back from raw BGRA
 * pixels. QrMatrix gets the module grid from QRCoder at error-correction level M and strips the
 * library's border. QrCodeView.Show merges dark modules into rectangles inside one Path, which a
 * Viewbox scales to QrMatrix.DisplaySize. QrDecoder wraps a ZXing reader limited to QR codes. The
 * view and DisplaySize both count QuietModules of light margin on every side.
 */
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using QRCoder;
using Windows.Foundation;
using ZXing;

namespace Valbera;

public sealed class QrCodeView : UserControl
{
    public QrCodeView()
    {
        HorizontalAlignment = HorizontalAlignment.Left;

        IsTabStop = false;
    }

    internal void Show(string text, string name)
    {
        var modules = QrMatrix.Modules(text);

        // Side of the drawn square in module units: the symbol plus a quiet zone on both sides, so
        // a 25-module symbol gives 33.
        var grid = modules.Length + 2 * QrMatrix.QuietModules;

        var size = QrMatrix.DisplaySize(modules.Length);

        var data = new GeometryGroup { FillRule = FillRule.Nonzero };

        for (var y = 0; y < modules.Length; y++)
        {
            for (var x = 0; x < modules.Length; x++)
            {
                if (!modules[y][x])
                {
                    continue;
                }

                // Merges a horizontal run of dark modules into one rectangle. With dark modules at
                // x 3, 4 and 5, start stays 3 and x ends at 5, so a rectangle 3 wide is added at x
                // 7. The for loop then resumes at 6, which is light or past the edge.
                var start = x;

                while (x + 1 < modules.Length && modules[y][x + 1]) x++;

                // QuietModules shifts each run past the quiet zone.
                data.Children.Add(new RectangleGeometry
                {
                    Rect = new Rect(start + QrMatrix.QuietModules, y + QrMatrix.QuietModules, x - start + 1, 1),
                });
            }
        }

        // The white Border fills the quiet-zone area the Path leaves empty, so the code keeps a
        // light margin on any page background. The Viewbox scales the grid-sized Path uniformly to
        // the DisplaySize square.
        var content = new Border
        {
            Background = new SolidColorBrush(Colors.White),

            Child = new Viewbox
            {
                Width = size,

                Height = size,

                Stretch = Stretch.Uniform,

                Child = new Microsoft.UI.Xaml.Shapes.Path
                {
                    Width = grid,

                    Height = grid,

                    Fill = new SolidColorBrush(Colors.Black),

                    Data = data,
                },
            },
        };

        Content = content;

        AutomationProperties.SetName(content, name);

        AutomationProperties.SetLocalizedControlType(content, "QR code");

        AutomationProperties.SetAccessibilityView(content, AccessibilityView.Content);
    }
}

internal static class QrDecoder
{
    public static string? Read(byte[] bgra, int width, int height)
    {
        var reader = new BarcodeReaderGeneric
        {
            AutoRotate = true,

            Options = new ZXing.Common.DecodingOptions
            {
                PossibleFormats = [BarcodeFormat.QR_CODE],

                TryHarder = true,

                TryInverted = true,
            }
        };

        // ZXing's Decode returns null when it finds no code, so Read yields null for such a frame.
        return reader
            .Decode(new RGBLuminanceSource(
                bgra,

                width,

                height,

                RGBLuminanceSource.BitmapFormat.BGRA32))
            ?.Text;
    }
}

internal static class QrMatrix
{
    private const int LibraryQuietZone = 4;

    public const int QuietModules = 4;

    public const double TargetDisplaySize = 280;

    public const double MaxDisplaySize = 280;

    public const double MinModuleSize = 2;

    /// <summary>
    /// Picks a whole number of pixels per module, at least MinModuleSize, then caps the square at
    /// MaxDisplaySize. For 25 modules the grid is 33, floor(280/33) = 8, and the size is 264. For
    /// 177 modules the grid is 185, the module size is raised to 2, and 370 is capped to 280.
    /// </summary>
    public static double DisplaySize(int moduleCount)
    {
        var gridSize = moduleCount + 2 * QuietModules;

        var moduleSize = Math.Max(MinModuleSize, Math.Floor(TargetDisplaySize / gridSize));

        return Math.Min(MaxDisplaySize, gridSize * moduleSize);
    }

    public static bool[][] Modules(string text)
    {
        using var generator = new QRCodeGenerator();

        using var data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.M);

        var side = data.ModuleMatrix.Count - 2 * LibraryQuietZone;

        return data.ModuleMatrix
            .Skip(LibraryQuietZone)
            .Take(side)
            .Select(row => row.Cast<bool>().Skip(LibraryQuietZone).Take(side).ToArray())
            .ToArray();
    }

    public static string Picture(bool[][] modules) =>
        string.Join("\n", modules.Select(row => new string(
            row.Select(dark => dark ? '#' : '.').ToArray())));
}
