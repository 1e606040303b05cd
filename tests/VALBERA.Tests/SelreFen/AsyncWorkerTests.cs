using System.Threading;
using SelreFen.OS.Async;
using Xunit;

namespace VALBERA.Tests.SelreFen
{
    public class AsyncWorkerTests
    {
        [Fact]
        public void FailedCallsRunAgainAndACountedCallLeavesAfterItsSuccesses()
        {
            int onceRuns = 0, repeatRuns = 0;
            XAsyncWorker worker = new XAsyncWorker();
            worker.Add(new XAsyncCall("unit", (XAsyncCall call, out XAsyncCallResult result) =>
            {
                onceRuns++;
                result = onceRuns == 1 ? XAsyncCallResult.Failed : XAsyncCallResult.Succeeded;
            }, 1, null));
            worker.Add(new XAsyncCall("value", (XAsyncCall call, out XAsyncCallResult result) =>
            {
                Assert.Equal("value", call.Param);
                repeatRuns++;
                result = XAsyncCallResult.Succeeded;
            }, -1, null));
            worker.Start();
            for (int i = 0; i < 100 && repeatRuns < 4; i++)
                Thread.Sleep(50);
            worker.ClearList();
            Thread.Sleep(300);
            int cleared = repeatRuns;
            Thread.Sleep(300);

            Assert.Equal(2, onceRuns);
            Assert.True(cleared >= 4);
            Assert.Equal(cleared, repeatRuns);
        }
    }
}
