using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>The words of a group's shared files: names, sizes, notices and errors.</summary>
internal static class FilesWording
{
    /// <summary>Bytes in the largest unit that keeps the number at 1 or more: 1536 gives "1.5 KB".</summary>
    public static string FormatBytes(ulong bytes)
    {
        string[] units = ["bytes", "KB", "MB", "GB", "TB"];
        double value = bytes;
        var unit = 0;
        while (value >= 1024 && unit < units.Length - 1)
        {
            value /= 1024;
            unit++;
        }
        return unit == 0 ? $"{bytes} {(bytes == 1 ? "byte" : "bytes")}" : $"{value:0.#} {units[unit]}";
    }

    /// <summary>A file as a post's attachment shows it: name and size.</summary>
    public static string AttachmentChipLabel(FfiFileItem file) =>
        $"{file.Name} ({FormatBytes(file.TotalBytes)})";

    /// <summary>Null for a usable file or folder name, else what is wrong with it.</summary>
    public static string? ValidateItemName(string? name)
    {
        var trimmed = name?.Trim() ?? "";
        if (trimmed.Length == 0)
            return "Enter a name.";
        if (trimmed is "." or "..")
            return "That name can't be used.";
        if (trimmed.IndexOfAny(['/', '\\']) >= 0 || trimmed.Any(char.IsControl))
            return "A name can't contain / or \\.";
        return null;
    }

    /// <summary>The MIME type an upload is sent with when none is given, from the name's extension.</summary>
    public static string GuessMimeType(string name) =>
        System.IO.Path.GetExtension(name).ToLowerInvariant() switch
        {
            ".txt" => "text/plain",
            ".md" => "text/markdown",
            ".csv" => "text/csv",
            ".pdf" => "application/pdf",
            ".json" => "application/json",
            ".zip" => "application/zip",
            ".png" => "image/png",
            ".jpg" or ".jpeg" => "image/jpeg",
            ".gif" => "image/gif",
            ".webp" => "image/webp",
            ".mp3" => "audio/mpeg",
            ".mp4" => "video/mp4",
            ".docx" => "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ".xlsx" => "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            _ => "application/octet-stream",
        };

    public static string UploadedNotice(string name) => $"Uploaded {name}.";

    public static string SavedNotice(string name) => $"Saved {name}.";

    /// <summary>The new cap (null is no limit) and what lowering it removed from this PC.</summary>
    public static string CacheCapUpdatedNotice(ulong? maxBytes, FfiFileBlobEvictionStats stats)
    {
        var set = maxBytes is { } max ? $"Cache limit set to {FormatBytes(max)}." : "Cache limit removed.";
        return stats.EvictedBytes > 0
            ? $"{set} {FormatBytes(stats.EvictedBytes)} of cached files were removed from this PC."
            : set;
    }

    public static string FriendlyTransferError(Exception error) => ErrorText.For(error);

    /// <summary>The local cache limits the Files tab offers, in the order its box lists them; a
    /// null limit is none.</summary>
    public static IReadOnlyList<(string Label, ulong? MaxBytes)> CacheCapPresets { get; } =
    [
        ("No limit", null),
        ("250 MB", 250UL << 20),
        ("1 GB", 1UL << 30),
        ("5 GB", 5UL << 30),
        ("20 GB", 20UL << 30),
    ];

    /// <summary>The preset that is this limit, or -1 for a limit no preset names.</summary>
    public static int CacheCapPresetIndex(ulong? capBytes)
    {
        for (var i = 0; i < CacheCapPresets.Count; i++)
            if (CacheCapPresets[i].MaxBytes == capBytes) return i;
        return -1;
    }

    /// <summary>What this PC keeps cached for the group, against its limit.</summary>
    public static string CacheSummary(ulong cachedBytes, ulong? capBytes) => capBytes is { } cap
        ? $"{FormatBytes(cachedBytes)} of {FormatBytes(cap)} cached on this PC."
        : $"{FormatBytes(cachedBytes)} cached on this PC, with no limit.";

    /// <summary>How full the cache is, 0 to 100; null without a limit, where there is nothing to
    /// fill.</summary>
    public static double? CacheMeterPercent(ulong cachedBytes, ulong? capBytes) => capBytes is { } cap
        ? cap == 0 ? 100 : Math.Min(100, cachedBytes * 100.0 / cap)
        : null;

    /// <summary>Renaming, moving and deleting an item: its author's, or an admin's, and only where
    /// the group can be written to.</summary>
    public static bool CanManageItem(bool fromMe, bool isAdmin, bool canWrite) => canWrite && (fromMe || isAdmin);

    /// <summary>Why a download is held back: the file alone is over the cap, or it does not fit
    /// beside what is already cached.</summary>
    public static string DownloadCapWarning(FfiDownloadCapCheck check, string name)
    {
        var cap = check.CapBytes is { } c ? FormatBytes(c) : "no limit";
        return check.ExceedsCap
            ? $"{name} ({FormatBytes(check.RequestedBytes)}) is larger than the file cache limit ({cap})."
            : $"{name} ({FormatBytes(check.RequestedBytes)}) does not fit beside the {FormatBytes(check.CurrentBytes)} already cached (limit {cap}).";
    }

    /// <summary>The save picker's suggested name and the extension (with its dot) it offers, or
    /// null when the name has none.</summary>
    public static (string Suggested, string? Extension) SplitExportPickerName(string name)
    {
        var extension = System.IO.Path.GetExtension(name);
        var stem = System.IO.Path.GetFileNameWithoutExtension(name);
        return extension.Length > 1 && stem.Length > 0 ? (stem, extension) : (name, null);
    }

    public static string PickerError(Exception error, bool saving) =>
        (saving ? "The save dialog could not open: " : "The file dialog could not open: ") + error.Message;
}
