/*
 * Declares the cashier-manager authorization request event. Its arguments describe what needs
 * approval, such as a product, promotion rule, payment method or requested discount, and hold the
 * result: success, the approving manager's uid and that manager's lowest discount. ShowMessage is
 * gated by EnableUseCashierManagerAuth.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class RequestCashierManagerEvent : BaseEvent<RequestCashierManagerEventArgs>
    {
    }

    public class RequestCashierManagerEventArgs : BaseWindowOwner
    {
        /// <summary>
        /// 服务器鉴权提示消息(2019/01/11 因各种升级，当前严格校验，需要屏蔽收银权限验证的提示) 
        /// </summary>
        public string AuthenticationMessage { get; set; }

        /// <summary>
        /// 授权涉及的商品（赠送商品授权时校验）
        /// </summary>
        public long? ProductUId { get; set; }

        /// <summary>
        /// 展示鉴权信息
        /// </summary>
        public bool ShowMessage
        {
            // Reads false whenever EnableUseCashierManagerAuth is true, and that is its default.
            // For example, setting ShowMessage = true leaves it reading false until
            // EnableUseCashierManagerAuth is set to false.
            get => EnableUseCashierManagerAuth ? false : showMessage;
            set => showMessage = value;
        }
        
        public bool EnableUseCashierManagerAuth { get; set; } = true;

        /// <summary>
        /// Keeps the value written to ShowMessage even while the getter hides it, so it shows again
        /// as soon as the gating flag turns off.
        /// </summary>
        private bool showMessage = false;

        public string PromptWhenNoPermission { get; set; }

        public long? PromotionRuleUid { get; set; }

        public int? PaymentMethodCode { get; set; }

        public CashierAuthVerify CashierAuthVerify { get; set; }

        public decimal? RequestDiscountRate { get; set; }

        public decimal? RequestDiscountAmount { get; set; }

        public bool IsAuthBackend { get; set; }

        public bool IsSuccessed { get; set; }

        public long CashierManagerUid { get; set; }

        public int? CashierManagerLowestDiscount { get; set; }

        public decimal? CashierManagerLowestDiscountPrice { get; set; }
    }
}
