/*
 * Holds a four-byte exception word from live data as a set of fault flags. Both constructors copy
 * the bytes in reverse order, so the first source byte lands at index 3 and the fourth at index 0,
 * and the named properties read bits of indices 0 and 1 after that reversal. A default-constructed
 * value has no array; the ExceptionBytes getter creates a zero-filled one on first read, so such a
 * value reports no faults. The == and != operators compare the stored bytes one by one.
 */
using System;

namespace VALBERA.Module.ElectricM
{
    public struct LivedataException
    {
        /// <summary>
        /// Always four bytes once set, in the reversed order described above.
        /// </summary>
        private byte[] _exceptionBytes;
        private byte[] ExceptionBytes
        {
            get
            {
                if (_exceptionBytes == null)
                {
                    byte[] b = new byte[4];
                    _exceptionBytes = b;
                }
                return _exceptionBytes;
            }
        }

        /// <summary>
        /// Any set bit in any of the four bytes counts, including bytes 2 and 3, which no named
        /// property reads.
        /// </summary>
        public bool IsExceptionExist
        {
            get
            {
                byte tmp = 0;
                foreach (var byt in ExceptionBytes)
                {
                    tmp |= byt;
                }
                return !(tmp==0);
            }
        }

        /// <summary>
        /// Example: source bytes 00 00 02 81 from index 0 are stored as 81 02 00 00, so this flag
        /// (0x01) and CPPIError (0x80) are true, while ADError reads 0x02 &amp; 0x01 and is false.
        /// </summary>
        public bool Supply24VAbnormal
        {
            get
            {
                return ((ExceptionBytes[0] & 0x01) == 0x01);
            }
        }

        public bool Analog5VAbnormal
        {
            get
            {
                return ((ExceptionBytes[0] & 0x02) == 0x02);
            }
        }

        public bool Digital5VAbnormal
        {
            get
            {
                return ((ExceptionBytes[0] & 0x04) == 0x04);
            }
        }

        public bool Analog2_5VAbnormal
        {
            get
            {
                return ((ExceptionBytes[0] & 0x08) == 0x08);
            }
        }

        public bool AnalogNeg2_5VAbnormal
        {
            get
            {
                return ((ExceptionBytes[0] & 0x10) == 0x10);
            }
        }

        public bool MemoryNoCaliData
        {
            get
            {
                return ((ExceptionBytes[0] & 0x20) == 0x20);
            }
        }

        public bool MemoryCaliDataCRCError
        {
            get
            {
                return ((ExceptionBytes[0] & 0x40) == 0x40);
            }
        }

        public bool CPPIError
        {
            get
            {
                return ((ExceptionBytes[0] & 0x80) == 0x80);
            }
        }

        public bool ADError
        {
            get
            {
                return ((ExceptionBytes[1] & 0x01) == 0x01);
            }
        }

        public LivedataException(byte[] bytes)
            : this(bytes, 0)
        {
        }

        /// <summary>
        /// Bytes are copied from startIndex until four are taken or the source ends; a shorter
        /// source leaves the low stored indices zero, so two bytes fill indices 3 and 2 only. A
        /// null source gives all zeros.
        /// </summary>
        public LivedataException(byte[] bytes, int startIndex)
        {
            _exceptionBytes = new byte[4];
            if (bytes != null)
            {
                int byteSize = bytes.Length;
                // i walks the stored array backward while j walks the source forward, which
                // performs the reversal.
                for (int i = 3, j = startIndex; ((i >= 0) && (j < byteSize)); i--, j++)
                {
                    _exceptionBytes[i] = bytes[j];
                }
            }
        }

        /// <summary>
        /// Prints the stored order as hyphenated hex, for example "81-02-00-00" for the source
        /// bytes 00 00 02 81.
        /// </summary>
        public override string ToString()
        {
            return BitConverter.ToString(ExceptionBytes);
        }

        public override int GetHashCode()
        {
            return ExceptionBytes.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Values are equal when their arrays have the same length and the same byte at each
        /// position; two default values compare equal because each lazily reads as zeros.
        /// </summary>
        public static bool operator ==(LivedataException ex1, LivedataException ex2)
        {
            if (object.Equals(ex1, null) || object.Equals(ex2, null))
            {
                return object.Equals(ex1, ex2);
            }

            if (ex1.ExceptionBytes.Length == ex2.ExceptionBytes.Length)
            {
                for (int i = 0; i < ex1.ExceptionBytes.Length; i++)
                {
                    if (ex1.ExceptionBytes[i] != ex2.ExceptionBytes[i])
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns the negation of ==, stopping at the first differing byte.
        /// </summary>
        public static bool operator !=(LivedataException ex1, LivedataException ex2)
        {
            if (object.Equals(ex1, null) || object.Equals(ex2, null))
            {
                return !(object.Equals(ex1, ex2));
            }

            if (ex1.ExceptionBytes.Length == ex2.ExceptionBytes.Length)
            {
                for (int i = 0; i < ex1.ExceptionBytes.Length; i++)
                {
                    if (ex1.ExceptionBytes[i] != ex2.ExceptionBytes[i])
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }

            return false;
        }
    }
}
