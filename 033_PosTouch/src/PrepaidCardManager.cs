/*
 * Wraps prepaid-card operations. Querying a card, batch activation and saving invoice content each
 * post a JSON body to an API endpoint through WebHelper and turn the response Status into a return
 * value plus a message, while rule lookups go to a local PrepaidCardService. The two Validate
 * methods check a PrepaidCardRule in a fixed order and report only the first failing condition.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Windows;
using PeltaLin.Domain.Objects;
using PosTouch.DAL;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure;
using SecurityContext = PeltaLin.Domain.Objects.SecurityContext;

namespace PosTouch
{
    class PrepaidCardManager
    {
        private static PrepaidCardService _service = new PrepaidCardService();
        /// <summary>
        /// 通过卡号查询卡内信息
        /// </summary>
        /// <returns></returns>
        public static PrepaidCardResult QueryPrepaidCard(string number, out string msg)
        {
            msg = string.Empty;
            // The request model is constructed from the current SecurityContext account, so the
            // caller supplies only the card number.
            PrepaidCardRequestModel model = new PrepaidCardRequestModel(SecurityContext.Account);
            model.number = number;
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/prepaidCard/queryPrepaidCard");
            string reqJsonString = model.ToJson();
            string jsonStr = WebHelper.RequestUrl(url, reqJsonString);

            PrepaidCardReponseModel response = jsonStr.ToObject<PrepaidCardReponseModel>();
            // On success a missing data object sets a not-found message and null is returned; on
            // failure the server message is passed through and null is returned as well.
            if (response.Status == Status.success)
            {
                if (response.data == null)
                {
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = "找不到该卡";
                    }
                }
                return response.data;
            }
            else
            {
                msg = response.GetMsg();
                return null;
            }
        }

        /// <summary>
        /// 批量激活卡
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool ActivateCard(ActivatePrepaidCardRequestModel requestModel, out string msg)
        {
            msg = string.Empty;
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/prepaidCard/batchActivateCard");
            string reqContent = requestModel.ToJson();
            string jsonStr = WebHelper.RequestUrl(url, reqContent);
            NewJsonResult response = jsonStr.ToObject<NewJsonResult>();
            // Success yields true with an empty msg; otherwise msg carries the server's message
            // and false is returned, the same pattern SaveInvoiceContent follows.
            if (response.Status == Status.success)
            {
                return true;
            }
            else
            {
                msg = response.GetMsg();
                return false;
            }
        }

        public static bool IsExistsPrepaidCardRule()
        {
            return _service.IsExistsPrepaidCardRule();
        }

        /// <summary>
        /// 支付时验证是否合法 
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool ValidateInCashier(PrepaidCardRule rule, out string msg)
        {
            msg = string.Empty;
            // Checks run in order not-yet-started, expired, disabled, and the first match sets
            // msg. For example, a rule starting tomorrow that is also disabled reports only that
            // it is not yet in effect. A null begin or end time leaves that bound open, and both
            // are compared with local DateTime.Now.
            if (rule.beginDateTime != null && rule.beginDateTime > DateTime.Now)
            {
                // The start date is shown as two-digit year, month and day.
                msg = string.Format("该卡未生效，请于{0}后再消费", rule.beginDateTime?.ToString("yy-MM-dd"));
            }
            else if (rule.endDateTime != null && rule.endDateTime < DateTime.Now)
            {
                msg = "该卡已过期";
            }
            else if (rule.enable != 1)
            {
                msg = "该卡已被删除";
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 在购物卡购买的时候，是否合法
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool ValidateInBuy(PrepaidCardRule rule, out string msg)
        {
            msg = string.Empty;
            // Unlike the cashier check there is no start-date test, so a card not yet in effect
            // still passes; it must, however, be enabled and have sellInRShop set to 1.
            if (rule.endDateTime != null && rule.endDateTime < DateTime.Now)
            {
                msg = "该卡已过期";
            }
            else if (rule.enable != 1)
            {
                msg = "该卡已被删除";
            }
            else if (rule.sellInRShop != 1)
            {
                msg = "该卡不支持在实体店销售，请确认！";
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通过服务端的UID查询卡里的规则
        /// </summary>
        /// <param name="ruleUId"></param>
        /// <returns></returns>
        public static PrepaidCardRule GetPrepaidCardRuleByUId(long ruleUId)
        {
            return _service.GetPrepaidCardRuleByUId(ruleUId);
        }

        public static bool SaveInvoiceContent(SaveInvoiceContentRequestModel requestModel, out string msg)
        {
            msg = string.Empty;
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/invoice/saveInvoiceContent");
            string reqContent = requestModel.ToJson();
            string jsonStr = WebHelper.RequestUrl(url, reqContent);
            NewJsonResult response = jsonStr.ToObject<NewJsonResult>();
            if (response.Status == Status.success)
            {
                return true;
            }
            else
            {
                msg = response.GetMsg();
                return false;
            }
        }
    }
}
