/*
 * Pays part of an order with third-party coupons. Premise must run first: it reads three ids and
 * the service address from an INI file, and the write-off request depends on them.
 * WriteOffCouponFromHttpRequest signs and sends one coupon write-off to that address and returns
 * the parsed reply. DoPay records each written-off coupon on the ticket and in the union pay
 * result repository, using the CurrentContext that Caculate stores. Caculate decides PayAmount
 * from the requested amount or the prepaid card total.
 */
using System;
using System.Linq;
using System.Text;
using PeltaLin.Domain.Services;
using System.IO;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices;
using PeltaLin.Infrastructure.Security;
using System.Collections.ObjectModel;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.PaymentModule.Implementations
{
    public class FenmeRixCouponPayment : RecordPayment
    {
        #region 属性
        /// <summary>
        /// Premise fails with a message when no file exists at this path.
        /// </summary>
        private const string ComponentPath = @"C:\gmc\ICBC\tonghe.ini";

        /// <summary>
        /// Filled by Premise and copied into every write-off request and its signature.
        /// </summary>
        public string channelNo { get; set; }

        public string merchantNo { get; set; }

        public string storeNo { get; set; }

        /// <summary>
        /// Appended as key= only when hashing the signature; it never appears in the sent query.
        /// </summary>
        public string Key => "YOUR_SIGN_KEY";

        /// <summary>
        /// Stays empty until Premise parses the configured address, and write-offs are posted here.
        /// </summary>
        private string queryCouponUrl = string.Empty;
        #endregion

        public FenmeRixCouponPayment() : base(-1175, LocalizeExtensions.Localize("Key_三方优惠券","PeltaLin.PaymentModule","三方优惠券"), "三方优惠券") { }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            CurrentContext = context;

            var orderAmount = Math.Abs(context.OrderAmount);
            var payableAmount = Math.Abs(context.PayableAmount);
            var oldPayAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            var newPayAmount = Math.Abs(context.RequestPayAmount);
            var unPayAmount = payableAmount - oldPayAmount;

            var payAmount = context.UsedPrepaidCards?.Sum(o => o.amount) ?? decimal.Zero;

            // A request larger than the unpaid rest is refused. With payable 100 and 30 paid, 70
            // remains, so a request of 80 fails.
            if (newPayAmount > unPayAmount)
            {
                msg = LocalizeExtensions.Localize("Key_支付金额大于应支付金额", "PeltaLin.PaymentModule", "支付金额大于应支付金额，请检查！");
                return false;
            }

            // A zero request takes the smaller of the unpaid rest and the prepaid card total,
            // which is 0 when there are no cards. With 70 unpaid, cards of 50 give 50 and cards of
            // 90 give 70.
            if (newPayAmount == decimal.Zero)
            {
                if (unPayAmount > payAmount)
                    PayAmount = payAmount;
                else
                    PayAmount = unPayAmount;
            }
            else
            {
                PayAmount = newPayAmount;
            }

            this.BookAmount = this.PayAmount;
            return true;

        }

        /// <summary>
        /// Returns false with a message when the file is missing, the address cannot be parsed or
        /// reading throws. Ids read before a parse failure stay set.
        /// </summary>
        public override bool Premise(out string msg)
        {
            var result = base.Premise(out msg);
            if (File.Exists(ComponentPath))
            {
                try
                {
                    IniFileHelper iniFileHelper = new IniFileHelper(ComponentPath);
                    StringBuilder sectionInfo = new StringBuilder(20);
                    iniFileHelper.GetIniString("YiSheng", "channelId", "", sectionInfo, 20);
                    this.channelNo = sectionInfo.ToString();
                    sectionInfo = new StringBuilder(30);
                    iniFileHelper.GetIniString("YiSheng", "merId", "", sectionInfo, 30);
                    this.merchantNo = sectionInfo.ToString();
                    sectionInfo = new StringBuilder(30);
                    iniFileHelper.GetIniString("YiSheng", "termId", "", sectionInfo, 30);
                    this.storeNo = sectionInfo.ToString();
                    sectionInfo = new StringBuilder(50);
                    iniFileHelper.GetIniString("YiSheng", "requestUrl", "", sectionInfo, 50);
                    //如下将从配置文件中取出的三方优惠券核销url做解析，从中取出xxxx.xxxxx.xxx//xxxx后用于生成最终url
                    var urlArr = sectionInfo.ToString().Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                    if (urlArr.Length >= 2)
                        this.queryCouponUrl = urlArr[0] + "//" + urlArr[1] + "/api/coupon/writeoff";
                    else
                    {
                        msg = LocalizeExtensions.Localize("三方优惠券核销地址设置有误，请确认！", "PeltaLin.PaymentModule");
                        return false;
                    }

                    msg = "";
                    result = true;
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    result = false;
                }
            }
            else
            {
                msg = LocalizeExtensions.Localize("tonghe.ini文件不存在，请确认！", "PeltaLin.PaymentModule");
                result = false;
            }

            return result;
        }

        public FenmeRixCouponWriteOffResponseModel WriteOffCouponFromHttpRequest(string authCode, string orderUid, int rechargeState, out string msg)
        {
            msg = string.Empty;
            try
            {
                FenmeRixCouponWriteOffRequestModel requestModel = new FenmeRixCouponWriteOffRequestModel();
                requestModel.channelNo = this.channelNo;
                requestModel.merchantNo = this.merchantNo;
                requestModel.storeNo = this.storeNo;
                requestModel.protocolVer = "1.0";
                requestModel.sign = "";
                requestModel.appId = "YOUR_APP_ID";//AppID与MD5验签的Key是一一对应关系，双方约定后固定填写
                var num = new Random();
                // The value falls between 10000 and int.MaxValue - 8.
                requestModel.random = num.Next(10000, int.MaxValue - 7).ToString();
                requestModel.authCode = authCode;//卡券码(目前只支持微信卡券码) 例：32位数字微信卡券码
                requestModel.terOrderNo = orderUid.ToString();
                requestModel.rechargeState = rechargeState; //1 消费的单内优惠的全部核销完才回 2 消费开单即回

                // Parameters are listed in alphabetical order of name. The same string is both
                // hashed and sent as the URL query.
                var queryValue = $"appId={requestModel.appId}&authCode={requestModel.authCode}&channelNo={requestModel.channelNo}" +
                    $"&merchantNo={requestModel.merchantNo}&protocolVer={requestModel.protocolVer}" +
                    $"&random={requestModel.random}&rechargeState={requestModel.rechargeState}&storeNo={requestModel.storeNo}&terOrderNo={requestModel.terOrderNo}";
                var paras = $"{queryValue}&key={this.Key}";
                // The signature is the uppercase MD5 hex of the query followed by &key=Key.
                requestModel.sign = MD5Crypto.EncryptOutputHex(paras).ToUpper();


                // The signed query goes in the URL, and the body carries the same model, sign
                // included.
                var requestSetting = new HttpRequestSetting<FenmeRixCouponWriteOffRequestModel>(this.queryCouponUrl + $"?{queryValue}&sign={requestModel.sign}", requestModel, Encoding.UTF8);
                requestSetting.ContentType = "text/html";
                var responseModel = new HttpCommonRequest(requestSetting).GetResultWithJson<FenmeRixCouponWriteOffResponseModel>(); ;
                return responseModel;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return null;
        }

        /// <summary>
        /// For each coupon, adds its name and code to the ticket remarks and stores its response
        /// code, amount, merchant and write-off time against the order serial number. usedCoupons
        /// must not be null.
        /// </summary>
        public void DoPay(ObservableCollection<FenmeRixCouponWriteOffResponseModel> usedCoupons)
        {
            var unionPayResultRepository = ObjectsContainer.GetObject<IUnionPayResultRepository>(false);
            foreach(var item in usedCoupons)
            {
                this.CurrentContext.AppendPaymentRemarkToTicket(string.Format(LocalizeExtensions.Localize("三方优惠券：{0}-{1}", "PeltaLin.PaymentModule"), item.couponName, item.couponCode));

                var unionPayResult = new UnionPayResult();
                unionPayResult.RetCode = item.respCode;
                unionPayResult.CertificateNumber = item.couponCode;
                unionPayResult.Amount = item.couponMoney.ToString();
                unionPayResult.OrderUId = this.CurrentContext.GetOrderSN();
                unionPayResult.Message = item.respMsg;
                unionPayResult.MerchantNumber = item.merchantno;
                unionPayResult.TradingDate = item.writeOffTime;
                unionPayResult.CreateDate = DateTime.Now;
                unionPayResultRepository.Add(unionPayResult);
            }
        }
    }
}
