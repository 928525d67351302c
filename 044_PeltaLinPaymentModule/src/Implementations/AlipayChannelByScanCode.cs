/*
 * Splits a scanned barcode@uid payment code and looks up the member bound to that uid.
 * GetCustomerByScanCode parses the code with TryPraseNFCScanCode, then GetCustomerByAlipayUid
 * keeps an identified current customer or queries ICustomerServices with the stored BPaaS NFC
 * setting's templateId. The barcode half is returned through payBarcode either way.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 支付宝用户扫手机获取uid和当前屏幕条码做round2查询
    /// </summary>
    public class AlipayChannelByScanCode : ThridPayChannelByScanCode, IQueryCustomerByScanCode
    {
        const string REGEX_PATTERN = @"^(?:2[5-9]|30)\d{14,22}(@\d+)?$";
        const char splitChar = '@';
        public AlipayChannelByScanCode(string channelName, int payCode)
            : base(channelName, payCode, REGEX_PATTERN, 0)
        {
        }

        public bool TryPraseNFCScanCode(string scanCode, out string alipayUid, out string payBarcode)
        {
            payBarcode = scanCode;
            alipayUid = null;
            if (string.IsNullOrWhiteSpace(scanCode))
            {
                return false;
            }
            // "25123456789012345@77" gives barcode "25123456789012345" and uid "77". Parts after a
            // second '@' are dropped, and with no '@' payBarcode stays the whole code.
            var strArr = scanCode.Split(splitChar);
            if (strArr.Length <= 1)
            {
                return false;
            }
            payBarcode = strArr[0];
            alipayUid = strArr[1];
            return true;
        }

        public Customer GetCustomerByAlipayUid(string alipayUid, Customer currentCustomer)
        {
            // An identified member wins, and alipayUid is not looked at.
            if (currentCustomer != null && currentCustomer.UId != 0)
            {
                //存在会员
                return currentCustomer;
            }
            //根据bpass查询到对应templateid，然后调用查询会员接口
            var repositoryAliNfc = InstanceFactory.Current.GetInstance<IAlipayBPaasNfcMemberSettingRepository>();
            var aliNfcMember = repositoryAliNfc.Get();
            if (aliNfcMember == null)
            {
                return null;
            }

            //是否新绑卡
            if (!string.IsNullOrEmpty(aliNfcMember.templateId) && !string.IsNullOrEmpty(alipayUid))
            {
                //根据支付宝userId查询小会员是否已经存在
                var _customerServices = InstanceFactory.Current.GetInstance<ICustomerServices>();

                string errUrl;
                Customer cardMember;
                // On a failed query, errUrl holds the text shown in the alert.
                if (!_customerServices.QueryCustomerByAliUserId(alipayUid, aliNfcMember.templateId, out cardMember, out errUrl))
                {
                    var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                    messageController.Alert(errUrl, null, null, null);
                    return null;
                }
                // A member found with UId 0 or Enable 0 counts as not found.
                if (cardMember == null || cardMember.UId == 0 || cardMember.Enable == 0)
                {
                    return null;
                }
                else
                {
                    return cardMember;
                }
            }
            return null;
        }
        public Customer GetCustomerByScanCode(string scanCode, Customer currentCustomer, out string payBarcode)
        {
            string alipayUid;
            // Without a uid part this returns null even if currentCustomer is set.
            if (!TryPraseNFCScanCode(scanCode, out alipayUid, out payBarcode))
            {
                return null;
            }
            return GetCustomerByAlipayUid(alipayUid, currentCustomer);
        }
    }
}
