using System;
using System.Collections.Generic;
using System.Text;

namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// A device parameter of a DD: its value is kept as the big-endian bytes the device sends,
    /// read as the parameter's data type. The commands of the DD that read and write it are
    /// linked to it when the DD is parsed.
    /// </summary>
    public class Param
    {
        /// <summary>The number of bytes the value takes in a command's data.</summary>
        protected int bn;

        /// <summary>The value as big-endian bytes.</summary>
        protected byte[] data;

        private object realValue;

        public Param(string name, string label, ushort size, StoreType storeage)
            : this(name, label, size, storeage, ParamDataType.Unsigned)
        {
        }

        public Param(string name, string label, ushort size, StoreType storeage, ParamDataType dataType)
        {
            Name = name;
            Label = label;
            Size = size;
            Store = storeage;
            DataType = dataType;
            bn = size;
            data = new byte[size];
            Status = ParamStatus.Initial;
        }

        public string Name { get; private set; }

        public string Label { get; private set; }

        public ushort Size { get; private set; }

        public StoreType Store { get; private set; }

        public ParamDataType DataType { get; private set; }

        public ParamStatus Status { get; set; }

        public bool IsGood
        {
            get { return Status == ParamStatus.Good; }
        }

        /// <summary>The texts of an enumerated parameter's codes; null for other types.</summary>
        public Dictionary<uint, string> Tables { get; set; }

        /// <summary>The DD command that reads this parameter in its reply.</summary>
        public HARTCommand ReadCommand { get; set; }

        /// <summary>The DD command that writes this parameter in its request.</summary>
        public HARTCommand WriteCommand { get; set; }

        /// <summary>The device whose parameter list holds this parameter.</summary>
        public HartDDDevice DDDevice { get; internal set; }

        /// <summary>The number of bytes the value takes in a command's data.</summary>
        public int ByteCount
        {
            get { return bn; }
        }

        public event OnParamValueChangedEventHandler OnValueChanged;

        /// <summary>
        /// The value read from its bytes: a string (a date as dd/MM/yyyy), a float or double, or an integer as wide as
        /// the parameter (byte, ushort, uint, ulong; int or long when signed).
        /// </summary>
        public virtual object Value
        {
            get { return FromBigEndianBytes(data); }
        }

        /// <summary>
        /// The value as shown: a text set for it, else an enumerated code's text, else Value.
        /// </summary>
        public object RealValue
        {
            get
            {
                if (realValue != null)
                    return realValue;
                if (Tables != null)
                {
                    string text;
                    if (Tables.TryGetValue(Convert.ToUInt32(Value), out text))
                        return text;
                }
                return Value;
            }
            set { realValue = value; }
        }

        public virtual byte[] ToBigEndianBytes()
        {
            return (byte[])data.Clone();
        }

        /// <summary>The bytes the given value takes as this parameter; null when it does not convert.</summary>
        public virtual byte[] ToBigEndianBytes(object valObj)
        {
            if (valObj == null)
                return null;
            byte[] bytes = new byte[bn];
            try
            {
                switch (DataType)
                {
                    case ParamDataType.Ascii:
                        for (int i = 0; i < bn; i++)
                            bytes[i] = (byte)' ';
                        byte[] text = Encoding.GetEncoding("iso-8859-1").GetBytes(Convert.ToString(valObj));
                        Array.Copy(text, bytes, Math.Min(text.Length, bn));
                        return bytes;
                    case ParamDataType.Float:
                        byte[] f = bn == 8 ? BitConverter.GetBytes(Convert.ToDouble(valObj)) : BitConverter.GetBytes(Convert.ToSingle(valObj));
                        if (BitConverter.IsLittleEndian)
                            Array.Reverse(f);
                        return f.Length == bn ? f : null;
                    case ParamDataType.PackedAscii:
                        return Pack(Convert.ToString(valObj), bytes);
                    case ParamDataType.Date:
                        DateTime date = valObj is DateTime ? (DateTime)valObj : DateTime.ParseExact(Convert.ToString(valObj), DateFormat, System.Globalization.CultureInfo.InvariantCulture);
                        if (bn != 3 || date.Year < 1900 || date.Year > 2155)
                            return null;
                        return new byte[] { (byte)date.Day, (byte)date.Month, (byte)(date.Year - 1900) };
                    default:
                        ulong u = DataType == ParamDataType.Integer && !(valObj is Enum) ? (ulong)Convert.ToInt64(valObj) : Convert.ToUInt64(valObj);
                        for (int i = bn - 1; i >= 0; i--, u >>= 8)
                            bytes[i] = (byte)u;
                        return bytes;
                }
            }
            catch (FormatException) { return null; }
            catch (InvalidCastException) { return null; }
            catch (OverflowException) { return null; }
        }

        /// <summary>How a HART date reads as text.</summary>
        public const string DateFormat = "dd/MM/yyyy";

        /// <summary>
        /// Text in HART packed ASCII: each character's low six bits (upper case; characters
        /// outside 0x20-0x5F are refused), four to three bytes, padded with spaces.
        /// </summary>
        private static byte[] Pack(string text, byte[] bytes)
        {
            int chars = bytes.Length * 4 / 3;
            text = text.ToUpperInvariant();
            if (text.Length > chars)
                return null;
            text = text.PadRight(chars);
            for (int i = 0; i < chars; i++)
            {
                if (text[i] < 0x20 || text[i] > 0x5F)
                    return null;
                int code = text[i] & 0x3F;
                int bit = i * 6;
                for (int b = 5; b >= 0; b--, bit++)
                {
                    if ((code & (1 << b)) != 0)
                        bytes[bit / 8] |= (byte)(0x80 >> (bit % 8));
                }
            }
            return bytes;
        }

        /// <summary>Packed ASCII bytes as text: each six bits a character (0x20-0x3F as they are, 0x00-0x1F as 0x40-0x5F), trailing spaces dropped.</summary>
        private static string Unpack(byte[] bytes)
        {
            StringBuilder text = new StringBuilder();
            for (int bit = 0; bit + 6 <= bytes.Length * 8; bit += 6)
            {
                int code = 0;
                for (int b = 0; b < 6; b++)
                    code = (code << 1) | ((bytes[(bit + b) / 8] >> (7 - (bit + b) % 8)) & 1);
                text.Append((char)(code < 0x20 ? code + 0x40 : code));
            }
            return text.ToString().TrimEnd(' ');
        }

        /// <summary>Takes the value's bytes from bigEndianBytes at startIndex; 0 when there are too few.</summary>
        public virtual int SetValue(byte[] bigEndianBytes, int startIndex)
        {
            if (bigEndianBytes == null || startIndex < 0 || startIndex + bn > bigEndianBytes.Length)
                return 0;
            // A text set for the value stays while the value stays.
            for (int i = 0; i < bn; i++)
            {
                if (data[i] != bigEndianBytes[startIndex + i])
                {
                    realValue = null;
                    break;
                }
            }
            Array.Copy(bigEndianBytes, startIndex, data, 0, bn);
            if (OnValueChanged != null)
                OnValueChanged(this);
            if (DDDevice != null)
                DDDevice.TriggerParamChangedEvent(this);
            return 1;
        }

        /// <summary>Sets the value from an object of any type that converts to this parameter's; 0 when it does not.</summary>
        public virtual int SetValue(object value)
        {
            byte[] bytes = value as byte[];
            return SetValue(bytes ?? ToBigEndianBytes(value), 0);
        }

        public static int SetValue(Param param, byte[] bigEndianBytes, int startIndex)
        {
            return param == null ? 0 : param.SetValue(bigEndianBytes, startIndex);
        }

        /// <summary>The parameter of that name in the list, names compared without case; null when none.</summary>
        public static Param Find(List<Param> list, string name)
        {
            if (list == null || name == null)
                return null;
            return list.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A copy with its own value bytes, to be set and written without touching this one: its
        /// write command sends the copy's value where it sent this one's.
        /// </summary>
        public Param Clone()
        {
            Param copy = (Param)MemberwiseClone();
            copy.data = (byte[])data.Clone();
            if (WriteCommand != null)
                copy.WriteCommand = WriteCommand.CloneFor(this, copy);
            return copy;
        }

        private object FromBigEndianBytes(byte[] bytes)
        {
            switch (DataType)
            {
                case ParamDataType.Ascii:
                    return Encoding.GetEncoding("iso-8859-1").GetString(bytes, 0, bytes.Length).TrimEnd(' ', '\0');
                case ParamDataType.PackedAscii:
                    return Unpack(bytes);
                case ParamDataType.Date:
                    if (bytes.Length != 3 || bytes[0] < 1 || bytes[0] > 31 || bytes[1] < 1 || bytes[1] > 12)
                        return string.Empty;
                    return new DateTime(1900 + bytes[2], bytes[1], Math.Min((int)bytes[0], DateTime.DaysInMonth(1900 + bytes[2], bytes[1]))).ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture);
                case ParamDataType.Float:
                    byte[] f = (byte[])bytes.Clone();
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(f);
                    if (f.Length == 8)
                        return BitConverter.ToDouble(f, 0);
                    return f.Length == 4 ? (object)BitConverter.ToSingle(f, 0) : null;
                default:
                    ulong u = 0;
                    foreach (byte b in bytes)
                        u = (u << 8) | b;
                    if (DataType == ParamDataType.Integer)
                    {
                        int shift = 64 - 8 * Math.Max(bytes.Length, 1);
                        long s = ((long)(u << shift)) >> shift;
                        return bytes.Length <= 4 ? (object)(int)s : s;
                    }
                    if (bytes.Length == 1) return (byte)u;
                    if (bytes.Length == 2) return (ushort)u;
                    if (bytes.Length <= 4) return (uint)u;
                    return u;
            }
        }

        public override string ToString()
        {
            object v = RealValue;
            return v == null ? string.Empty : v.ToString();
        }

        public virtual string ToString(string format)
        {
            return ToString(format, null);
        }

        public virtual string ToString(string format, IFormatProvider formatProvider)
        {
            IFormattable v = Value as IFormattable;
            return v == null ? ToString() : v.ToString(format, formatProvider);
        }
    }
}
