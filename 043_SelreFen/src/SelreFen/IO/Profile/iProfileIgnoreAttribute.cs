/*
 * Excludes a property from iProfile's recursive load and save.
 */
using System;

namespace SelreFen.IO.Profile
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property,
        AllowMultiple=false, Inherited=true)]
    public class iProfileIgnoreAttribute : Attribute
    {
    }
}
