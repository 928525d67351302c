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
        private readonly List<CustomerKinShipRequestModel> kinships = new List<CustomerKinShipRequestModel>();
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();

        public AddCustomerTests()
        {
            var services = new CustomerServicesProxy(request =>
            {
                sent.Add(request);
                return new ApiResult { Status = ResponseStatus.Fail, Message = "手机号已存在" };
            }, kinships);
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
            Assert.False(new AddCustomerService().AddCustomer(new SdkCustomer { name = "Ann", tel = " 13800000001 " }, true, out var added, out var msg));

            Assert.Null(added);
            Assert.Equal("手机号已存在", msg);
            var request = Assert.Single(sent);
            Assert.Equal("13800000001", request.sdkCustomer.tel);
            Assert.Equal(1, request.ignoreSamePhone);
            Assert.NotEqual(0, request.sdkCustomer.uid);
            Assert.Equal(1, request.sdkCustomer.enable);
        }

        /// <summary>
        /// A relative saved from the member's relatives page (AddCustomerKinshipViewModel.Add; the page's view model is
        /// a WPF Bindable, so it is made without its constructor) carries the birthday's month and day as MMdd.
        /// </summary>
        [Fact]
        public void RelativeSavedWithABirthday_CarriesItsMonthAndDay()
        {
            var page = (AddCustomerKinshipViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AddCustomerKinshipViewModel));
            // The setters raise their change on WPF's dispatcher (not under Mono), so the fields the form binds are set.
            Action<string, object> set = (field, value) => typeof(AddCustomerKinshipViewModel).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(page, value);
            set("name", "Bo");
            set("tel", "13800000002");
            set("isValidForPhoneNumber", true);
            set("birthday", (DateTime?)new DateTime(2010, 3, 15));
            set("dicRelativeTypes", new List<string>());
            set("dicSexs", new List<string>());
            page.Customer = new Customer { UId = 5 };

            typeof(AddCustomerKinshipViewModel).GetMethod("Add", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(page, null);

            var kinship = Assert.Single(kinships).kinshipInfo;
            Assert.Equal(2010, kinship.birthYear);
            Assert.Equal(315, kinship.birthMonthDay);
        }

        private class CustomerServicesProxy : RealProxy
        {
            private readonly Func<AddCustomerRequest, ApiResult> addCustomer;
            private readonly List<CustomerKinShipRequestModel> kinships;

            public CustomerServicesProxy(Func<AddCustomerRequest, ApiResult> addCustomer, List<CustomerKinShipRequestModel> kinships) : base(typeof(ICustomerServices)) { this.addCustomer = addCustomer; this.kinships = kinships; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName == "AddOrUpdateCustomerKinShip")
                {
                    kinships.Add((CustomerKinShipRequestModel)call.Args[0]);
                    return new ReturnMessage(true, new[] { call.Args[0], call.Args[1], "" }, 3, call.LogicalCallContext, call);
                }
                if (call.MethodName != "AddCustomer")
                {
                    throw new NotSupportedException(call.MethodName);
                }
                return new ReturnMessage(addCustomer((AddCustomerRequest)call.Args[0]), call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }
}
