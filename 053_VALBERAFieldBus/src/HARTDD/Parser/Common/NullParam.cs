/*
 * Represents a parameter with no data: serializing yields null, parsing ignores its input, and
 * every text form is empty.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    using System;
    /// <summary>
    /// 一个没有数据的NULL参数
    /// </summary>
    public class NullParam : Param
    {
        /// <summary>
        /// The size argument is ignored and 1 is passed to the base constructor instead; bn is then
        /// set to 0.
        /// </summary>
        public NullParam(string name, string label, ushort size, StoreType storeage)
            : base(name, label, 1, storeage)
        {
            bn = 0;
        }

        public override byte[] ToBigEndianBytes()
        {
            return null;
        }

        public override byte[] ToBigEndianBytes(object valObj)
        {
            return null;
        }

        /// <summary>
        /// Returns 1 without reading bigEndianBytes or startIndex, so even a null array passes
        /// through.
        /// </summary>
        public override int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            return 1;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        public override string ToString(string format)
        {
            return string.Empty;
        }

        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return string.Empty;
        }
    }
}
