/*
 * Drives a card payment terminal through a native library loaded at run time. ReLoadDll loads the
 * library from a path and binds its PutValue, TransProcess and GetValue exports to static
 * delegates that all calls share. Payment, BackPay and Reprint each pass a transaction type code
 * and a formatted amount to submit. submit writes the request fields by name, runs the
 * transaction, reads the reply fields into a UnionPayResult, and reports success when the code is
 * "00". submit unloads the library when it finishes, and ReLoadDll is the only code here that
 * loads it. Print queues a receipt text file for the app printer.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.UniversalElectronicPay
{
    internal class CallUniversalElectronicPay
    {

        protected delegate int MyPutValue(string name, string value);
        protected delegate string MyGetValue(string name);
        protected delegate void MyTransProcess();
        /// <summary>
        /// These are static, so one loaded library and one set of delegates are shared by every
        /// call. They stay null until ReLoadDll runs.
        /// </summary>
        static DLLInvoke dynamicDll = null;
        static MyPutValue PutValue;
        static MyTransProcess TransProcess;
        static MyGetValue GetValue;

        /// <summary>
        ///  加载DLL
        /// </summary>
        /// <param name="strDllPath"></param>
        public static void ReLoadDll(string strDllPath)
        {
            // Any library already held is unloaded before a new one replaces it.
            if (dynamicDll != null)
            {
                dynamicDll.UnLoadDll();
            }

            dynamicDll = new DLLInvoke(strDllPath);
            // Each export is looked up by name and cast to the matching delegate type, so its
            // native signature has to agree with that delegate.
            PutValue = (MyPutValue)dynamicDll.Invoke("PutValue", typeof(MyPutValue));
            TransProcess = (MyTransProcess)dynamicDll.Invoke("TransProcess", typeof(MyTransProcess));
            GetValue = (MyGetValue)dynamicDll.Invoke("GetValue", typeof(MyGetValue));
        }

        #region 支付

        /// <summary>
        /// 银联支付
        /// </summary>
        /// <param name="amount">金额</param>
        /// <param name="unionPayResult">支付结果</param>
        /// <returns></returns>
        public static bool Payment(decimal amount, out UnionPayResult unionPayResult)
        {
            // A sale sends type code "000" with empty original-transaction fields. Only a refund
            // or a reprint refers to an earlier transaction.
            return submit("000", formatAmount(amount), "", "", "", out unionPayResult);
        }

        /// <summary>
        /// 银联退货
        /// </summary>
        /// <param name="amount">金额</param>
        /// <param name="oldTraceNumber">原交易终端流水 可变长度，最大12位</param>
        /// <param name="hostserialNumber">原交易系统参考号 可变长度，最大12位</param>
        /// <param name="transDate">原交易日期 可变长度，最大4位</param>
        /// <param name="unionPayResult">退货结果</param>
        /// <returns></returns>
        public static bool BackPay(decimal amount, string oldTraceNumber, string hostserialNumber, string transDate, out UnionPayResult unionPayResult)
        {
            // A refund sends type code "001" with the amount plus the original trace number,
            // reference number and date.
            return submit("001", formatAmount(amount), oldTraceNumber, hostserialNumber, transDate, out unionPayResult);
        }

        /// <summary>
        /// 银联重打单
        /// </summary>
        /// <param name="oldTraceNumber">原交易终端流水 可变长度，最大12位</param>
        /// <param name="hostserialNumber">原交易系统参考号 可变长度，最大12位</param>
        /// <param name="transDate">原交易日期 可变长度，最大4位</param>
        /// <param name="unionPayResult">重打单结果</param>
        /// <returns></returns>
        public static bool Reprint(string oldTraceNumber, string hostserialNumber, string transDate, out UnionPayResult unionPayResult)
        {
            // A reprint has no amount of its own, so zero is formatted, giving "000000000000".
            return submit("002", formatAmount(0), oldTraceNumber, hostserialNumber, transDate, out unionPayResult);
        }

        /// <summary>
        /// 打印小票
        /// </summary>
        /// <param name="pay"></param>
        public static void Print(UniversalElectronicPayConfig.Pay pay)
        {
            string filePath = pay.printFilePath;

            if (File.Exists(filePath))
            {
                // Encoding.Default reads the file in the system's default code page.
                string txt = File.ReadAllText(filePath, Encoding.Default);

                AppPrinter.getAppPrinter().AddTicketItem("", new P.TextTemp(txt));
            }
            else
            {
                // A missing file is logged and nothing is printed. No exception reaches the
                // caller.
                LoggerFactory.GetLogger().ErrorAsync("没有找到" + pay.name + "交易小票，无法打印：" + filePath);
            }
        }

        /// <summary>
        /// 金额格式化为12位数字，不足则向左补0，
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        private static string formatAmount(decimal amount)
        {
            // Rounds to cents first, with halves going away from zero. For example, 12.345 becomes
            // 12.35, times 100 gives 1235, and padding gives "000000001235".
            amount = Math.Round(amount, 2, MidpointRounding.AwayFromZero);
            return Convert.ToInt64(amount * 100).ToString().PadLeft(12, '0');
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="transType">交易类型</param>
        /// <param name="amount">交易金额 必填，无小数点，不足12位左补0，不能为空</param>
        /// <param name="oldTraceNumber">原交易终端流水 可变长度，最大12位</param>
        /// <param name="hostserialNumber">原交易系统参考号 可变长度，最大12位</param>
        /// <param name="transDate">原交易日期 可变长度，最大4位</param>
        /// <returns></returns>
        private static bool submit(string transType, string amount, string oldTraceNumber, string hostserialNumber, string transDate, out UnionPayResult unionPayResult)
        {
            // Stays false unless the reply is read back and its code is "00".
            bool res = false;

            try
            {
                //设置交易参数
                PutValue("transType", transType);
                PutValue("amount", amount);
                PutValue("oldTraceNumber", oldTraceNumber);
                PutValue("hostserialNumber", hostserialNumber);
                PutValue("transDate", transDate);

                //处理交易
                TransProcess();

                //获取返回数据
                unionPayResult = new UnionPayResult();
                // The reply is read by field name after TransProcess returns. RetCode comes from
                // the rejCode field.
                unionPayResult.RetCode = GetValue("rejCode");
                unionPayResult.Message = GetValue("rejCodeExplain");
                unionPayResult.BankCard = GetValue("cardNumber");
                unionPayResult.CertificateNumber = GetValue("posTraceNumber");
                unionPayResult.TradingRefNumber = GetValue("hostserialNumber");
                unionPayResult.TradingDate = GetValue("transDate");

                // Only the exact string "00" counts as success. Any other code returns false, with
                // the result still filled in so the caller can show the message and card details.
                res = unionPayResult.RetCode == "00";
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new Exception whose message starts with the
                // transaction type code, so a failed call never hands back a result object.
                throw new Exception(transType + "支付操作异常：" + ex.ToString());
            }
            finally
            {
                // This runs on success and on failure alike, so the library is released after
                // every transaction.
                dynamicDll.UnLoadDll();
            }

            return res;
        }

        #endregion
    }
}
