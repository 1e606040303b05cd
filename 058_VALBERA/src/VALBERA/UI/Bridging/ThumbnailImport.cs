using System;
using System.Threading.Tasks;
using Windows.Storage;

namespace VALBERA.UI.Bridging
{
    /// <summary>
    /// One shared body to the platform's gif-thumbnail PNG.
    /// The core's gif thumbnailer is path-based, so it handles the gif
    /// directly. Other images are decoded first into the same 96x96
    /// center-cover PNG contract.
    /// </summary>
    internal static class ThumbnailImport
    {
        internal static async Task<byte[]> CreateAsync(string storageRoot, string imagePath)
        {
            var file = await StorageFile.GetFileFromPathAsync(imagePath);
            // 64 * 1024 = 65536 bytes. The same limit is passed to both core thumbnailers.
            const int thumbnailMax = 64 * 1024;
            // The choice is made by extension, case-insensitively, so ".GIF" takes the path-based
            // route. GIF content under another extension goes through the decoder.
            if (file.FileType.Equals(".gif", StringComparison.OrdinalIgnoreCase))
                return CoreClient.RequireForProcess().GifThumbFromPath(
                    imagePath, (await file.GetBasicPropertiesAsync()).Size, thumbnailMax);
            // int.MaxValue / 4 is 536870911 and is passed as the source limit for each dimension.
            // The output is 96x96, center-cropped by UniformToFill.
            var decoded = await new ImagePreviewDecoder().DecodeAsync(
                imagePath, int.MaxValue / 4, int.MaxValue / 4, 96, 96,
                Microsoft.UI.Xaml.Media.Stretch.UniformToFill);
            return CoreClient.RequireForProcess().ImageToGifThumb(
                decoded.Pixels, decoded.PixelWidth, decoded.PixelHeight,
                thumbnailMax);
        }
    }
}
