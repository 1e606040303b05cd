namespace Valbera;

/// <summary>The app's name where it names itself to others, such as a request's User-Agent.</summary>
internal static class ApplicationId
{
    public const string Name = "VALBERA";
}
