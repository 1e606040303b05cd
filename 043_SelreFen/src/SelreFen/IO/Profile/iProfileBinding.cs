namespace SelreFen.IO.Profile
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// for config bind
    /// </summary>
    public class iProfileBinding : Attribute
    {
    }
}
