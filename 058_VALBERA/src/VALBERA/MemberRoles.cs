using uniffi.valbera_ffi;
namespace Valbera
{
    /// <summary>
    /// What a group page offers for one member: none until roles are in use, and even then not to anyone who
    /// isn't an admin, so the button is always one this device can actually do.
    /// </summary>
    internal static class MemberRoles
    {
        public static RoleChange Change(this Member member, bool viewerIsAdmin, bool rolesDistinct, int adminCount)
        {
            // A sole admin is offered no way to demote themselves, so this device can't leave the
            // group without an admin. An adminCount of 0 also gives None for oneself.
            if (!viewerIsAdmin || !rolesDistinct) return RoleChange.None;
            return member.Role == MemberRole.Admin
                ? (member.IsMe && adminCount <= 1 ? RoleChange.None : RoleChange.Demote)
                : RoleChange.Promote;
        }
    }
}
