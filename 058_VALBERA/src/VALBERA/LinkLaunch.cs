namespace Valbera
{
    // Opening VALBERA on a device that has no identity is asking to link with
    // another.
    internal static class LinkLaunch
    {
        /// <summary>
        /// A device that already has an identity is never sent to join.
        /// </summary>
        public static LinkLaunchAction Decide(bool hasIdentity) =>
            hasIdentity ? LinkLaunchAction.AlreadySetUp : LinkLaunchAction.OpenJoin;
    }
}
