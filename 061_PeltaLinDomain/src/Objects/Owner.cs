/*
 * Describes a store account as the client uses it: credentials, user ids, industry settings and
 * address. Every constructor chains down to the parameterless one, so Version is set from the
 * client context's application version at construction. Several read-only values are computed on
 * first read and cached in private fields: the second industry version, the parsed address and the
 * integer forms of the two user-id strings. Address and OriginAddress share one raw value, and the
 * parsed form is rebuilt lazily after each assignment.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure;
using System;
using System.Linq;
using System.Collections.Generic;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class Owner
    {
        private SecondIndustryVersion? secondIndustryVersion;
        public Owner()
        {
            Version = PosClientContext.ApplicationVersion;
        }
        public Owner(string account, string password) : this()
        {
            Account = account;
            Password = password;
        }

        public Owner(string account, string password, bool isMaster, string userId) : this(account, password)
        {
            IsMaster = isMaster;
            UserId = userId;
        }
        public Owner(string account, string password, bool isMaster, string userId, bool useFreeTrialMode) : this(account, password, isMaster, userId)
        {
            UseFreeTrialMode = useFreeTrialMode;
        }
        [JsonProperty("account")]
        public string Account { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        public bool IsMaster { get; set; }
        public string Version { get; set; }
        [JsonProperty("type")]
        public string Type => ((int)IndustryVersion).ToString();
        public IndustryVersion IndustryVersion { get; set; }
        public SecondIndustryVersion? SecondIndustryVersion
        {
            get
            {
                if (!secondIndustryVersion.HasValue)
                {
                    // The lookup is keyed by the client context's industry version, not by this
                    // instance's IndustryVersion. It picks the first entry whose descriptions
                    // include SecondIndustry.
                    var descs = EnumExtensions.GetDescriptionsExtend<SecondIndustryVersion>(((int)PosClientContext.IndustryVersion).ToString());
                   var v=  descs.FirstOrDefault(o=>o.Value.Any(p=>p.Description==SecondIndustry));
                    // Once a value is cached, later reads skip the lookup; the internal setter can
                    // replace it.
                    secondIndustryVersion = v.Key;
                }
                return secondIndustryVersion ?? default;
            }
            internal set => secondIndustryVersion = value;
        }

        [JsonProperty("userId")]
        public string UserId { get; set; }
        public bool UseFreeTrialMode { get; set; }
        public int Enable { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        private readonly object addressLock = new object();
        private string _address;
        private string _originAddress;
        /// <summary>
        /// Assigning either Address or OriginAddress stores the raw text and drops the parsed form,
        /// so the next Address read parses again.
        /// </summary>
        private void ResetAddress(string value)
        {
            _originAddress = value;
            _address = null;
        }
        public string Address
        {
            get
            {
                // Lazy parse with a double check. The fields are copied to locals and checked
                // again under the lock, so a reader that waited reuses the result another thread
                // stored. A null raw address yields null.
                string _result = _address;
                if (_result == null)
                {
                    var originAddress = _originAddress;
                    if (originAddress != null)
                    {
                        lock (addressLock)
                        {
                            _result = _address;
                            originAddress = _originAddress;
                            if (_result == null && originAddress != null)
                                _address = _result = ChineseAddress.Parse(originAddress).ToAddressString(false);
                        }
                    }
                }
                return _result;
            }
            set =>ResetAddress(value);
        }
        public string OriginAddress
        {
            get => _originAddress;
            set => ResetAddress(value);
        }
        public string Tel { get; set; }
        public string ManageSiteIndustry { get; set; }
        public string SecondIndustry { get; set; }

        public string Ip { get; set; }
        public string ParentUserId { get; set; }
        public bool IsChainStore { get; set; }
        public int IsUserGroupParent { get; set; }
        public int Vip { get; set; }
        public DateTime CreatedDatetime { get; set; }
        public string Number { get; set; }
        private int? userIdInt;
        public int UserIdInt {
            get {
                if (!userIdInt.HasValue)
                {
                   // Parses once and caches the value on success. If UserId is not a valid
                   // integer, the result is 0 and parsing is tried again on the next read. After a
                   // successful parse, a later change to UserId is not reflected.
                   if( int.TryParse(UserId, out var _result))
                    {
                        userIdInt = _result;
                    }
                }
                return userIdInt.GetValueOrDefault();
            }
        }
        private int? parentUserIdInt;

        public int ParentUserIdInt
        {
            get
            {
                if (!parentUserIdInt.HasValue)
                {
                    // Uses the same caching as UserIdInt: the result is 0 while ParentUserId does
                    // not parse.
                    if (int.TryParse(ParentUserId, out var _result))
                    {
                        parentUserIdInt = _result;
                    }
                }
                return parentUserIdInt.GetValueOrDefault();
            }
        }
    }
    
}
