using System.IO;
using VALBERA.Diagnosis;
using VALBERA.Diagnosis.Log;
using Xunit;

namespace VALBERA.Tests.Diagnosis
{
    public class DiagnosisLoggerTests
    {
        [Fact]
        public void AFullLogRollsToTheNextBackupWhichTheLogViewReadsByItsIndex()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            DiagnosisParams.NotificationRollBackupIndex = 0;
            using (DiagnosisLogger logger = DiagnosisLogManager.GetLogger(dir, 2, 10, false))
            {
                logger.Write(101, "first");
                logger.Write(102, "second");
                Assert.Equal(1, DiagnosisParams.NotificationRollBackupIndex);
                logger.Write(103, "third");
                logger.Write(104, "fourth");
                Assert.Equal(1, DiagnosisParams.NotificationRollBackupIndex);
                Assert.Contains("\u00A0103\u00A0third", File.ReadAllText(Path.Combine(dir, "log1.txt")));
                Assert.Contains("\u00A0104\u00A0fourth", File.ReadAllText(Path.Combine(dir, "log.txt")));

                logger.Clear();
                Assert.Equal(0, DiagnosisParams.NotificationRollBackupIndex);
                Assert.False(File.Exists(Path.Combine(dir, "log2.txt")));
            }
            Directory.Delete(dir, true);
        }
    }
}
