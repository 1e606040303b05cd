/*
 * Text for a retry button and its retrying status.
 */
namespace Valbera;

public static class StartWording
{
    public const string TryingAgain = "Trying again…";
    public const string Retry = "Retry";
}
