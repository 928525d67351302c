/*
 * Runs CameraAutoExposureWorkflow with each camera call, the clock and the sleep supplied as
 * delegates, so retry timing is checked without real waiting. Retried answers lead to success
 * followed by exactly one stop call. A different failure returns at once with its code in Value,
 * and the stop's exception is held in CleanupError, leaving Error null.
 */
using System;
using System.Collections.Generic;
using PeltaLin.SystemModule.Settings.Config;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    public class SystemCameraExposureSettingTests
    {
        [Fact]
        public void Set_RetriesWhileTheCameraIsNotStarted_ThenStopsIt()
        {
            var answers = new Queue<int>(new[] { -2, -2, 1 });
            int now = 0, stops = 0;
            var sleeps = new List<int>();
            // Each sleep advances now, so after two 100 ms waits the clock reads 200, still under
            // 250, and the third answer, 1, succeeds.
            var workflow = new CameraAutoExposureWorkflow(() => { }, () => 0, v => answers.Dequeue(), () => stops++,
                250, 100, () => now, ms => { sleeps.Add(ms); now += ms; });

            var result = workflow.Set(1);

            Assert.True(result.IsSuccess);
            Assert.Equal(new[] { 100, 100 }, sleeps);
            Assert.Equal(1, stops);
        }

        [Fact]
        public void OtherFailure_IsReturnedAtOnce_AndAStopErrorIsKeptApart()
        {
            int calls = 0;
            var workflow = new CameraAutoExposureWorkflow(() => { }, () => { calls++; return -5; }, v => 1,
                () => { throw new InvalidOperationException("stop"); }, 3000, 100, () => 0, ms => { });

            var result = workflow.Query();

            Assert.False(result.IsSuccess);
            Assert.Equal(-5, result.Value);
            Assert.Equal(1, calls);
            Assert.Null(result.Error);
            Assert.Equal("stop", result.CleanupError.Message);
        }
    }
}
