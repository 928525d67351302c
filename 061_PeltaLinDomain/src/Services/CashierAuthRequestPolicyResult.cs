/*
 * Holds the result of a cashier authorization request policy: a joint-approval flag, the cashier
 * job numbers involved and a waiting message, with Empty as one shared default instance.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 收银员授权请求策略结果
    /// </summary>
    public class CashierAuthRequestPolicyResult
    {
        public bool UseJointApproval { get; set; }

        public string[] JointApprovalCashierJobNumbers { get; set; }

        public string WaitingMessage { get; set; }

        public static readonly CashierAuthRequestPolicyResult Empty = new CashierAuthRequestPolicyResult();
    }
}
