/*
 * Turns text into a QR image for display and reads a QR payload back out of an image file.
 * Rendering goes from QRCoder PNG bytes to a XAML bitmap. Decoding loads the file with
 * System.Drawing, feeds its luminance to the ZXing QR reader, and reports any failure as null.
 */
using System.IO;
using System.Linq;
using Microsoft.UI.Xaml.Media.Imaging;
using QRCoder;
using Windows.Storage.Search;
using ZXing.Windows.Compatibility;
using uniffi.valbera_ffi;
using BinaryBitmap = ZXing.BinaryBitmap;
using GlobalHistogramBinarizer = ZXing.Common.GlobalHistogramBinarizer;
using HybridBinarizer = ZXing.Common.HybridBinarizer;

namespace VALBERA.UI.Bridging
{
    /// <summary>QR rendering and decoding.</summary>
    public static class QrCode
    {
        /// <summary>Rendered black on white, 8 pixels per module.</summary>
        public static BitmapSource Render(string text)
        {
            // Uses error-correction level M and 8 pixels per module, and produces PNG-encoded
            // bytes rather than a bitmap.
            var bytes = QRCoder.PngByteQRCodeHelper.GetQRCode(
                text, QRCoder.QRCodeGenerator.ECCLevel.M, 8);
            return PngDecoder.BitmapSourceFromPng(bytes);
        }

        /// <summary>
        /// Payload from a QR image, or null when no readable QR is found.
        /// Decoded offline with ZXing.
        /// </summary>
        public static string? DecodeFromGalleryAsync(string storageRoot, string imagePath)
        {
            return DecodeWithZxing(imagePath);
        }

        private static string? DecodeWithZxing(string imagePath)
        {
            try
            {
                using var stream = File.OpenRead(imagePath);
                using var bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream);
                var luminance = new BitmapLuminanceSource(bitmap);
                var reader = new ZXing.QrCode.QRCodeReader();
                // The global histogram binarizer runs only when the hybrid pass returns null, and
                // both passes share one luminance source.
                var result = reader.decode(new BinaryBitmap(new HybridBinarizer(luminance)))
                    ?? reader.decode(new BinaryBitmap(new GlobalHistogramBinarizer(luminance)));
                return result?.Text;
            }
            catch
            {
                // Any exception, whether from a missing file or an image System.Drawing cannot
                // load, gives the same null as an image with no QR code.
                return null;
            }
        }
    }
}
