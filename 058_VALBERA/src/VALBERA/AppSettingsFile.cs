using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Valbera;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(AppSettings))]
internal partial class AppSettingsJsonContext : JsonSerializerContext
{
}

/// <summary>
/// Reads and writes the app's user settings file (<c>app-settings.json</c> in the data folder).
/// Parse/Serialize use a source-generated serializer context.
/// </summary>
internal static class AppSettingsFile
{
    public const string FileName = "app-settings.json";

    /// <summary>Parses settings JSON; unparseable or missing input yields defaults.</summary>
    public static AppSettings Parse(string json)
    {
        if (string.IsNullOrWhiteSpace(json)) return new AppSettings();
        try
        {
            // The literal JSON null deserializes to null rather than throwing.
            return JsonSerializer.Deserialize(json, AppSettingsJsonContext.Default.AppSettings)
                   ?? new AppSettings();
        }
        catch (JsonException)
        {
            // Corrupt file: fall back to defaults so the app still starts.
            return new AppSettings();
        }
    }

    public static string Serialize(AppSettings settings) =>
        JsonSerializer.Serialize(settings, AppSettingsJsonContext.Default.AppSettings);

    public static AppSettings Load(string dataDir)
    {
        try
        {
            // A missing file or folder throws an IOException subclass, so a first run gets
            // defaults from the catch below.
            return Parse(File.ReadAllText(Path.Combine(dataDir, FileName)));
        }
        catch (IOException)
        {
            return new AppSettings();
        }
        catch (UnauthorizedAccessException)
        {
            return new AppSettings();
        }
    }

    /// <summary>Persists settings via a temp file + rename, so a crash mid-write can't truncate.</summary>
    public static void Save(string dataDir, AppSettings settings)
    {
        Directory.CreateDirectory(dataDir);
        string path = Path.Combine(dataDir, FileName);
        string tmp = path + ".tmp";
        // Write failures here reach the caller.
        File.WriteAllText(tmp, Serialize(settings));
        // The old file is replaced only after the new content is fully written, so a crash leaves
        // either the old or the new settings, not a half-written file.
        File.Move(tmp, path, overwrite: true);
    }
}
