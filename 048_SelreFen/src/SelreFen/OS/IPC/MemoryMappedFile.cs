using System;
using System.IO.MemoryMappedFiles;

namespace SelreFen.OS.IPC
{
    /// <summary>
    /// A named block of memory shared between programs; the first program to open the name
    /// creates it.
    /// </summary>
    public class MemoryMappedFile : IDisposable
    {
        readonly System.IO.MemoryMappedFiles.MemoryMappedFile _File;

        public MemoryMappedFile(string name, int size)
        {
            Name = name;
            Size = size;
            _File = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateOrOpen(name, size);
        }

        public string Name { get; private set; }

        public int Size { get; private set; }

        internal MemoryMappedViewAccessor CreateAccessor(int offset, int length)
        {
            return _File.CreateViewAccessor(offset, length, MemoryMappedFileAccess.ReadWrite);
        }

        public void Dispose()
        {
            _File.Dispose();
        }
    }

    /// <summary>Reads a range of a shared memory block.</summary>
    public class MemoryMappedReader : IDisposable
    {
        readonly MemoryMappedViewAccessor _Accessor;
        readonly int _Length;

        public MemoryMappedReader(MemoryMappedFile file, int offset, int length)
        {
            _Accessor = file.CreateAccessor(offset, length);
            _Length = length;
        }

        /// <summary>The current bytes of the range.</summary>
        public byte[] Read()
        {
            byte[] bytes = new byte[_Length];
            _Accessor.ReadArray(0, bytes, 0, _Length);
            return bytes;
        }

        public void Dispose()
        {
            _Accessor.Dispose();
        }
    }
}
