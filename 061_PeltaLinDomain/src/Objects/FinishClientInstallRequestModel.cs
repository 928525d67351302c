/*
 * Serializable request body that reports an install outcome for an upgrade rule, with its duration
 * in milliseconds, the previous version and the account.
 */
using System;

namespace PeltaLin.Domain.Objects
{
	[Serializable]
    public class FinishClientInstallRequestModel:BaseApiModel
    {
        public long upgradeRuleUid { get; set; }
        public bool installSuccess { get; set; }
        public long installCostTimeMillis { get; set; }
        public string oldVersion { get; set; }
        public string account { get; set; }
    }

    
}
