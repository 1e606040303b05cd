using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SelreFen.OS.IPC
{
    /// <summary>
    /// A named block of memory shared between programs (a mapping of the system's page file); the
    /// first program to open the name creates it.
    /// </summary>
    public class MemoryMappedFile : IDisposable
    {
        const string Coredll = "coredll.dll";
        const uint PAGE_READWRITE = 0x04;
        const uint FILE_MAP_ALL_ACCESS = 0x000F001F;

        IntPtr _Handle;

        public MemoryMappedFile(string name, int size)
        {
            Name = name;
            Size = size;
            _Handle = CreateFileMapping(Native.INVALID_HANDLE_VALUE, IntPtr.Zero, PAGE_READWRITE, 0, (uint)size, name);
            if (_Handle == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        public string Name { get; private set; }

        public int Size { get; private set; }

        /// <summary>A view of length bytes from offset; UnmapView releases it.</summary>
        internal IntPtr MapView(int offset, int length)
        {
            IntPtr view = MapViewOfFile(_Handle, FILE_MAP_ALL_ACCESS, 0, (uint)offset, (uint)length);
            if (view == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());
            return view;
        }

        internal static void UnmapView(IntPtr view)
        {
            UnmapViewOfFile(view);
        }

        public void Dispose()
        {
            if (_Handle != IntPtr.Zero)
            {
                Native.CloseHandle(_Handle);
                _Handle = IntPtr.Zero;
            }
        }

        [DllImport(Coredll, EntryPoint = "CreateFileMappingW", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr lpFileMappingAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName);

        [DllImport(Coredll, SetLastError = true)]
        static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);

        [DllImport(Coredll, SetLastError = true)]
        static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);
    }

    /// <summary>Reads a range of a shared memory block.</summary>
    public class MemoryMappedReader : IDisposable
    {
        IntPtr _View;
        readonly int _Length;

        public MemoryMappedReader(MemoryMappedFile file, int offset, int length)
        {
            _View = file.MapView(offset, length);
            _Length = length;
        }

        /// <summary>The current bytes of the range.</summary>
        public byte[] Read()
        {
            byte[] bytes = new byte[_Length];
            Marshal.Copy(_View, bytes, 0, _Length);
            return bytes;
        }

        public void Dispose()
        {
            if (_View != IntPtr.Zero)
            {
                MemoryMappedFile.UnmapView(_View);
                _View = IntPtr.Zero;
            }
        }
    }

    /// <summary>Writes a range of a shared memory block.</summary>
    public class MemoryMappedWriter : IDisposable
    {
        IntPtr _View;
        readonly int _Length;

        public MemoryMappedWriter(MemoryMappedFile file, int offset, int length)
        {
            _View = file.MapView(offset, length);
            _Length = length;
        }

        /// <summary>Puts bytes at the start of the range (as many as it holds).</summary>
        public void Write(byte[] bytes)
        {
            Marshal.Copy(bytes, 0, _View, Math.Min(bytes.Length, _Length));
        }

        public void Dispose()
        {
            if (_View != IntPtr.Zero)
            {
                MemoryMappedFile.UnmapView(_View);
                _View = IntPtr.Zero;
            }
        }
    }
}
