/*
 * Marks a class for iProfile's static Load and Save and can name its section; when none is given,
 * the class's type name is used.
 */
using System;

namespace SelreFen.IO.Profile
{
    [AttributeUsage(AttributeTargets.Class)]
    public class iProfileContractAttribute : Attribute
    {
        string _Section = string.Empty;
        public string Section
        {
            get { return this._Section; }
        }

        public iProfileContractAttribute() 
        { 
        
        }
        public iProfileContractAttribute(string section)
        {
            _Section = section;
        }
    }
}
