using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PeltaLin.HostExtension.Objects;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.ViewModels.ChineseFoodPage.SelfOrder;
using Xunit;

namespace PeltaLin.Tests.PosTouchApp
{
    public class TableScreenViewModelTests
    {
        [Fact]
        public async Task TableRefreshCommitsOnlyTheNewestRequest()
        {
            var firstBuildStarted = new ManualResetEventSlim();
            var releaseFirstBuild = new ManualResetEventSlim();
            var committed = new List<string>();
            using (var coordinator = new TableRefreshCoordinator<string, string>(
                (request, token) =>
                {
                    if (request == "area 1")
                    {
                        firstBuildStarted.Set();
                        releaseFirstBuild.Wait();
                    }
                    return request + " tables";
                },
                (generation, request, result) => committed.Add(result),
                action => action()))
            {
                coordinator.RequestRefresh("area 1");
                firstBuildStarted.Wait();
                var latest = coordinator.RequestRefresh("area 2");
                releaseFirstBuild.Set();

                await WithinFiveSeconds(coordinator.WaitForLatestCommitAsync());
                Assert.Equal(new[] { "area 2 tables" }, committed);
                Assert.True(coordinator.IsCommittedGenerationCurrent(latest));
            }
        }

        [Fact]
        public async Task TableRefreshReportsAFailedBuildAndKeepsTheOldTables()
        {
            Exception reported = null;
            using (var coordinator = new TableRefreshCoordinator<string, string>(
                (request, token) => { throw new InvalidOperationException("host offline"); },
                (generation, request, result) => { },
                action => action(),
                null,
                (generation, request, error) => reported = error))
            {
                coordinator.RequestRefresh("area 1");
                await WithinFiveSeconds(coordinator.WaitForLatestCommitAsync());
                Assert.Equal("host offline", reported.Message);
                Assert.Equal(0L, coordinator.CommittedGeneration);
            }
        }

        [Fact]
        public void A_refresh_asked_as_a_build_pass_ends_cancels_no_disposed_token()
        {
            var committed = new ManualResetEventSlim();
            var goOn = new ManualResetEventSlim();
            using (var coordinator = new TableRefreshCoordinator<string, string>((request, token) => request, (generation, request, result) => { },
                action => { action(); committed.Set(); goOn.Wait(); }))
            {
                var syncRoot = typeof(TableRefreshCoordinator<string, string>).GetField("syncRoot", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(coordinator);
                coordinator.RequestRefresh("area 1");
                committed.Wait();
                lock (syncRoot) // the worker ends its pass and waits here to clear its token source
                {
                    goOn.Set();
                    Thread.Sleep(200);
                    coordinator.RequestRefresh("area 2");
                }
            }
        }

        private static async Task WithinFiveSeconds(Task task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(5000)));
        }

        [Fact]
        public void SelfServiceOrderFailureTextComesFromTheHostAnswer()
        {
            Assert.Equal("主机在等待时间内未返回响应（Action=5）", SelfServiceOrderActionFailureResolver.Resolve(5, null, null));
            Assert.Equal("桌台或挂单正在被其他设备操作（Action=5，返回码=-1001）",
                SelfServiceOrderActionFailureResolver.Resolve(5, " ", new NotifyInformation { code = -1001 }));
            Assert.Equal("本地发送失败", SelfServiceOrderActionFailureResolver.Resolve(5, "本地发送失败", new NotifyInformation()));
        }
    }
}
