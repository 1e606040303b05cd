/*
 * Tags a field or property with the key, and optionally the section, it maps to in a profile. Both
 * start as empty strings, so an unset one reads as empty, not null.
 */
namespace SelreFen.IO.Profile
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Each member takes at most one, and derived members inherit it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
    public class iProfileKeyAttribute : Attribute
    {
        private string key = string.Empty;
        private string section = string.Empty;

        public string Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }

        public string Section
        {
            get
            {
                return this.section;
            }
            set
            {
                this.section = value;
            }
        }
    }
}
