/*
 * Wraps four status bytes from live data and exposes individual error bits as flags, with equality
 * based on the bytes. The constructor stores the source bytes in reverse order. The lazy array
 * getter gives a default-constructed value four zero bytes, so it compares equal to a value built
 * from zeros.
 */
using System;

namespace VALBERA.Module.Temperature
{
	public struct LivedataException
	{
		byte[] _exceptionBytes;
		/// <summary>
		/// A default struct has a null field. The getter creates a zeroed four-byte array on first
		/// access, so every reader sees exactly four bytes.
		/// </summary>
		byte[] ExceptionBytes
		{
			get
			{
				if (_exceptionBytes == null)
				{
					_exceptionBytes = new byte[4];
				}
				return _exceptionBytes;
			}
		}

        public bool IsExceptionExist
        {
            get
            {
                byte b = 0;
                // ORs all four bytes together, so bits with no named property, such as any in
                // bytes 2 and 3, also count.
                foreach (var temp in ExceptionBytes)
                {
                    b |= temp;
                }

                return b != 0;
            }
        }

        public bool Digital3VAbnormal
        {
            // Index 0 holds the last of the four source bytes, because the constructor reverses
            // them.
            get { return (ExceptionBytes[0] & 0x01) == 0x01; }
        }

        public bool Analog5VAbnormal
        {
            get { return (ExceptionBytes[0] & 0x02) == 0x02; }
        }

        public bool MemoryNoCaliData
        {
            get { return (ExceptionBytes[0] & 0x04) == 0x04; }
        }

        public bool MemoryCaliDataCRCError
        {
            get { return (ExceptionBytes[0] & 0x08) == 0x08; }
        }

        public bool CPPIError
        {
            get { return (ExceptionBytes[0] & 0x10) == 0x10; }
        }

        public bool ADError
        {
            get { return (ExceptionBytes[1] & 0x01) == 0x01; }
        }

		public LivedataException(byte[] bytes)
			: this(bytes, 0) { }

		public LivedataException(byte[] bytes, int startIndex)
		{
			this._exceptionBytes = new byte[4];
			if (bytes != null)
			{
				int k = bytes.Length;
				// Reverses while copying: source {0x11,0x22,0x33,0x44} is stored as
				// {0x44,0x33,0x22,0x11}. Copying stops when the source runs out, leaving the
				// remaining bytes zero. A negative startIndex makes bytes[j] throw.
				for (int i = 3, j = startIndex; i >= 0 && j < k; i--, j++)
				{
					this._exceptionBytes[i] = bytes[j];
				}
			}
		}

		public override string ToString()
		{
			// Prints the stored, reversed order, for example "44-33-22-11" for the bytes above.
			return BitConverter.ToString(this.ExceptionBytes);
		}

		public override int GetHashCode()
		{
			// Hash is based on the four bytes, so two instances with equal bytes hash the same.
			return BitConverter.ToInt32(this.ExceptionBytes, 0);
		}

		public override bool Equals(object obj)
		{
			return obj is LivedataException && this == (LivedataException)obj;
		}


		public static bool operator ==(LivedataException ex1, LivedataException ex2)
		{
			if (object.Equals(ex1, null) || object.Equals(ex2, null))
			{
				return object.Equals(ex1, ex2);
			}

			// Compares the bytes one by one; both arrays hold four bytes, so equal contents mean
			// equal values.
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

		public static bool operator !=(LivedataException ex1, LivedataException ex2)
		{
			if (object.Equals(ex1, null) || object.Equals(ex2, null))
			{
				return !object.Equals(ex1, ex2);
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
