/*
 * Tests the touch-pay gate of AlipayTouchPaymentService against in-memory configuration. Two stub
 * repositories read from dictionaries held by the test instance. The constructor maps them into
 * InstanceFactory.Current, and Dispose removes those maps and disposes the till. The test then
 * edits the dictionaries between assertions, and the same service instance reports each change on
 * its next call without any remapping.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.PaymentModule.Implementations;
using Xunit;

namespace PeltaLin.Tests.Modules.Payment
{
    // The touch (碰一下) pay offer of the scan-code pay pages: the Domain's AlipayTouchPaymentService, which
    // the payment module maps for them. Touch pay is offered only to a till in the whitelist with the
    // store's config switched on, and then only for the pay methods the config allows.
    [Collection("Domain database")]
    public class AlipayTouchPaymentTests : IDisposable
    {
        /// <summary>
        /// Keyed by the SystemSettingKey name as a string, because the Settings stub looks up
        /// key.ToString().
        /// </summary>
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        /// <summary>
        /// Missing keys read as an empty string through the UserConfig stub, which the service must
        /// treat as no touch-pay config.
        /// </summary>
        private readonly Dictionary<UserConfigKeys, string> userConfig = new Dictionary<UserConfigKeys, string>();
        /// <summary>
        /// Created with each test instance and disposed in Dispose after the maps are removed.
        /// </summary>
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();

        /// <summary>
        /// Only the value reads are backed by the shared dictionary; every other member returns
        /// null or false or does nothing. The int overload ignores userConfigKey, and EqualsValue
        /// compares against defVal when the key is missing.
        /// </summary>
        private class Settings : ISystemSettingRepository
        {
            private readonly Dictionary<string, string> values;
            public Settings(Dictionary<string, string> values) { this.values = values; }
            public Dictionary<string, PeltaLin.Domain.Objects.SystemSetting> GetAll(bool fromEmptyDb = false) => null;
            public PeltaLin.Domain.Objects.SystemSetting Get(SystemSettingKey key) => null;
            public IEnumerable<PeltaLin.Domain.Objects.SystemSetting> GetSettings(params SystemSettingKey[] keys) => null;
            public string GetValue(SystemSettingKey key, string defVal = "") => values.TryGetValue(key.ToString(), out var v) ? v : defVal;
            public string GetValue(int userConfigKey, SystemSettingKey key, string defVal = "") => GetValue(key, defVal);
            public string GetValue(string key, string defVal = "") => values.TryGetValue(key, out var v) ? v : defVal;
            public bool EqualsValue(SystemSettingKey key, string value, string defVal = "") => GetValue(key, defVal) == value;
            public bool EqualsValue(string key, string value, string defVal = "") => GetValue(key, defVal) == value;
            public PeltaLin.Domain.Objects.SystemSetting Set(SystemSettingKey key, string value, string remark = "") => null;
            public PeltaLin.Domain.Objects.SystemSetting Set(string id, string value, string remark = "") => null;
            public bool DeleteById(string id) => false;
            public bool Delete(SystemSettingKey key) => false;
            public bool Clear(bool clearDb = false) => false;
            public bool NewSupplyChain() => false;
            public bool NewSupplyChainExpired() => false;
            public void UpdateSettingByPlan(long planUid) { }
            public void RefreshCache(string syncEntityName) { }
        }

        /// <summary>
        /// Reads fall back to an empty string or the given default, and the EqualsValue overloads
        /// ignore allowEmpty and inDb. Save writes into the same dictionary the test edits.
        /// </summary>
        private class UserConfig : IUserConfigRepository
        {
            private readonly Dictionary<UserConfigKeys, string> values;
            public UserConfig(Dictionary<UserConfigKeys, string> values) { this.values = values; }
            public string GetValue(UserConfigKeys key, bool inDb = false) => values.TryGetValue(key, out var v) ? v : "";
            public string GetValue(UserConfigKeys key, string defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;
            public bool EqualsValue(UserConfigKeys key, string equalValue = "1") => GetValue(key) == equalValue;
            public bool EqualsValue(UserConfigKeys key, string equalValue, bool allowEmpty = false, bool inDb = false) => GetValue(key) == equalValue;
            public bool EqualsValue(UserConfigKeys key, string equalValue, string defaultValue = "", bool inDb = false) => GetValue(key, defaultValue) == equalValue;
            public string GetValueFromDb(UserConfigKeys key, string defaultValue = "") => GetValue(key, defaultValue);
            public bool EqualsValueFromDb(UserConfigKeys key, string equalValue, string defaultValue = "") => GetValue(key, defaultValue) == equalValue;
            public void RefreshCache() { }
            public bool IsExistContainsKey(UserConfigKeys key, bool inDb = false) => values.ContainsKey(key);
            public List<PeltaLin.Domain.Objects.UserConfig> GetAllUserConfigs() => new List<PeltaLin.Domain.Objects.UserConfig>();
            public bool Save(UserConfigKeys key, string value) { values[key] = value; return true; }
            public bool SaveUserConfig(PeltaLin.Domain.Objects.UserConfig userConfig) => false;
            public void RefreshCache(string syncEntityName) { }
        }

        /// <summary>
        /// The delegates capture one stub each, so every resolve during the test returns the same
        /// stub over the same dictionary.
        /// </summary>
        public AlipayTouchPaymentTests()
        {
            var s = new Settings(settings);
            var u = new UserConfig(userConfig);
            InstanceFactory.Current.MapDelegate<ISystemSettingRepository>(() => s);
            InstanceFactory.Current.MapDelegate<IUserConfigRepository>(() => u);
        }

        public void Dispose()
        {
            // Removing both maps keeps these dictionary-backed stubs from being resolved by later
            // tests in the same collection.
            InstanceFactory.Current.RemoveMap<ISystemSettingRepository>(null);
            InstanceFactory.Current.RemoveMap<IUserConfigRepository>(null);
            till.Dispose();
        }

        [Fact]
        public void Touch_pay_is_offered_only_to_a_whitelisted_till_with_the_config_on_and_only_for_the_listed_pay_methods()
        {
            var service = new AlipayTouchPaymentService();
            var cash = new CashPayment();
            // openPay 1 switches touch pay on, and channelLimitType 1 with a list holding only the
            // cash payment's code limits it to cash.
            userConfig[UserConfigKeys.AlipayTouchPaymentConfig] = "{\"openPay\":1,\"channelLimitType\":1,\"channelLimitList\":[" + cash.GetPaymentCode() + "]}";

            Assert.False(service.IsTouchPayEnabled()); // the till is not in the device whitelist

            // The same service instance answers differently once the whitelist setting has a
            // value, so the setting is read on every call.
            settings[SystemSettingKey.AlipayTouchDeviceInWhitelist.ToString()] = "SN0001";
            Assert.True(service.IsTouchPayEnabled());
            Assert.True(service.IsTouchPaymentSupported(cash));
            // The stored-value card's payment code is not in channelLimitList, so it is refused
            // while cash is accepted.
            Assert.False(service.IsTouchPaymentSupported(new StoreValueCardPayment()));

            // openPay 0 switches touch pay off even though the whitelist setting is still present.
            userConfig[UserConfigKeys.AlipayTouchPaymentConfig] = "{\"openPay\":0}";
            Assert.False(service.IsTouchPayEnabled());
        }
    }
}
