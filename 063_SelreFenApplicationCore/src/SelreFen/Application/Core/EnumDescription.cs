using System;
using System.Reflection;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// Marks an enum value with a description, usually the key of its text in the string
    /// resources.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescription : Attribute
    {
        public EnumDescription(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }

        /// <summary>
        /// The description of an enum value; the value's name when it has none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            if (value == null)
                return string.Empty;
            // An enum can name one value twice; any of its names may carry the description.
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (!value.Equals(field.GetValue(null)))
                    continue;
                object[] attributes = field.GetCustomAttributes(typeof(EnumDescription), false);
                if (attributes.Length > 0)
                    return ((EnumDescription)attributes[0]).Description;
            }
            return value.ToString();
        }
    }

    /// <summary>
    /// The description as a call on the value (value.GetEnumDescription()), as the task forms
    /// read it.
    /// </summary>
    public static class EnumDescriptionExtension
    {
        public static string GetEnumDescription(this Enum value)
        {
            return EnumDescription.GetEnumDescription(value);
        }
    }
}
