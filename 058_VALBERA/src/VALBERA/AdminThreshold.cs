using System.Globalization;
namespace Valbera
{
    /// <summary>
    /// Which numbers are a usable group admin threshold, and what setting one to a particular number does.
    /// </summary>
    internal static class AdminThreshold
    {
        /// <summary>
        /// What the group page says once the group has admins and ordinary members.
        /// </summary>
        internal const string ThisGroupHasAdminsAndOrdinaryMembers = "This group has admins and ordinary members, and keeps them for good. People added from now on are ordinary members; an admin can make them admins. Changing the number does not change anyone's role.";
        /// <summary>The number to send, or null where there is nothing new to send, because the box isn't a number or wouldn't change anything.</summary>
        public static uint? Value(string text, uint? current)
        {
            // NumberStyles.None accepts digits only, so "+3", "3.0" and "1,000" are refused. Zero
            // is refused too, and anything above uint.MaxValue fails to parse.
            if (!uint.TryParse(text.Trim(), NumberStyles.None, null, out var value) || value < 1)
                return null;
            // With no current value, any valid number counts as new. For example, current 3 and
            // "3" gives null, while "4" gives 4.
            return value == current ? null : value;
        }
        /// <summary>
        /// Whether setting the threshold to this number makes the group's admins and ordinary members distinct now,
        /// where they aren't already: that happens when the group already has at least that many members.
        /// </summary>
        public static bool TurnsRolesOn(uint threshold, int memberCount, bool rolesDistinct)
        => !rolesDistinct && threshold <= memberCount;
        /// <param name="memberCount">How many people are in the group now.</param>
        public static string Explanation(uint threshold, int memberCount, bool rolesDistinct)
        => rolesDistinct
            ? ThisGroupHasAdminsAndOrdinaryMembers
            : "Everyone in the group is an admin until it has " + threshold + " people. It has " + memberCount +
              ". Then everyone already in it stays an admin, and people added after that are ordinary members. " +
              "Setting the number to " + memberCount + " or less turns this on now. Once on, it can't be turned off.";
    }
}
