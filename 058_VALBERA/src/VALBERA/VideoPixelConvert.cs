using System;

namespace Valbera;

/// <summary>
/// The two pixel formats the call video core speaks, converted directly between: BGRA8 for
/// the HoloLens's Direct3D path, whose D3D11 video processor outputs 32-bit ARGB
/// (CALL_VIDEO_PLAN section 8.1, pin 7), and NV12 for the desktop's encoder-input path and
/// the bytes the core encrypts. No off-by-one assumptions: the sender converts the
/// framework deinterleaving order to lowercase <c>nv12</c> once, at the boundary
/// (section 3 item 7).
/// </summary>
internal static class VideoPixelConvert
{
    /// <summary>
    /// Converts tightly packed BGRA8 (blue, green, red, alpha byte order) to tightly
    /// packed Y plane followed by interleaved UV chroma, all 4:2:0, full width and height
    /// required because of the 2x2 subsampling. Luma uses limited range, 16..235; chroma
    /// uses 16..240. This is the ITU-R BT.601 studio swing.
    /// </summary>
    public static bool TryBgra32ToNv12(
        ReadOnlySpan<byte> bgra,
        int width,
        int height,
        Span<byte> nv12,
        int bgraStride = 0)
    {
        // The size is checked before any index. Odd, non-positive or oversized dimensions are
        // refused here.
        if (CallVideoFormat.CheckedNv12ByteLength(width, height) is not { } needed)
        {
            return false;
        }
        if (nv12.Length < needed)
        {
            return false;
        }
        // Computed as long so width * 4 and the products below cannot wrap.
        var tightRow = width * 4L;
        // A stride of 0 means tightly packed rows.
        var stride = bgraStride == 0 ? tightRow : bgraStride;
        if (stride < tightRow)
        {
            return false;
        }
        // The last row needs only its pixels, not a full stride. At 640x360 with stride 2560 that
        // is 359 * 2560 + 2560 = 921,600 bytes.
        if ((height - 1) * stride + tightRow > bgra.Length)
        {
            return false;
        }
        var rowStride = (int)stride;
        // The chroma plane starts right after luma, at 640 * 360 = 230,400 for the target size.
        var uvPlaneOffset = width * height;

        // Luma, one output row per loop iteration.
        for (var row = 0; row < height; row++)
        {
            var srcRow = row * rowStride;
            var dstRow = row * width;
            for (var col = 0; col < width; col++)
            {
                var px = srcRow + col * 4;
                int b = bgra[px];
                int g = bgra[px + 1];
                int r = bgra[px + 2];
                // BT.601 in 8-bit fixed point, with 128 added before the shift to round. White
                // gives 219 + 16 = 235 and black gives 16.
                var y = ((66 * r + 129 * g + 25 * b + 128) >> 8) + 16;
                nv12[dstRow + col] = (byte)Math.Clamp(y, 16, 235);
            }
        }

        // One chroma sample per 2x2 block, averaged rounded: BT.601 U/V from the block-mean
        // red, green and blue, each in 16..240.
        for (var row = 0; row < height; row += 2)
        {
            var srcRow0 = row * rowStride;
            // Row + 1 always exists because height is even.
            var srcRow1 = (row + 1) * rowStride;
            // Each chroma row is width bytes, holding width / 2 U,V pairs.
            var uvRow = uvPlaneOffset + (row >> 1) * width;
            for (var col = 0; col < width; col += 2)
            {
                var p00 = srcRow0 + col * 4;
                var p01 = p00 + 4;
                var p10 = srcRow1 + col * 4;
                var p11 = p10 + 4;
                // Adding 2 before the shift by 2 rounds the mean of the four pixels to nearest.
                int b = (bgra[p00] + bgra[p01] + bgra[p10] + bgra[p11] + 2) >> 2;
                int g = (bgra[p00 + 1] + bgra[p01 + 1] + bgra[p10 + 1] + bgra[p11 + 1] + 2) >> 2;
                int r = (bgra[p00 + 2] + bgra[p01 + 2] + bgra[p10 + 2] + bgra[p11 + 2] + 2) >> 2;
                // For a grey pixel (r = g = b) the coefficients cancel, so U and V are both 128.
                var u = ((-38 * r - 74 * g + 112 * b + 128) >> 8) + 128;
                var v = ((112 * r - 94 * g - 18 * b + 128) >> 8) + 128;
                // U sits at the even byte of each pair and V at the odd byte.
                nv12[uvRow + col] = (byte)Math.Clamp(u, 16, 240);
                nv12[uvRow + col + 1] = (byte)Math.Clamp(v, 16, 240);
            }
        }
        return true;
    }

