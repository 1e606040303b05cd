namespace SelreFen.Application.Core
{
    /// <summary>
    /// Who asks for a factory restore; an application restores what that role may reset.
    /// </summary>
    public enum Roles
    {
        User = 0,
        Service,
        Manufacturer,
    }
}
