/*
 * Checks that an unbind-device notice signs the current cashier in again only when the notice
 * names this till's device id. The test maps fakes for the cashier services and the cashier-result
 * repository in InstanceFactory, then sets Cashier.Current. It then feeds two JSON notices to
 * UserVipTypeTerminalDeviceBindingNotifySubscriber.Process. The fake services record the
 * CashierResult and the update flag they receive, and the test asserts on both. Cashier.Current is
 * put back in a finally block, and the till fixture is disposed with the test class.
 */
using System;
using System.Collections.Generic;
using FenlaTra.Entity;
using PeltaLin.CashierManagerModule.Models;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using Xunit;

namespace PeltaLin.Tests.Modules.Members
{
    [Collection("Domain database")]
    public class DeviceBindingNoticeTests : IDisposable
    {
        /// <summary>
        /// Created for each test instance and released in Dispose, so no test shares another's till
        /// fixture.
        /// </summary>
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();

        public void Dispose()
        {
            till.Dispose();
        }

        /// <summary>
        /// The fake repository hands out this login time. The signed-in result must carry it, which
        /// shows the result passed to CashierSignIn came from GetLastCashierResultByCashierId.
        /// </summary>
        private static readonly DateTime LastLogin = new DateTime(2026, 12, 1, 8, 30, 0);

        [Fact]
        public void UnbindNotice_ReSignsInTheCashierOfThisTillOnly()
        {
            var services = new FakeCashierServices();
            // MapDelegateIfExitReplace overrides any earlier mapping, so the subscriber resolves
            // these fakes. The test itself does not remove these mappings.
            InstanceFactory.Current.MapDelegateIfExitReplace<ICashierServices>(() => services);
            InstanceFactory.Current.MapDelegateIfExitReplace<ICashierResultRepository>(() => new FakeCashierResults());
            // Cashier.Current is process-wide, so it is saved here for the finally block to put
            // back.
            var cashier = Cashier.Current;
            try
            {
                Cashier.Current = new Cashier { UId = 7 };
                var subscriber = new UserVipTypeTerminalDeviceBindingNotifySubscriber();

                // A notice naming another device id must leave SignedIn null, so nothing was
                // signed in.
                subscriber.Process(Notice("another-till"), null);
                Assert.Null(services.SignedIn);

                // With this till's id, cashier UId 7 goes through the fake repository to
                // CashierSignIn. UpdatedState starts true, so reading false proves the subscriber
                // passed updateCashierResultState as false.
                subscriber.Process(Notice(PosClientContext.DeviceId), null);
                Assert.Equal(7, services.SignedIn.CashierUId);
                Assert.Equal(LastLogin, services.SignedIn.LoginTime);
                Assert.False(services.UpdatedState);
            }
            finally
            {
                Cashier.Current = cashier;
            }
        }

        /// <summary>
        /// The till id is concatenated into the JSON unescaped, so it must not contain quotes or
        /// backslashes.
        /// </summary>
        private static NotifyMessage Notice(string till) => new NotifyMessage
        {
            MessageContent = "{\"Cmd\":\"unbind_device\",\"Param\":{\"clientDeviceNO\":\"" + till + "\",\"vipType\":1}}"
        };

        private class FakeCashierResults : ICashierResultRepository
        {
            public CashierResult GetLastCashierResultByCashierId(long cashierId) => new CashierResult { CashierUId = cashierId, LoginTime = LastLogin };
            public bool Add(CashierResult cashierResult) => true;
            public bool Modify(CashierResult cashierResult) => true;
            public bool DeleteById(long id) => true;
        }

        private class FakeCashierServices : ICashierServices
        {
            public CashierResult SignedIn;
            /// <summary>
            /// Starts true so that only a sign-in that passes false can turn it false.
            /// </summary>
            public bool UpdatedState = true;

            /// <summary>
            /// The only overload that records anything. It stores both arguments and reports
            /// failure with a message, while the other members throw NotSupportedException.
            /// </summary>
            public bool CashierSignIn(CashierResult cashierResult, out string msg, out CashierSignInApiResult result, bool updateCashierResultState)
            {
                SignedIn = cashierResult;
                UpdatedState = updateCashierResultState;
                msg = "offline";
                result = null;
                return false;
            }

            public void UploadCashierResult() { }
            public bool CashierSignIn(CashierResult cashierResult, out string msg, bool updateCashierResultState = true) => throw new NotSupportedException();
            public void CashierSignIn(CashierResult cashierResult, bool updateCashierResultState = true) => throw new NotSupportedException();
            public bool Authentication(CashierAuthVerify[] cashierAuthKeys, out IEnumerable<CashierAuthVerify> faileds) => throw new NotSupportedException();
            public bool Authentication(CashierAuthKey key, bool nullIsEnable = false, long enableValue = 1) => throw new NotSupportedException();
            public string GetCurrentOrderOperationName(List<PendingOrderItem> ticketItems) => throw new NotSupportedException();
            public string GetCurrentOrderOperationName(List<V_TicketItem> ticketItems) => throw new NotSupportedException();
        }
    }
}