    /// <summary>
    /// Converts laid-out NV12 (Y plane then interleaved UV plane, each row of each plane
    /// separately strided) back to tightly packed BGRA8. Limited-range BT.601, the
    /// Windows frame server's own convention, so a round trip through NV12 loses only
    /// chroma quantisation, not luma: <c>Bgra32ToNv12</c> and this centre a neutral grey
    /// on the same value.
    /// </summary>
    public static bool TryNv12ToBgra32(
        ReadOnlySpan<byte> nv12,
        int width,
        int height,
        Span<byte> bgra,
        int yStride = 0,
        int uvStride = 0,
        int uvPlaneOffset = 0)
    {
        // Both checks are needed: NV12 requires even sizes, and the BGRA length sizes the
        // destination.
        if (CallVideoFormat.CheckedNv12ByteLength(width, height) is null
            || CallVideoFormat.CheckedBgraByteLength(width, height) is not { } needed)
        {
            return false;
        }
        if (bgra.Length < needed)
        {
            return false;
        }
        var ySt = yStride == 0 ? (long)width : yStride;
        // A UV stride of 0 follows the Y stride.
        var uvSt = uvStride == 0 ? ySt : uvStride;
        if (ySt < width || uvSt < width)
        {
            return false;
        }
        var tightYPlane = ySt * height;
        // An offset of 0 places the UV plane directly after the Y rows.
        var uvOffset = uvPlaneOffset == 0 ? tightYPlane : uvPlaneOffset;
        if (uvOffset < tightYPlane)
        {
            return false;
        }
        // Only the last row of each plane needs just width bytes. The UV plane has height / 2
        // rows.
        var lastYRow = (height - 1) * ySt + width;
        var lastUvRow = uvOffset + ((height >> 1) - 1) * uvSt + width;
        if (lastYRow > nv12.Length || lastUvRow > nv12.Length)
        {
            return false;
        }
        var yRow = (int)ySt;
        var uvRow = (int)uvSt;
        var uvStart = (int)uvOffset;

        for (var row = 0; row < height; row++)
        {
            var srcYRow = row * yRow;
            var srcUvRow = uvStart + (row >> 1) * uvRow;
            var dstRow = row * width * 4;
            for (var col = 0; col < width; col++)
            {
                int y = nv12[srcYRow + col] - 16;
                // Columns 2k and 2k + 1 share the pair that starts at the even column.
                var uvIndex = srcUvRow + (col & ~1);
                int u = nv12[uvIndex] - 128;
                int v = nv12[uvIndex + 1] - 128;
                // 298 / 256 stretches 16..235 to 0..255. With Y = 235 and neutral chroma, (219 *
                // 298 + 128) >> 8 = 255.
                var prod = 298 * y;
                var r = (prod + 409 * v + 128) >> 8;
                var g = (prod - 100 * u - 208 * v + 128) >> 8;
                var b = (prod + 516 * u + 128) >> 8;
                var px = dstRow + col * 4;
                bgra[px] = (byte)Math.Clamp(b, 0, 255);
                bgra[px + 1] = (byte)Math.Clamp(g, 0, 255);
                bgra[px + 2] = (byte)Math.Clamp(r, 0, 255);
                // NV12 carries no alpha, so every pixel comes out opaque.
                bgra[px + 3] = 255;
            }
        }
        return true;
    }

    /// <summary>
    /// Nearest-neighbour BGRA resampling into a caller-owned destination buffer, so the
    /// hot capture path does not allocate a new array for every frame.
    /// </summary>
    public static bool TryResizeBgra32(
        ReadOnlySpan<byte> src,
        int srcWidth,
        int srcHeight,
        int srcStride,
        Span<byte> dst,
        int dstWidth,
        int dstHeight)
    {
        // Both sizes are checked before any index.
        if (CallVideoFormat.CheckedBgraByteLength(srcWidth, srcHeight) is null
            || CallVideoFormat.CheckedBgraByteLength(dstWidth, dstHeight) is not { } needed)
        {
            return false;
        }
        if (dst.Length < needed)
        {
            return false;
        }
        var tightRow = srcWidth * 4L;
        var stride = srcStride == 0 ? tightRow : srcStride;
        if (stride < tightRow)
        {
            return false;
        }
        // The last source row needs only its pixels, as in TryBgra32ToNv12.
        if ((srcHeight - 1) * stride + tightRow > src.Length)
        {
            return false;
        }
        var rowStride = (int)stride;

        // Same size: one row copy each, no per-pixel arithmetic. This is what
        // every capture source produces, since they all target the fixed 640x360.
        if (srcWidth == dstWidth && srcHeight == dstHeight)
        {
            for (var row = 0; row < dstHeight; row++)
            {
                src.Slice(row * rowStride, dstWidth * 4).CopyTo(dst.Slice(row * dstWidth * 4, dstWidth * 4));
            }
            return true;
        }

        for (var y = 0; y < dstHeight; y++)
        {
            // Floor mapping never reaches srcHeight. For 1280 to 640 rows, row y reads source row
            // 2y.
            var srcY = (int)((long)y * srcHeight / dstHeight);
            var srcRow = srcY * rowStride;
            var dstRow = y * dstWidth * 4;
            for (var x = 0; x < dstWidth; x++)
            {
                var srcX = (int)((long)x * srcWidth / dstWidth);
                var srcPx = srcRow + srcX * 4;
                var dstPx = dstRow + x * 4;
                dst[dstPx] = src[srcPx];
                dst[dstPx + 1] = src[srcPx + 1];
                dst[dstPx + 2] = src[srcPx + 2];
                dst[dstPx + 3] = 255;
            }
        }
        return true;
    }
}
