/*
 * Holds one user's invoice and printing settings and answers whether a payment method is allowed
 * under the comma-separated deny list in notAllowPaymethodCode. The string overload looks the
 * method name up among the payments from IPaymentRepository and then defers to the integer
 * overload with that payment's code. The two Create factories read the same column names, one from
 * a DbDataReader and one from a DataRow.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    public class InvoiceUserSetting
    {
        public long? uid { get; set; }
        public int? userId { get; set; }
        public int? invoiceEnable { get; set; }
        public string notAllowPaymethodCode { get; set; }
        /// <summary>
        /// 3:收银员是否允许打印预结单
        /// PrintCashGather和PrintCashSummary参数现在意思已经更改：
        /// 现在PrintCashGather控制自动打印预结单时的格式，PrintCashSummary控制收银员手动打印
        /// 以前的POS会覆盖到这台操作系统，当然，在打印预结单的时候优先使用本字段判断
        /// 如果不允许打印预结单，那么通过收银台操作打印时给出提示（在收银台操作区增加提示信息）
        /// </summary>
        public int? placeOrderPrintType { get; set; }
        /// <summary>
        /// 是否允许远程订单触发打印发票
        /// </summary>
        public int? thirdOrderInvoiceEnable { get; set; }
        /// <summary>
        /// 第三方发票打印应收收款分界面，万元为递增单位，如果是5000，那么就是超过5000元会打印
        /// </summary>
        public int? thirdOrderInoviceAmount { get; set; }
        /// <summary>
        /// 是否允许顾客充值时，打印发票
        /// </summary>
        public int? clientCustomerRechargeInvoiceSetting { get; set; }
        /// <summary>
        /// 前台客人充值打印类型
        /// </summary>
        public int? rechargePrintType { get; set; }

        public bool AllowPaymethodCode(int payCode)
        {
            // Entries are compared as whole strings. With "3,12", code 12 is denied and code 1 is
            // allowed. A null setting allows every code, and an empty setting splits to a single
            // empty entry, so it allows every code as well.
            var codes = notAllowPaymethodCode?.Split(',');
            if (codes == null)
                return true;
            return !codes.Contains(payCode.ToString());
        }

        /// <summary>
        /// The payments are fetched from the repository on every call, and the first one whose
        /// PayMethod equals the name is used. An unknown name is treated as allowed.
        /// </summary>
        public bool AllowPaymethodCode(string paymethod)
        {
            var repo = InstanceFactory.Current.GetInstance<IPaymentRepository>();
            var data = repo.GetAllPayments(true, true);

            var item = data.FirstOrDefault(o => o.PayMethod == paymethod);
            if (item == null)
                return true;

            return AllowPaymethodCode(item.PayMethodCode);
        }

        /// <summary>
        /// Column names must match these exact spellings, including thirdOrderInoviceAmount. Each
        /// value is read through the GetValue&lt;T&gt; extension into the nullable properties.
        /// </summary>
        internal static InvoiceUserSetting Create(DbDataReader row)
        {
            return new InvoiceUserSetting
            {
                clientCustomerRechargeInvoiceSetting = row.GetValue<int>("clientCustomerRechargeInvoiceSetting"),
                invoiceEnable = row.GetValue<int>("invoiceEnable"),
                notAllowPaymethodCode = row.GetValue<string>("notAllowPaymethodCode"),
                placeOrderPrintType = row.GetValue<int>("placeOrderPrintType"),
                rechargePrintType = row.GetValue<int>("rechargePrintType"),
                thirdOrderInoviceAmount = row.GetValue<int>("thirdOrderInoviceAmount"),
                thirdOrderInvoiceEnable = row.GetValue<int>("thirdOrderInvoiceEnable"),
                uid = row.GetValue<long>("uid"),
                userId = row.GetValue<int>("userId")
            };
        }

        /// <summary>
        /// Same mapping as the DbDataReader overload. Keep the two lists of columns in step when a
        /// field is added.
        /// </summary>
        internal static InvoiceUserSetting Create(DataRow row)
        {
            return new InvoiceUserSetting
            {
                clientCustomerRechargeInvoiceSetting = row.GetValue<int>("clientCustomerRechargeInvoiceSetting"),
                invoiceEnable = row.GetValue<int>("invoiceEnable"),
                notAllowPaymethodCode = row.GetValue<string>("notAllowPaymethodCode"),
                placeOrderPrintType = row.GetValue<int>("placeOrderPrintType"),
                rechargePrintType = row.GetValue<int>("rechargePrintType"),
                thirdOrderInoviceAmount = row.GetValue<int>("thirdOrderInoviceAmount"),
                thirdOrderInvoiceEnable = row.GetValue<int>("thirdOrderInvoiceEnable"),
                uid = row.GetValue<long>("uid"),
                userId = row.GetValue<int>("userId")
            };
        }
    }
}
