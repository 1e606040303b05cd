using System.IO;
using System.Text;
using SelreFen.Application.Core;
using VALBERA.App.DataLogger.LoggerEntity;
using Xunit;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// The log's record pages: a page is read from the offset where an earlier page ended, so a
    /// long log is not read again from its start.
    /// </summary>
    public class LogRecordReaderTests
    {
        [Fact]
        public void APageResumesFromTheOffsetTheLastPageEndedAt()
        {
            string file = Path.Combine(Path.GetTempPath(), "appsB_log.csv");
            var text = new StringBuilder("Time,CH1\r\n");
            for (int i = 1; i <= 9; i++) text.Append(i).Append(',').Append(i * 10).Append("\r\n");
            File.WriteAllText(file, text.ToString(), new UTF8Encoding(true));

            var reader = DataLoggerRecordReader.Entity;
            reader.Open(file, iSymbolInfo.SIDot.AsciiIndex);
            try
            {
                int pos = 0;
                Assert.Equal("Time,CH1", reader.GetRecords(0, ref pos, 0, 1)[0]);
                pos = 0;
                Assert.Equal(new[] { "3,30", "4,40" }, reader.GetRecords(0, ref pos, 3, 2));
                // pos is now where record 5 begins.
                Assert.Equal(new[] { "5,50", "6,60" }, reader.GetRecords(5, ref pos, 5, 2));
                Assert.Equal(new[] { "9,90" }, reader.GetRecords(7, ref pos, 9, 5));
            }
            finally
            {
                reader.Close();
                File.Delete(file);
            }
        }
    }
}
