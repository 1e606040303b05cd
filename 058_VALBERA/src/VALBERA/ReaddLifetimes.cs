/*
 * Offered re-add code lifetimes in minutes; DefaultIndex 2 selects 60, which is 3600 seconds.
 */
namespace Valbera;

internal static class ReaddLifetimes
{
    internal const int DefaultIndex = 2;

    internal static readonly uint[] Minutes = { 5, 15, 60, 360 };

    internal static ulong Seconds(int index) => ((ulong)Minutes[index]) * 60;
}
