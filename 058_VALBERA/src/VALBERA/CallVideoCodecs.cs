/*
 * Converts CallVideoCodec values to their wire names and to the FFI enum, and converts the FFI
 * enum back. Any value other than H264 or AV1 throws ArgumentOutOfRangeException. A capabilities
 * record holds local AV1 encode and decode support, chooses the codec list to advertise, and
 * converts to the FFI capabilities type.
 */
using System;
using System.Collections.Generic;
using uniffi.valbera_ffi;

namespace Valbera;

internal static class CallVideoCodecExtensions
{
    /// <summary>
    /// Wire names match the strings in the advertised name lists below.
    /// </summary>
    public static string ToWireName(this CallVideoCodec codec) => codec switch
    {
        CallVideoCodec.H264 => "h264",
        CallVideoCodec.Av1 => "av1",
        _ => throw new ArgumentOutOfRangeException(nameof(codec), codec, "Unsupported call video codec."),
    };

    public static FfiVideoCodec ToFfi(this CallVideoCodec codec) => codec switch
    {
        CallVideoCodec.H264 => FfiVideoCodec.H264,
        CallVideoCodec.Av1 => FfiVideoCodec.Av1,
        _ => throw new ArgumentOutOfRangeException(nameof(codec), codec, "Unsupported call video codec."),
    };

    public static CallVideoCodec ToCallVideoCodec(this FfiVideoCodec codec) => codec switch
    {
        FfiVideoCodec.H264 => CallVideoCodec.H264,
        FfiVideoCodec.Av1 => CallVideoCodec.Av1,
        _ => throw new ArgumentOutOfRangeException(nameof(codec), codec, "Unsupported FFI video codec."),
    };
}

internal readonly record struct CallVideoCodecCapabilities(
    bool CanEncodeAv1,
    bool CanDecodeAv1)
{
    /// <summary>
    /// The static arrays are shared by every instance and list AV1 ahead of H264 when both are
    /// offered.
    /// </summary>
    private static readonly CallVideoCodec[] H264OnlyCodecs = [CallVideoCodec.H264];
    private static readonly CallVideoCodec[] Av1AndH264Codecs = [CallVideoCodec.Av1, CallVideoCodec.H264];
    private static readonly string[] H264OnlyCodecNames = ["h264"];
    private static readonly string[] Av1AndH264CodecNames = ["av1", "h264"];

    public static CallVideoCodecCapabilities H264Only { get; } = new(
        CanEncodeAv1: false,
        CanDecodeAv1: false);

    /// <summary>
    /// Full AV1 requires both directions; encode-only or decode-only support leaves this false.
    /// </summary>
    public bool SupportsFullAv1 => CanEncodeAv1 && CanDecodeAv1;

    /// <summary>
    /// Only decoding decides what is advertised: with CanEncodeAv1 true and CanDecodeAv1 false, the
    /// list is just H264.
    /// </summary>
    public IReadOnlyList<CallVideoCodec> AdvertisedCodecs =>
        CanDecodeAv1 ? Av1AndH264Codecs : H264OnlyCodecs;

    public IReadOnlyList<string> AdvertisedCodecNames =>
        CanDecodeAv1 ? Av1AndH264CodecNames : H264OnlyCodecNames;

    public FfiVideoCodecCapabilities ToFfi() => new(
        CanEncodeAv1,
        CanDecodeAv1);

    public override string ToString() =>
        $"CallVideoCodecCapabilities(encodeAv1={CanEncodeAv1}, decodeAv1={CanDecodeAv1})";
}
