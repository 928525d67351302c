using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using Xunit;
using static PeltaLin.Tests.HostService.HostDatabase;

namespace PeltaLin.Tests.HostService
{
    /// <summary>
    /// A terminal's cancel of joined tables (ActionCodes.CancelLorroDor) handled by the host's
    /// action handler over the host's database: the tables of the mark lose it, the joined group's
    /// settings are removed, and the terminals are told which tables changed.
    /// </summary>
    [Collection("Domain database")]
    public class HostCancelLorroDorTests : IDisposable
    {
        public HostCancelLorroDorTests()
        {
            // the host's start maps the logger the operation log writes through
            PeltaLin.Core.InstanceFactory.Current.MapDelegateIfNotExit<PeltaLin.Core.ILogger>(() => new PeltaLin.Infrastructure.Data.Log.Log4NetWrapper());
            HostDatabase.Create();
            Execute(@"
insert into tableStatus(uid, userId, tableUid, regionUid, markNo, status, rowVersion, del) values
 (11, 1, 101, 1, 'M1', 1, 3, 0), (12, 1, 102, 1, 'M1', 1, 5, 0), (13, 1, 103, 1, 'M2', 1, 1, 0);
insert into lorroDorConfig(userId, markNo, title, del) values (1, 'M1', 'Party', 0), (1, 'M2', 'Other', 0);");
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
        }

        private static ActionResponse Send(object data)
        {
            var item = new ActionItem { ActionType = ActionCodes.CancelLorroDor, FromDeviceId = "dev-a", TimeStamp = DateTime.Now };
            item.SetActionData(data);
            var e = new SocketAsyncEventArgs { UserToken = new AsyncUserToken { UserId = 1, DeviceId = "dev-a" } };
            return new HostActionHandler().OnExtensionAction(item, e);
        }

        [Fact]
        public void Cancelling_a_mark_frees_its_tables_and_tells_the_terminals()
        {
            var response = Send(new CancelLorroDorRequestModel { MarkNo = "M1" });

            Assert.True(response.Code == 0, response.Message);
            Assert.Equal(ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync, response.NotifyClientActionType);
            var dto = response.GetNotifyData<ChangeTableStatusAndPendingOrderSimpleDto>();
            Assert.Equal(new long[] { 101, 102 }, dto.TableUids.OrderBy(i => i));
            Assert.Equal(new[] { "M1" }, dto.DeleteMarkNos);
            Assert.All(dto.TableStatuses, s => Assert.Null(s.MarkNo));

            Assert.Equal(0L, Scalar("select count(*) from tableStatus where markNo = 'M1'"));
            // the changed rows move to their next version; the other group is untouched
            Assert.Equal(4L, Scalar("select rowVersion from tableStatus where uid = 11"));
            Assert.Equal("M2", Scalar("select markNo from tableStatus where uid = 13"));
            Assert.Equal(1L, Convert.ToInt64(Scalar("select del from lorroDorConfig where markNo = 'M1'")));
            Assert.Equal(0L, Convert.ToInt64(Scalar("select del from lorroDorConfig where markNo = 'M2'")));

            // nothing is joined under the mark any more
            Assert.NotEqual(0, Send(new CancelLorroDorRequestModel { MarkNo = "M1" }).Code);
            Assert.NotEqual(0, Send(new CancelLorroDorRequestModel()).Code);
        }
    }
}
