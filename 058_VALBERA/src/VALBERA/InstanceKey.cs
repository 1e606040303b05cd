using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Valbera;

/// <summary>
/// Derives the named-mutex instance key from a data directory, WITHOUT touching the
/// platform ApplicationData API.
/// </summary>
internal static class InstanceKey
{
    /// <summary>
    /// The contracted key for this profile: stable across launches of the same profile
    /// (so activation and the single-instance mutex observe one identity, INV-D6) and
    /// distinct across the deliberately separate LRS profiles (INV-D7, INV-D5's argv-only
    /// selection). A settings refusal maps to its own constant, so in every failure mode
    /// both the activating and the activated instance derive the same refused key, which
    /// disables cross-instance activation handling without needing the active path. An
    /// empty custom path cannot carry the refusal: DevOverrides.Load collapses it to
    /// absent, so the remaining identical-key route (two instances that were each
    /// launched with no custom path at all) is the documented residual.
    /// </summary>
    public static string For(DevOverrides profile) =>
        profile.Refusal is not null ? "valbera-refused-settings" : For(profile.DataDir);

    /// <summary>SHA-256 of the trim-separated, uppercase, absolute path, first 16 bytes hex.</summary>
    public static string For(string dataDir)
    {
        // GetFullPath resolves relative paths, and the trailing separator is trimmed so "C:\p\"
        // and "C:\p" give one key. Uppercasing matches Windows' case-insensitive paths.
        string trimmed = Path.TrimEndingDirectorySeparator(Path.GetFullPath(dataDir))
            .ToUpperInvariant();
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(trimmed));
        // The first 16 of SHA-256's 32 bytes give 32 lowercase hex characters, so every key is
        // "valbera-" plus 32 characters.
        return "valbera-" +
            Convert.ToHexString(hash[..16]).ToLowerInvariant();
    }
}
