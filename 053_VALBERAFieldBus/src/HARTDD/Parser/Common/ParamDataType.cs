namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// How a parameter's bytes are read: HART sends every value big-endian.
    /// </summary>
    public enum ParamDataType : byte
    {
        /// <summary>An unsigned integer of 1 to 8 bytes.</summary>
        Unsigned = 0,
        /// <summary>A signed integer of 1 to 8 bytes.</summary>
        Integer,
        /// <summary>An IEEE 754 float (4 bytes) or double (8 bytes).</summary>
        Float,
        /// <summary>Latin-1 text padded with spaces to the parameter's size.</summary>
        Ascii,
        /// <summary>An unsigned code whose texts the parameter's Tables give.</summary>
        Enum,
        /// <summary>HART packed ASCII: four 6-bit characters in three bytes (tag, descriptor, message).</summary>
        PackedAscii,
        /// <summary>A HART date: day, month, year less 1900, one byte each.</summary>
        Date,
    }
}
