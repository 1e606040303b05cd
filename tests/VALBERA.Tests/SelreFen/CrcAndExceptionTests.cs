using System.Text;
using SelreFen.Application.ExceptionV2;
using SelreFen.CRC;
using Xunit;

namespace VALBERA.Tests.SelreFen
{
    public class CrcAndExceptionTests
    {
        [Fact]
        public void CrcVariantsGiveTheirCheckValues()
        {
            byte[] check = Encoding.ASCII.GetBytes("123456789");
            Assert.Equal(0x01DDu, new CRCEntity(CRCCoding.HighLow).Sum(check));
            Assert.Equal(0xE5CCu, new CRCEntity(CRCCoding.CCITT_1D0F).Sum(check));
            Assert.Equal(0x29B1u, new CRCEntity(CRCCoding.CRC16CCITT).Sum(check));
            Assert.Equal(0xBB3Du, new CRCEntity(CRCCoding.TX_CRC_16).Sum(check));
            Assert.Equal(0x29B1u, new CRCEntity(CRCCoding.HighLow).SumCcitt(check));
        }

        [Fact]
        public void DiagnosableFaultsAreListedOncePerCodeAndReportedWhenTheListEmpties()
        {
            bool? status = null;
            OnExeptionDiagnosingStatusChangedHandlder handler = d => status = d;
            ExceptionManager.OnExceptionDiagnosingStatusChanged += handler;
            try
            {
                ExceptionManager.Add(new TException(9101, TExceptionOption.Diagnosis, true, "first"));
                ExceptionManager.Add(new TException(9101, TExceptionOption.Diagnosis, true, "again"));
                ExceptionManager.Add(new TException(9102, TExceptionOption.None, true, "not listed"));
                Assert.Single(ExceptionManager.DiagnosableExceptions.FindAll(e => e.ErrorCode == 9101));
                Assert.DoesNotContain(ExceptionManager.DiagnosableExceptions, e => e.ErrorCode == 9102);
                Assert.True(status);
                ExceptionManager.Remove(9101);
                ExceptionManager.Remove(9102);
                Assert.False(status);
            }
            finally { ExceptionManager.OnExceptionDiagnosingStatusChanged -= handler; }
        }
    }
}
