using System.IO;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Log;
using Xunit;

namespace VALBERA.Tests.SelreFen
{
    public class ConversionTests
    {
        [Fact]
        public void FormatRoundsOrCutsToTheDecimals()
        {
            Assert.Equal("1.24", TextConverter.Format(1.235, 2));
            Assert.Equal("1.23", TextConverter.Format(1.239, 2, false));
            Assert.Equal("0.30", TextConverter.Format(0.3, 2, false));
            Assert.Equal("100.000000", TextConverter.Format(100.0, 6, false));
            Assert.Equal("0", TextConverter.Format(-0.0001, 0));
            Assert.Equal("----", TextConverter.Format(double.NaN, 2));
            Assert.Equal("0.000~100.000", TextConverter.FormatRange(6, 0f, 100f));
        }

        [Fact]
        public void ParseAndCompareTolerateFloatNoise()
        {
            double value;
            Assert.True(TextConverter.TryParse(" 12.5 ", out value));
            Assert.Equal(12.5, value);
            Assert.False("12,5x".IsNumber());
            Assert.Equal(0, TextConverter.Compare((float)0.1, 0.1));
            Assert.True(TextConverter.IsLessEqual(0.3000000001, 0.3));
            Assert.Equal(-1, TextConverter.Compare(0.299, 0.3));
            Assert.Equal(3, TextConverter.Integerbits(-125L));
        }

        [Fact]
        public void BitConverterFollowsTheAskedByteOrder()
        {
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, IBitConverter.GetBytes(0x12345678u, false));
            Assert.Equal(new byte[] { 0x78, 0x56, 0x34, 0x12 }, IBitConverter.GetBytes(0x12345678u, true));
            Assert.Equal((ushort)0x0102, IBitConverter.ToUInt16(new byte[] { 0xFF, 0x01, 0x02 }, 1, false));
            Assert.Equal(1.5f, IBitConverter.ToSingle(IBitConverter.GetBytes(1.5f, false), 0, false));
        }

        [Fact]
        public void VersionsCompareWithinACategory()
        {
            Assert.True(new iVersion("APP V1.10.2") > new iVersion("APP V1.9.7"));
            Assert.True(new iVersion("APP V1.2") == new iVersion("APP V1.2.0"));
            Assert.False(new iVersion("BOOT V2.0") > new iVersion("APP V1.0"));
            Assert.Equal(10, new iVersion("APP V1.10.2").Minor);
        }

        [Fact]
        public void LogHelperWritesOnlyWhileRunning()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            LogHelper.LogFolder = folder;
            try
            {
                LogHelper.Start();
                LogHelper.WriteInfo(typeof(ConversionTests), "hello");
                LogHelper.Stop();
                LogHelper.WriteError(typeof(ConversionTests), "not written");
                string[] lines = File.ReadAllLines(LogHelper.LogFile);
                Assert.Single(lines);
                Assert.Contains("[INFO] VALBERA.Tests.SelreFen.ConversionTests - hello", lines[0]);

                // A full file moves to log1.txt, the first backup the Trace_Data query reads.
                File.WriteAllBytes(LogHelper.LogFile, new byte[LogHelper.MaxFileSize + 1]);
                LogHelper.Start();
                LogHelper.WriteInfo(typeof(ConversionTests), "next");
                LogHelper.Stop();
                Assert.Equal(LogHelper.MaxFileSize + 1, new FileInfo(Path.Combine(folder, "log1.txt")).Length);
                Assert.Single(File.ReadAllLines(LogHelper.LogFile));
            }
            finally
            {
                LogHelper.LogFolder = null;
                Directory.Delete(folder, true);
            }
        }
    }
}
