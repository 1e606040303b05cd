/*
 * Switch contact status; Open is implicitly 0 and Closed is 1.
 */
namespace VALBERA.Documenting.Common
{
    public enum DISwitchStatus
    {
        Open,
        Closed
    }
}
