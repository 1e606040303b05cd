using System.IO;
using System.Text;
using VALBERA.Core;
using Xunit;

namespace VALBERA.Tests.Apps
{
    public class CSVReaderTests
    {
        /// <summary>
        /// A result file's pages come back by record index, also after a later page was read first
        /// and in a UTF-16 file with its byte order mark; a page past the end is short.
        /// </summary>
        [Fact]
        public void ReadsPagesByRecordIndexInEitherEncoding()
        {
            foreach (Encoding encoding in new Encoding[] { new UTF8Encoding(true), new UnicodeEncoding() })
            {
                MemoryStream stream = new MemoryStream();
                byte[] bom = encoding.GetPreamble();
                stream.Write(bom, 0, bom.Length);
                byte[] text = encoding.GetBytes("Time,P\r\n10:00,1.5\r\n10:01,1.6\r\n10:02,1.7\r\n");
                stream.Write(text, 0, text.Length);
                stream.Position = 0;

                using (CSVReader reader = new CSVReader(stream, encoding))
                {
                    Assert.Equal(new[] { "10:01,1.6", "10:02,1.7" }, reader.GetRecords(2, 5).ToArray());
                    Assert.Equal("Time,P", reader.GetRecords(0, 1)[0]);
                    Assert.Equal(new[] { "10:00,1.5" }, reader.GetRecords(1, 1).ToArray());
                    Assert.Empty(reader.GetRecords(4, 2));
                }
            }
        }
    }
}
