/*
 * Exercises CameraOperationCoordinator, which runs one camera operation at a time while TryRun
 * returns at once. TryRun answers Started or Busy and calls the completion callback when the work
 * ends. If the work outlives the coordinator's time limit, it calls the timeout callback instead
 * and answers every later request with TimedOut.
 */
using System.Threading;
using PeltaLin.SystemModule.Settings.Config;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    public class SystemCameraOperationTests
    {
        [Fact]
        public void SecondRequestWhileRunning_IsBusy_AndRunsAgainOnceDone()
        {
            var coordinator = new CameraOperationCoordinator(60000);
            var release = new ManualResetEventSlim();
            var done = new ManualResetEventSlim();

            Assert.Equal(CameraOperationStartResult.Started, coordinator.TryRun(() => { release.Wait(); return new CameraAutoExposureResult { IsSuccess = true }; }, r => done.Set(), () => { }));
            // The first run is still blocked on release, so this second request gets Busy.
            Assert.Equal(CameraOperationStartResult.Busy, coordinator.TryRun(() => new CameraAutoExposureResult(), r => { }, () => { }));

            release.Set();
            Assert.True(done.Wait(30000));
            Assert.Equal(CameraOperationStartResult.Started, coordinator.TryRun(() => new CameraAutoExposureResult(), r => { }, () => { }));
        }

        [Fact]
        public void TimedOutRun_ReportsOnce_AndLaterRequestsAreRefused()
        {
            var coordinator = new CameraOperationCoordinator(50);
            var release = new ManualResetEventSlim();
            var timedOut = new ManualResetEventSlim();
            int completions = 0;

            coordinator.TryRun(() => { release.Wait(); return new CameraAutoExposureResult(); }, r => completions++, () => timedOut.Set());

            Assert.True(timedOut.Wait(30000));
            release.Set();
            // The pause gives the released work time to finish; completions staying 0 shows a
            // timed-out run never reports completion afterwards.
            Thread.Sleep(100);
            Assert.Equal(0, completions);
            Assert.Equal(CameraOperationStartResult.TimedOut, coordinator.TryRun(() => new CameraAutoExposureResult(), r => { }, () => { }));
        }
    }
}
