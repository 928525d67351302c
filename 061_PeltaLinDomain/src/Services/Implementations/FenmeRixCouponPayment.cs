/*
 * Handles a third-party coupon payment that is written off over HTTP. Premise reads the channel,
 * merchant and terminal numbers and the service address from an INI file, and it must succeed
 * before WriteOffCouponFromHttpRequest has a target URL. The write-off request is signed with an
 * uppercase MD5 over its sorted fields plus a key. Caculate decides PayAmount from what is still
 * owed and the prepaid card amounts. DoPay records each write-off result as a UnionPayResult and
 * adds a remark to the ticket; it does not change PayStatus.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Infrastructure.IO;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.Infrastructure.Security;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.Domain.Services.Implementations
{
    public class FenmeRixCouponPayment : RecordPayment
    {
        const string ComponentPath = @"C:\gmc\ICBC\tonghe.ini";
        public FenmeRixCouponPayment() : base(-1175, LocalizeExtensions.Localize("Key_三方优惠券", "Full", defaultText: "三方优惠券"), "三方优惠券")
        {
        }

        /// <summary>
        /// 核销发送数据
        /// </summary>
        public string channelNo { get; set; }    
        public string merchantNo { get; set; }     
        public string storeNo { get; set; }     
        /// <summary>
        /// Appended as the final key= field when building the request signature.
        /// </summary>
        public string Key { get
            {
                return "<SIGN_KEY>";
            }
        } 

        /// <summary>
        /// Stays empty until Premise has read and rebuilt the address.
        /// </summary>
        private string queryCouponUrl = string.Empty;

        /// <summary>
        /// Works on absolute values, so negative order amounts are compared by size. A requested
        /// amount above what remains is rejected, and zero means pay what remains, capped by the
        /// prepaid cards' total.
        /// </summary>
        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            this.CurrentContext = context;
            decimal orderAmount = Math.Abs(context.OrderAmount);
            decimal payable = Math.Abs(context.PayableAmount);
            decimal paidAmount = Math.Abs(context.GetPaidAmount(this));
            decimal requestPay = Math.Abs(context.RequestPayAmount);
            decimal leftAmount = payable - paidAmount;
            decimal cardLeftAmount = context.UsedPrepaidCards?.Sum(o => o.amount) ?? 0;
            if (requestPay > leftAmount)
            {
                msg = LocalizeExtensions.Localize("Key_支付金额大于应支付金额", "Full", defaultText: "支付金额大于应支付金额，请检查！");
                return false;
            }
            else if (requestPay == 0)//按未支付支账
            {
                // Payable 100 with 30 paid leaves 70; cards totalling 50 set PayAmount to 50, and
                // cards totalling 90 set it to 70.
                if (leftAmount > cardLeftAmount)
                {
                    this.PayAmount = cardLeftAmount;
                }
                else
                {
                    this.PayAmount = leftAmount;
                }
            }
            else
            {
                this.PayAmount = requestPay;
            }
            // BookAmount always equals the chosen PayAmount.
            this.BookAmount = this.PayAmount;
            return true;
        }

        /// <summary>
        /// Base checks run first. Then a missing INI file, an unusable address or any read
        /// exception gives false with a message.
        /// </summary>
        public override bool Premise(out string msg)
        {
            var success = base.Premise(out msg);
            if (!success)
                return false;
            if (File.Exists(ComponentPath))
            {
                try
                {
                    IniFileHelper ini = new IniFileHelper(ComponentPath);
                    StringBuilder sb = new StringBuilder(20);
                    ini.GetIniString("YiSheng", "channelId", "", sb, 20);
                    channelNo = sb.ToString();
                    sb = new StringBuilder(30);
                    ini.GetIniString("YiSheng", "merId", "", sb, 30);
                    merchantNo = sb.ToString();
                    sb = new StringBuilder(20);
                    ini.GetIniString("YiSheng", "termId", "", sb, 30);
                    storeNo = sb.ToString();
                    sb = new StringBuilder(50);
                    ini.GetIniString("YiSheng", "requestUrl", "", sb, 50);
                    string asd = sb.ToString();
                    // Splitting on '/' and dropping empty parts leaves the scheme and host as the
                    // first two pieces, so any path in the configured address is replaced by the
                    // fixed write-off path.
                    string[] dataArr = asd.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (dataArr.Length >= 2)
                        queryCouponUrl = dataArr[0] + "//" + dataArr[1] + "/api/coupon/writeoff";
                    else
                    {
                        msg = "三方优惠券核销地址设置有误，请确认！";
                        return false;
                    }
                    msg = "";
                    success = true;
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    success = false;
                }
            }
            else
            {
                msg = "tonghe.ini文件不存在，请确认！";
                success = false;
            }

            return success;
        }

        /// <summary>
        /// 通过HTTP方式进行核销
        /// </summary>
        /// <returns>核销结果</returns>
        public FenmeRixCouponWriteOffResponseModel WriteOffCouponFromHttpRequest(string authCode, string orderUid, int rechargeState, out string msg)
        {
            msg = string.Empty;
            try
            {
                FenmeRixCouponWriteOffRequestModel request = new FenmeRixCouponWriteOffRequestModel();
                request.channelNo = this.channelNo;
                request.merchantNo = this.merchantNo;
                request.storeNo = this.storeNo;
                request.protocolVer = "1.0";
                request.sign = "";
                request.appId = "<APP_ID>";
                byte[] randomBytes = new byte[4];
                using (var rng = new RNGCryptoServiceProvider())
                {
                    rng.GetBytes(randomBytes);
                }
                // The unsigned value modulo 2147473640 plus 10000 gives a number from 10000 to
                // 2147483639, which stays within int range.
                request.random = (10000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % (2147483640u - 10000u))).ToString();
                request.authCode = authCode;
                request.terOrderNo = orderUid.ToString();
                request.rechargeState = rechargeState;
                // Fields are listed in alphabetical key order; the same string is both signed and
                // sent as the query string.
                string stringSignTemp =string.Format("appId={0}&authCode={1}&channelNo={2}&merchantNo={3}&protocolVer={4}&random={5}&rechargeState={6}&storeNo={7}&terOrderNo={8}", request.appId, request.authCode, request.channelNo, request.merchantNo, request.protocolVer, request.random, request.rechargeState, request.storeNo, request.terOrderNo);
                //MD5加密
                string returnSignStr = string.Format("{0}&key={1}", stringSignTemp, Key);
                // The sign is the uppercase MD5 hex of the field string followed by key=Key.
                request.sign = MD5Crypto.EncryptOutputHex(returnSignStr).ToUpper();

                // The URL has no base address when Premise has not run successfully.
                string URL = queryCouponUrl + string.Format("?{0}&sign={1}",stringSignTemp, request.sign);
                HttpRequestSetting<FenmeRixCouponWriteOffRequestModel> setting = new HttpRequestSetting<FenmeRixCouponWriteOffRequestModel>(URL, request, Encoding.UTF8);
                setting.ContentType = "text/html";

                HttpCommonRequest http = new HttpCommonRequest(setting);
                var model = http.GetResultWithJson<FenmeRixCouponWriteOffResponseModel>();
                return model;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return null;
        }

        /// <summary>
        /// Writes one UnionPayResult per write-off response, keyed by the order serial number, and
        /// appends a coupon name and code remark for each.
        /// </summary>
        public void DoPay(ObservableCollection<FenmeRixCouponWriteOffResponseModel> usedCoupons)
        {
            var repository = ObjectsContainer.GetObject<Repositories.IUnionPayResultRepository>();
            foreach (var item in usedCoupons)
            {
                CurrentContext.AppendPaymentRemarkToTicket(string.Format("三方优惠券：{0}-{1}", item.couponName,item.couponCode));
                UnionPayResult unionPayResult = new UnionPayResult();
                unionPayResult.RetCode = item.respCode;
                unionPayResult.CertificateNumber = item.couponCode;
                unionPayResult.Amount = item.couponMoney.ToString();
                unionPayResult.OrderUId = CurrentContext.GetOrderSN();
                unionPayResult.Message = item.respMsg;
                unionPayResult.MerchantNumber = item.merchantno;
                unionPayResult.TradingDate = item.writeOffTime;
                unionPayResult.CreateDate = DateTime.Now;
                repository.Add(unionPayResult);
            }
        }

        
    }
}
