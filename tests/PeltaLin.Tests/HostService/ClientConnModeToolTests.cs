/*
 * Checks that the offline connection-mode tool returns the host connection mode from the user
 * config until a mode is written, and the stored system setting after that. A RealProxy-backed
 * fake stands in for the settings repository. The Tool subclass swaps that fake in and pins the
 * user config at "1".
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Communication.Common;
using Xunit;

namespace PeltaLin.Tests.HostService
{
    public class ClientConnModeToolTests
    {
        // Stands in for a settings repository: Set stores the value, GetValue returns it or the default.
        class Repo : RealProxy
        {
            /// <summary>
            /// Empty means nothing has been set yet, so GetValue falls back to the default its
            /// caller passes.
            /// </summary>
            string stored = "";
            public Repo(Type t) : base(t) { }
            public T As<T>() => (T)GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object ret = null;
                // Only Set and GetValue are handled. Args[1] is the value for Set and the default
                // for GetValue, and every other call returns null.
                if (call.MethodName == "Set") stored = (string)call.Args[1];
                else if (call.MethodName == "GetValue") ret = stored != "" ? stored : call.Args[1];
                return new ReturnMessage(ret, null, 0, call.LogicalCallContext, call);
            }
        }

        class Tool : OfflineConnModeTool
        {
            /// <summary>
            /// Replaces the repository the base constructor took from the container with a fresh,
            /// empty one, so nothing stored through the container's instance can leak in.
            /// </summary>
            public Tool() { systemSettingRepository = new Repo(typeof(ISystemSettingRepository)).As<ISystemSettingRepository>(); }
            protected override string GetUserConfigFromDB(int userId, UserConfigKeys configType) => "1";
        }

        [Fact]
        public void SystemSettingWinsOverUserConfigOnceUpdated()
        {
            // The base constructor asks the container for both repositories.
            InstanceFactory.Current.MapDelegateIfNotExit(() => new Repo(typeof(ISystemSettingRepository)).As<ISystemSettingRepository>());
            InstanceFactory.Current.MapDelegateIfNotExit(() => new Repo(typeof(IUserConfigRepository)).As<IUserConfigRepository>());
            var tool = new Tool();
            // Nothing is stored yet, so the user config's "1" comes back. After UpdateConnMode the
            // repository holds "2", and that value wins.
            Assert.Equal("1", tool.GetHostConnMode(1));
            tool.UpdateConnMode(1, "2");
            Assert.Equal("2", tool.GetHostConnMode(1));
        }
    }
}
