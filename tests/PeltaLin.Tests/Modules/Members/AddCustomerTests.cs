/*
 * Runs AddCustomerService against an ICustomerServices built from a RealProxy that records each
 * AddCustomerRequest and always answers with a failure carrying the store's message. A blank or
 * missing phone is rejected inside the service, and no request is recorded. A phone that passes is
 * trimmed and sent with a generated uid and enable set to 1, and ignoreSamePhone is 1 when the
 * second argument is true.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Xunit;

namespace PeltaLin.Tests.Modules.Members
{
    using PeltaLin.Core;
    using PeltaLin.CustomerModule.CustomerAdd;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;

    /// <summary>
    /// A new member as the add-member pages send it (AddCustomerViewModel.Save and SendSmsValidateCode go through the
    /// module's AddCustomerService, which runs without WPF): the phone is required before anything reaches the store,
    /// and the store's refusal comes back to the cashier. The member services are a stand-in recording the calls.
    /// </summary>
    [Collection("Domain database")]
    public class AddCustomerTests : IDisposable
    {
        private readonly List<AddCustomerRequest> sent = new List<AddCustomerRequest>();
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();

        public AddCustomerTests()
        {
            // The proxy only turns calls into this delegate; recording the request before
            // answering lets the tests check what reached the store even though the store refuses.
            var services = new CustomerServicesProxy(request =>
            {
                sent.Add(request);
                return new ApiResult { Status = ResponseStatus.Fail, Message = "手机号已存在" };
            });
            // The transparent proxy is what implements ICustomerServices, so every resolution of
            // that interface goes through Invoke below.
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (ICustomerServices)services.GetTransparentProxy());
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<ICustomerServices>(null);
            till.Dispose();
        }

        [Fact]
        public void NewMemberWithAnEmptyPhone_IsRefusedWithTheCodesOwnMessage_BeforeTheStore()
        {
            var service = new AddCustomerService();

            // A whitespace-only phone counts as missing, and the out customer stays null.
            Assert.False(service.AddCustomer(new SdkCustomer { name = "Ann", tel = "  " }, false, out var added, out var msg));
            Assert.Null(added);
            Assert.Equal("请输入手机号！", msg);
            Assert.False(service.AddCustomer(new SdkCustomer { name = "Ann" }, false, out added, out msg));
            Assert.Equal("请输入手机号！", msg);
            Assert.Empty(sent);
        }

        [Fact]
        public void NewMemberWithAPhone_GoesToTheStore_AndItsRefusalComesBack()
        {
            // Surrounding spaces are trimmed before sending, as the recorded tel shows.
            Assert.False(new AddCustomerService().AddCustomer(new SdkCustomer { name = "Ann", tel = " 13800000001 " }, true, out var added, out var msg));

            Assert.Null(added);
            Assert.Equal("手机号已存在", msg);
            var request = Assert.Single(sent);
            Assert.Equal("13800000001", request.sdkCustomer.tel);
            Assert.Equal(1, request.ignoreSamePhone);
            Assert.NotEqual(0, request.sdkCustomer.uid);
            Assert.Equal(1, request.sdkCustomer.enable);
        }

        private class CustomerServicesProxy : RealProxy
        {
            private readonly Func<AddCustomerRequest, ApiResult> addCustomer;

            public CustomerServicesProxy(Func<AddCustomerRequest, ApiResult> addCustomer) : base(typeof(ICustomerServices)) { this.addCustomer = addCustomer; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Any member other than AddCustomer throws with the member's name, so an
                // unexpected call fails the test.
                if (call.MethodName != "AddCustomer")
                {
                    throw new NotSupportedException(call.MethodName);
                }
                // ReturnMessage hands the delegate's result back as the call's return value, along
                // with the original arguments.
                return new ReturnMessage(addCustomer((AddCustomerRequest)call.Args[0]), call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }
}
