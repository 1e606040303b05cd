using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VALBERA.Core
{
    /// <summary>
    /// Reads the records (lines) of a result data file by index without loading the whole file:
    /// the offset of every record met is kept in RecordInfos, so a page is read from the nearest
    /// known record. Record 0 is the column title line.
    /// </summary>
    public class CSVReader : IDisposable
    {
        private Stream _stream;
        private readonly Encoding _encoding;
        private readonly byte[] _newLine;
        private readonly int _preamble;

        /// <summary>
        /// Record index to the offset in the stream where that record begins.
        /// </summary>
        public Dictionary<int, long> RecordInfos { get; private set; }

        /// <summary>
        /// The offset the next read begins at.
        /// </summary>
        public int FileStreamPos
        {
            get { return (int)_stream.Position; }
            set { _stream.Position = value; }
        }

        public CSVReader(Stream stream) : this(stream, new UTF8Encoding(false))
        {
        }

        public CSVReader(Stream stream, Encoding encoding)
        {
            _stream = stream;
            _encoding = encoding;
            _newLine = encoding.GetBytes("\n");
            _preamble = PreambleLength(stream, encoding);
            RecordInfos = new Dictionary<int, long>();
            _stream.Position = _preamble;
        }

        private static int PreambleLength(Stream stream, Encoding encoding)
        {
            byte[] preamble = encoding.GetPreamble();
            if (preamble.Length == 0 || stream.Length < preamble.Length) return 0;
            byte[] head = new byte[preamble.Length];
            stream.Position = 0;
            stream.Read(head, 0, head.Length);
            for (int i = 0; i < head.Length; i++)
            {
                if (head[i] != preamble[i]) return 0;
            }
            return preamble.Length;
        }

        /// <summary>
        /// Up to count records from record start on; fewer when the file ends first.
        /// </summary>
        public List<string> GetRecords(int start, int count)
        {
            List<string> records = new List<string>();
            if (count <= 0) return records;
            int index = 0;
            long pos = _preamble;
            foreach (KeyValuePair<int, long> known in RecordInfos)
            {
                if (known.Key <= start && known.Key >= index)
                {
                    index = known.Key;
                    pos = known.Value;
                }
            }
            _stream.Position = pos;
            while (records.Count < count)
            {
                RecordInfos[index] = _stream.Position;
                string line = ReadLine();
                if (line == null) break;
                if (index >= start) records.Add(line);
                index++;
            }
            return records;
        }

        /// <summary>
        /// Up to count records from record recordIndex on, read from the offset pos where record
        /// startRecordNo begins (an offset FileStreamPos gave after an earlier read; 0 is the start),
        /// or from a record met before that lies nearer to recordIndex.
        /// </summary>
        public List<string> GetRecords(int startRecordNo, int pos, int recordIndex, int count)
        {
            List<string> records = new List<string>();
            if (count <= 0) return records;
            int index = startRecordNo;
            long start = pos < _preamble ? _preamble : pos;
            foreach (KeyValuePair<int, long> known in RecordInfos)
            {
                if (known.Key > index && known.Key <= recordIndex)
                {
                    index = known.Key;
                    start = known.Value;
                }
            }
            _stream.Position = start;
            while (records.Count < count)
            {
                RecordInfos[index] = _stream.Position;
                string line = ReadLine();
                if (line == null) break;
                if (index >= recordIndex) records.Add(line);
                index++;
            }
            return records;
        }

        /// <summary>
        /// The next line from the stream without its line end, or null at the end of the stream.
        /// </summary>
        private string ReadLine()
        {
            MemoryStream line = new MemoryStream();
            byte[] unit = new byte[_newLine.Length];
            while (true)
            {
                int read = _stream.Read(unit, 0, unit.Length);
                if (read < unit.Length)
                {
                    if (read > 0) line.Write(unit, 0, read);
                    if (line.Length == 0) return null;
                    break;
                }
                bool end = true;
                for (int i = 0; i < unit.Length; i++)
                {
                    if (unit[i] != _newLine[i]) { end = false; break; }
                }
                if (end) break;
                line.Write(unit, 0, unit.Length);
            }
            return _encoding.GetString(line.ToArray()).TrimEnd('\r');
        }

        public void Close()
        {
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
