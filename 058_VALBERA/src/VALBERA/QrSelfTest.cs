/*
 * Checks the QR round trip without a camera. Frame draws each sample text into a synthetic BGRA
 * picture, and the picture must decode back to exactly the same string. A flat grey frame must
 * then decode to nothing. Frame reuses QrMatrix.Modules and QuietModules, so it checks the same
 * grid the view draws.
 */
namespace Valbera;

internal static class QrSelfTest
{
    internal const string Argument = "--self-test-qr";

    public static bool Passes()
    {
        foreach (var text in Texts)
        {
            var (pixels, width, height) = Frame(text);

            if (QrDecoder.Read(pixels, width, height) != text) return false;
        }

        var blank = new byte[320 * 240 * 4];

        Array.Fill(blank, (byte)200);

        return QrDecoder.Read(blank, 320, 240) is null;
    }

    internal static (byte[] Pixels, int Width, int Height) Frame(
        string text, int module = 6, int offsetX = 37, int offsetY = 23)
    {
        var matrix = QrMatrix.Modules(text);

        // Pixel side of the code including its quiet zone. A 25-module symbol at the default 6
        // pixels gives 198, so with the default offsets the frame is 285 by 251.
        var grid = (matrix.Length + 2 * QrMatrix.QuietModules) * module;

        var width = grid + offsetX + 50;

        var height = grid + offsetY + 30;

        var pixels = new byte[width * height * 4];

        for (var y = 0; y < height; y++)
        {
            for (var x = 0; x < width; x++)
            {
                var inside = x >= offsetX && x < offsetX + grid
                    && y >= offsetY && y < offsetY + grid;

                var dark = false;

                if (inside)
                {
                    var moduleX = (x - offsetX) / module - QrMatrix.QuietModules;

                    var moduleY = (y - offsetY) / module - QrMatrix.QuietModules;

                    dark = moduleX >= 0 && moduleY >= 0
                        && moduleX < matrix.Length && moduleY < matrix.Length
                        && matrix[moduleY][moduleX];
                }

                // Dark modules are black, light modules and the quiet zone are white, and the
                // margin outside the code is mid grey, so the reader has to find a code that is
                // off-centre and does not fill the frame.
                var shade = (byte)(inside ? (dark ? 0 : 255) : 128);

                var offset = (y * width + x) * 4;

                pixels[offset] = pixels[offset + 1] = pixels[offset + 2] = shade;

                pixels[offset + 3] = 255;
            }
        }

        return (pixels, width, height);
    }

    private static readonly string[] Texts =
    {
        "valbera://link/AbCdEf0123456789-_AbCdEf0123456789-_AbCdEf0123456789-_",

        "valbera://invite/AbCdEf0123456789-_AbCdEf0123456789-_AbCdEf0123456789-_",
    };
}
