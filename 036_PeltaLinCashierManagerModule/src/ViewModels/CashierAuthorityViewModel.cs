/*
 * Runs a prompt that lets a cashier who lacks a permission get it in one of two ways. The remote
 * way shows a QR code tied to a fresh batch number and polls a service for the answer. The local
 * way takes another cashier's job number and password. The constructor evaluates an optional
 * joint-approval policy and builds the prompt texts. InitAuthCode or DirectSend registers a
 * request through CashierAuthorityService, QueryAuthResult polls it and StopAuth cancels it. The
 * shared state is AuthBatchNo: each background send compares the number it started with against
 * the current one, so a request that a newer one replaced is reported as failed. DoLogin checks
 * the typed credentials and hands off to Authorize, whose checks for each permission key fill
 * AuthResult on success.
 */
using PeltaLin.CashierManagerModule.Models;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using PeltaLin.Infrastructure.CodeEncoders;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using PosTouch.DAL;

namespace PeltaLin.CashierManagerModule.ViewModels
{
    /// <summary>
    /// Bindable supplies RaiseNotifyPropertyChanged. Properties with explicit setters raise it so a
    /// bound view refreshes, while auto-properties such as Message raise nothing when assigned.
    /// </summary>
    public class CashierAuthorityViewModel : Bindable
    {
        /// <summary>
        /// Resolved once per view model; used only to toast the service message when registering a
        /// remote request fails.
        /// </summary>
        private IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
        /// <summary>
        /// One service instance serves the authorize, cancel, query and stop calls for this prompt,
        /// so they all act on the same request lifecycle.
        /// </summary>
        private CashierAuthorityService authService = new CashierAuthorityService();

        public CashierAuthorityViewModel(CashierAuthVerify cashierAuthVerify)
        {
            this.cashierAuthVerify = cashierAuthVerify;
            // The policy may not be registered, which is why the next line uses the
            // null-conditional call and falls back to CashierAuthRequestPolicyResult.Empty.
            var requestPolicy = InstanceFactory.Current.GetInstance<ICashierAuthRequestPolicy>(null, true, null);
            JointApprovalPolicyResult = requestPolicy?.Evaluate(cashierAuthVerify) ?? CashierAuthRequestPolicyResult.Empty;
            // Both prompt texts are computed once here from the permission being verified; later
            // changes to the user config do not update them.
            Message = FormatMessage(cashierAuthVerify);
            AuthSettingNoticeMessage = FormatAuthSettingPathNotice(cashierAuthVerify);
            LoginCommand = new ActionCommand(DoLogin);
            OpenMainSiteForAuthSettingCommand = new ActionCommand(OpenMainSiteForAuthSetting);
        }
        internal IMessageController MessageController
        {
            get { return messageController; }
        }

        #region 属性
        public BaseWindowOwner ParentOwner { get; internal set; }
        public BaseWindowOwner Owner { get; internal set; }
        public string Message { get; set; }

        public string AuthSettingNoticeMessage { get; private set; }

        public CashierAuthRequestPolicyResult JointApprovalPolicyResult { get; private set; }

        public bool IsJointApprovalMode
        {
            // Joint approval applies only when a policy result exists and sets UseJointApproval.
            // In that mode SendReqeust always marks the request as sent and attaches the policy's
            // job numbers.
            get { return JointApprovalPolicyResult != null && JointApprovalPolicyResult.UseJointApproval; }
        }

        public string JointApprovalWaitingMessage
        {
            get
            {
                // A blank or missing WaitingMessage from the policy falls back to the built-in
                // waiting text.
                return string.IsNullOrWhiteSpace(JointApprovalPolicyResult?.WaitingMessage)
                    ? "等待10001&10002&10003同意授权"
                    : JointApprovalPolicyResult.WaitingMessage;
            }
        }
        /// <summary>
        /// Key for every remote call. InitAuthCode replaces it, and DirectSend replaces it when
        /// Expired; background tasks compare against it to detect a superseded request.
        /// </summary>
        public string AuthBatchNo
        {
            get { return authBatchNo; }
            set
            {
                authBatchNo = value;
                RaiseNotifyPropertyChanged("AuthBatchNo");
            }
        }

        private string BuildAuthBatchNo()
        {
            // Each request gets a new unique id. It becomes the QR payload and the number later
            // passed to QueryAuthResult and StopAuth.
            return UIdGenerator.CreateNew().ToString();
        }

        public ImageSource AuthCode
        {
            get { return authCode; }
            set
            {
                authCode = value;
                RaiseNotifyPropertyChanged("AuthCode");
            }
        }

        /// <summary>
        /// Set to five minutes after UtcNow each time SendReqeust runs, so it is a UTC time and is
        /// refreshed on every resend.
        /// </summary>
        public DateTime ExpiryDate
        {
            get { return expiryDate; }
            set
            {
                expiryDate = value;
                RaiseNotifyPropertyChanged("ExpiryDate");
            }
        }

        public DateTime? RequestDate
        {
            get { return requestDate; }
            set
            {
                requestDate = value;
                RaiseNotifyPropertyChanged("RequestDate");
            }
        }
        /// <summary>
        /// Becomes true after a successful DirectSend and is reset by StopAuth. While true, later
        /// InitAuthCode sends are still flagged as sent in SendReqeust.
        /// </summary>
        public bool DirectSent
        {
            get { return directSent; }
            set
            {
                directSent = value;
                RaiseNotifyPropertyChanged("DirectSent");
            }
        }

        /// <summary>
        /// Starts true through its field initializer, so the first DirectSend builds a new batch
        /// number and QR code. Failed or superseded InitAuthCode calls and StopAuth set it back to
        /// true.
        /// </summary>
        public bool Expired
        {
            get { return expired; }
            set
            {
                expired = value;
                RaiseNotifyPropertyChanged("Expired");
            }
        }

        /// <summary>
        /// Set by QueryAuthResult when the remote answer has state 1 or 2; the local login path
        /// never sets it.
        /// </summary>
        public bool FormMyStoreAppAuth { get; private set; }
        #endregion

        #region 请求授权
        /// <summary>
        /// The batch number and QR image are created on the calling thread; only the service call
        /// runs on the task. If InitAuthCode runs twice quickly, the first task sees currentNO
        /// differ from AuthBatchNo and returns false, clearing AuthCode and setting Expired.
        /// </summary>
        internal Task<bool> InitAuthCode()
        {
            var currentNO = AuthBatchNo = BuildAuthBatchNo();
            var qrcodeText = $"peltalin://cashierauth?no={AuthBatchNo}";
            var qrcodeImgSource= BuildAuthCode(qrcodeText);
            return Task.Factory.StartNew(() =>
            {
                // Failure and supersession are treated alike: no image is shown and the prompt
                // counts as expired.
                if (!SendReqeust(false) || currentNO != AuthBatchNo)
                {
                    AuthCode = null;
                    Expired = true;
                    return false;
                }
                else
                {
                    AuthCode = qrcodeImgSource;
                    Expired = false;
                    return true;
                }
            });
        }

        /// <summary>
        /// Reuses the current batch number unless Expired, in which case it first makes a new
        /// number and image. On failure it leaves AuthCode and Expired untouched, unlike
        /// InitAuthCode.
        /// </summary>
        internal Task<bool> DirectSend()
        {
            var currentNO = AuthBatchNo;
            BitmapImage qrcodeImgSource = null;
            if (Expired)
            {
                currentNO = AuthBatchNo = BuildAuthBatchNo();
                var qrcodeText = $"peltalin://cashierauth?no={AuthBatchNo}";
                qrcodeImgSource = BuildAuthCode(qrcodeText);
            }
            return Task.Factory.StartNew(() =>
            {
                // Passes true so the request is flagged as sent regardless of joint mode or
                // earlier DirectSent.
                if (!SendReqeust(true) || currentNO != AuthBatchNo)
                {
                    return false;
                }
                else
                {
                    DirectSent = true;
                    // The image is only replaced when this call created a new batch; otherwise the
                    // displayed code still matches the reused number.
                    if (qrcodeImgSource != null)
                    {
                        AuthCode = qrcodeImgSource;
                    }
                    Expired = false;
                    return true;
                }
            });
        }

        /// <summary>
        /// Both variants encode the text at 280 by 280. OEM mode uses the plain overload, while the
        /// other mode passes the module's embedded icon resource to the encoder with the extra
        /// numeric arguments as given.
        /// </summary>
        private BitmapImage BuildAuthCode(string qrcodeText)
        {
            if (PosClientContext.UseOemMode)
            {
                return QRCodeEncoder.Current.CreateImage(qrcodeText, 280, 280, false).ConvertBitmapToBitmapImage();
            }
            else
            {

                // The icon image is disposed when the using block ends, right after the encoded
                // image is converted.
                using (var iconImage = CommonResourceManager.Current.GetImageFormResourceKey(typeof(CashierAuthorityViewModel).Assembly, "PeltaLin.CashierManagerModule.Images.mystoreappicon.png"))
                {
                    var img = QRCodeEncoder.Current.CreateImage(qrcodeText, 280, 280, iconImage, 17.142859f, 2, false).ConvertBitmapToBitmapImage();
                    return img;
                }
            }
        }

        /// <summary>
        /// Refreshes ExpiryDate and RequestDate, cancels any outstanding request, then registers a
        /// new one for the current AuthBatchNo. It returns false when the service refuses, toasting
        /// the service message for ten seconds if one was returned.
        /// </summary>
        private bool SendReqeust(bool directSend)
        {
            ExpiryDate = System.DateTime.UtcNow.AddMinutes(5);
            // The remark names the requesting cashier by name and job number plus the description
            // of the missing permission.
            var remark = $"员工{Cashier.Current.Name}({Cashier.Current.JobNumber})没有权限[{cashierAuthVerify.GetDescription()}]，请求授权！";
            RequestDate = DateTime.UtcNow;
            // Cancelling first means a resend replaces the earlier request instead of adding a
            // second one.
            authService.CancelAuthorizeCashier();
            // True in joint mode, for a direct send, or after an earlier direct send succeeded.
            // Example: DirectSend succeeds (DirectSent true), then a refresh calls InitAuthCode
            // with directSend false, and sentMsg is still true.
            var sentMsg = IsJointApprovalMode || directSend || DirectSent;
            string msg;
            // ProductUId is only sent when EnableCheckGiftProduct holds for the key, and joint job
            // numbers only in joint mode; both are null otherwise.
            if (!authService.AuthorizeCashier(new CashierAuthRequestModel()
            {
                AuthBatchNo = this.AuthBatchNo,
                ExpiryDate = ExpiryDate,
                Caption = cashierAuthVerify.GetDescription(),
                CashierAuthUid = (long)cashierAuthVerify.CashierAuthKey,
                RequestCashierUid = Cashier.Current.UId,
                CustomCouponPromotionRuleUid = this.PromotionRuleUid,
                ProductUId = EnableCheckGiftProduct(cashierAuthVerify.CashierAuthKey) ? ProductUId : (long?)null,
                CustomPayCode = this.PaymentMethodCode,
                DirectSent = sentMsg,
                RequestDiscountAmount = this.RequestDiscountAmount,
                RequestDiscountRate = this.RequestDiscountRate,
                CashierAuthVerify = cashierAuthVerify,
                Message = remark,
                JointApprovalCashierJobNumbers = IsJointApprovalMode ? JointApprovalPolicyResult.JointApprovalCashierJobNumbers : null
            }, out msg))
            {
                // An empty service message makes the failure silent; the caller still sees false.
                if (!string.IsNullOrEmpty(msg))
                {
                    messageController.Toast(msg, TimeSpan.FromSeconds(10), null);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Meant for polling with the current AuthBatchNo. A failed query, a null result or any
        /// state other than 1 or 2 yields false. State 2 returns true without touching AuthResult;
        /// state 1 also copies the approving cashier and discount limits into AuthResult.
        /// </summary>
        internal bool QueryAuthResult()
        {
            string msg;
            MyStoreCashierAuthResult result;
            if (authService.QueryAuthResult(AuthBatchNo, out result, out msg))
            {
                if (result == null)
                {
                    return false;
                }
                switch (result.State)
                {
                    case 2:
                        {
                            FormMyStoreAppAuth = true;
                            return true;
                        }
                    case 1:
                        {
                            FormMyStoreAppAuth = true;
                            AuthResult = new CashierAuthResult()
                            {
                                CashierUid = result.CashierUid,
                                LowestDiscount = result.LowestDiscount,
                                LowestDiscountPrice = result.LowestDiscountPrice
                            };
                            return true;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Flags are updated synchronously so the view reflects the stop at once. The cancel and
        /// stop calls then run on a task, and the stop message is discarded.
        /// </summary>
        internal Task StopAuth()
        {
            Expired = true;
            DirectSent = false;
            return Task.Factory.StartNew(() =>
            {
                authService.CancelAuthorizeCashier();
                string msg;
                // AuthBatchNo is read when the task runs, not when StopAuth was called.
                authService.StopAuthorize(AuthBatchNo, out msg);
            });
        }
        #endregion

        #region Item3输入工号授权
        /// <summary>
        /// The ref overload of RaiseNotifyPropertyChanged stores the value into the backing field
        /// and notifies the view.
        /// </summary>
        public string CashierNumber
        {
            get { return cashierNumber; }
            set
            {
                RaiseNotifyPropertyChanged(ref cashierNumber, value);
            }
        }
        public string Password
        {
            get { return password; }
            set
            {
                RaiseNotifyPropertyChanged(ref password, value);
            }
        }
        /// <summary>
        /// Initial value true is what makes the first DirectSend generate a batch number and QR
        /// code.
        /// </summary>
        private bool expired = true;
        #endregion

    
        /// <summary>
        /// Null until an authorization succeeds; DoLogin clears it first, so a failed attempt never
        /// leaves an earlier result in place.
        /// </summary>
        public CashierAuthResult AuthResult { get; private set; }
        public IViewCommand LoginCommand { get; private set; }
        public IViewCommand OpenMainSiteForAuthSettingCommand { get; private set; }
        /// <summary>
        /// The caller sets these request details before the prompt is used. They are sent with
        /// remote requests and compared against the approver's limits in CheckOrderDiscount,
        /// CheckCustomPayPermission, CheckUseCustomCodeCouponPermission and CheckGiftProduct.
        /// </summary>
        public decimal? RequestDiscountRate { get; set; }
        public decimal? RequestDiscountAmount { get; set; }
        public int? PaymentMethodCode { get; set; }
        public long? PromotionRuleUid { get; set; }
        public long? ProductUId { get; set; }

        /// <summary>
        /// Reads the user config on every call and is true only when ShowShiftPageWhenLogin equals
        /// "1". It picks the scanning wording for the prompt and the wording of the wrong-password
        /// message.
        /// </summary>
        public bool UseManageCodeMode()
        {
            var userconigRepostory = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
            return userconigRepostory.EqualsValue(UserConfigKeys.ShowShiftPageWhenLogin, "1");
        }

        private string FormatMessage(CashierAuthVerify cashierAuthVerify)
        {
            string format;
            // Manage-code mode uses the scan wording; otherwise the prompt asks for a job number.
            // Either way {0} is filled with the permission description.
            if (UseManageCodeMode())
            {
                format = "Key_您没有_X_权限_请输入拥有权限的工号".Localize("PeltaLin.CashierManagerModule", "您没有{0}，请扫描拥有权限的二维码进行授权");
            }
            else
            {
                format = "Key_您没有_X_权限_请输入拥有权限的工号".Localize("PeltaLin.CashierManagerModule", "您没有{0}，请输入拥有权限的工号");
            }
            return string.Format(format, cashierAuthVerify.GetDescription());
        }

        /// <summary>
        /// Returns an empty string when the permission has no open-way description, so no settings
        /// path notice is shown.
        /// </summary>
        private string FormatAuthSettingPathNotice(CashierAuthVerify cashierAuthVerify)
        {
            var authSettingPath = cashierAuthVerify.GetOpenWayDescription();
            if (!string.IsNullOrWhiteSpace(authSettingPath))
            {
                return string.Format("Key_AuthSettingPathNoticeFormatKey".Localize("PeltaLin.CashierManagerModule", "如需此权限,请登陆后台-员工-收银员资料-编辑,{0},"), authSettingPath);
            }
            return string.Empty;
        }

        /// <summary>
        /// Opens the management site at the cashier management path without a separate login; on
        /// failure the service's message is shown in a dialog.
        /// </summary>
        private void OpenMainSiteForAuthSetting()
        {
            var systemService = ObjectsContainer.GetObject<ISystemServices>();
            string msg;
            if (!systemService.GotoManagerSiteWithoutLogin(out msg, "/Cashier/Manage"))
            {
                ShowErrorMessage(msg);
            }
        }

        private string FormatAuthErrorMessage(Cashier cashier)
        {
            return string.Format("Key_您输入的工号没有权限".Localize("PeltaLin.CashierManagerModule", "您输入的工号{0}没有权限!"), cashier.JobNumber);
        }

        /// <summary>
        /// Uses Owner when set, otherwise ParentOwner, as the dialog's owner window.
        /// </summary>
        private void ShowErrorMessage(string msg)
        {
            MessageBox.Show(Owner ?? ParentOwner,
                                msg,
                                "Key_提示".Localize("PeltaLin.CashierManagerModule", "提示"),
                                MessageBoxButton.OK);
        }

        /// <summary>
        /// Checks run in order: job number present, password present, cashier exists, password
        /// matches, then Authorize with messages enabled. An unknown job number clears both inputs,
        /// while a wrong password clears only the password. AuthResult is assigned only when every
        /// step passes.
        /// </summary>
        private void DoLogin()
        {
            AuthResult = null;
            string msg;
            if (string.IsNullOrEmpty(CashierNumber))
            {
                msg = "Key_请输入工号".Localize("PeltaLin.CashierManagerModule", "请输入工号!");
                ShowErrorMessage(msg);
                return;
            }
            if (string.IsNullOrEmpty(Password))
            {
                msg = "Key_请输入工号密码".Localize("PeltaLin.CashierManagerModule", "请输入工号密码!");
                ShowErrorMessage(msg);
                return;
            }
            var cashier = ObjectsContainer.GetObject<ICashierRepository>().GetCashier(CashierNumber);
            if (cashier == null)
            {
                msg = string.Format("Key_Cashier_Not_Found".Localize("PeltaLin.CashierManagerModule", "抱歉，您输入的工号{0}不存在！")
                          , CashierNumber);
                Password = string.Empty;
                CashierNumber = string.Empty;
                ShowErrorMessage(msg);
                return;
            }
            if (cashier.Password != Password)
            {
                if (UseManageCodeMode())
                {
                    msg = "输入码无效！".Localize("PeltaLin.CashierManagerModule");
                }
                else
                {
                    msg = string.Format("Key_Cashier_Password_Error".Localize("PeltaLin.CashierManagerModule", "您输入的收银员{0}，密码错误！").Localize()
                                , CashierNumber);
                }
                Password = string.Empty;
                ShowErrorMessage(msg);
                return;
            }
            CashierAuthResult cashierAuthResult;
            // showMessage is true here, so Authorize reports its own failure and DoLogin just
            // stops.
            if (!Authorize(cashier, out cashierAuthResult, true))
            {
                return;
            }
            AuthResult = cashierAuthResult;          
        }
        /// <summary>
        /// Wraps the repository reads in a thread database connection and picks a check by
        /// permission key. AuthBackend needs a non-zero AuthBackend flag on the cashier.
        /// CustomPayMethod and UseCustomCodeCoupon check assignment lists. Any other key needs a
        /// matching entry in the cashier's authority dictionary plus the discount and gift checks.
        /// With showMessage false it fails silently. In the last branch cashierAuthResult is
        /// already set even when a later check returns false.
        /// </summary>
        internal bool Authorize(Cashier cashier, out CashierAuthResult cashierAuthResult, bool showMessage)
        {
            using (DBThreadConnection.GetThreadConnection())
            {
                cashierAuthResult = null;
                if (cashierAuthVerify.CashierAuthKey == CashierAuthKey.AuthBackend)
                {
                    if (cashier.AuthBackend == 0)
                    {
                        if (showMessage)
                        {
                            var msg = FormatAuthErrorMessage(cashier);
                            ShowErrorMessage(msg);
                        }
                        return false;
                    }
                    cashierAuthResult = BuildCashierAuthResult(cashier);
                }
                else if (cashierAuthVerify.CashierAuthKey == CashierAuthKey.CustomPayMethod)
                {
                    string msg;
                    if (!CheckCustomPayPermission(cashier, out msg))
                    {
                        if (showMessage)
                        {
                            ShowErrorMessage(msg);
                        }
                        return false;
                    }
                    cashierAuthResult = BuildCashierAuthResult(cashier);
                }
                else if (cashierAuthVerify.CashierAuthKey == CashierAuthKey.UseCustomCodeCoupon)
                {
                    string msg;
                    if (!CheckUseCustomCodeCouponPermission(cashier, out msg))
                    {
                        if (showMessage)
                        {
                            ShowErrorMessage(msg);
                        }
                        return false;
                    }
                    cashierAuthResult = BuildCashierAuthResult(cashier);
                }
                else
                {
                    // The dictionary is keyed by the numeric value of CashierAuthKey, matching the
                    // cast in CheckCashierAuthKey.
                    var cashierAuthDict = ObjectsContainer.GetObject<ICashierAuthRepository>().GetAuthByCashierId(cashier.UId);
                    if (!CheckCashierAuthKey(cashierAuthDict, cashierAuthVerify))
                    {
                        if (showMessage)
                        {
                            var msg = FormatAuthErrorMessage(cashier);
                            ShowErrorMessage(msg);
                        }
                        return false;
                    }
                    cashierAuthResult = BuildCashierAuthResult(cashier);
                    // Uses the limits just loaded into cashierAuthResult, so the discount check
                    // compares against the approving cashier, not the requester.
                    if (!CheckOrderDiscount(cashier, cashierAuthResult, showMessage))
                    {
                        return false;
                    }
                    if (!CheckGiftProduct(cashier, cashierAuthResult, showMessage))
                    {
                        return false;
                    }
                }
            }        
            return true;
        }

        /// <summary>
        /// A rule restricts anyone only when PromotionRuleUid has a non-zero value and at least one
        /// assignment row exists for it; otherwise any cashier passes. Example: rule 5 assigned to
        /// cashiers 10 and 11 rejects cashier 12 with the no-permission message, while a rule with
        /// no assignment rows accepts everyone.
        /// </summary>
        private bool CheckUseCustomCodeCouponPermission(Cashier cashier, out string msg)
        {
            msg = string.Empty;
            if (PromotionRuleUid.HasValue)
            {
                var promotionAssignCashierInfos = InstanceFactory.Current.GetInstance<IPaymentRepository>().GetPromotionAssignCashierInfos();
                if (promotionAssignCashierInfos != null && promotionAssignCashierInfos.Any())
                {
                    var assignCashierInfos = promotionAssignCashierInfos.Where(o => o.PromotionRuleUid == PromotionRuleUid && PromotionRuleUid != 0).ToList();
                    if (assignCashierInfos.Any())
                    {
                        var result = assignCashierInfos.Any(o => o.CashierUid == cashier.UId);
                        if (!result)
                        {
                            msg = FormatAuthErrorMessage(cashier);
                        }
                        return result;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same pattern as the coupon check, keyed by PaymentMethodCode. A null or zero code, or a
        /// code with no assignment rows, lets any cashier pass.
        /// </summary>
        private bool CheckCustomPayPermission(Cashier cashier, out string msg)
        {
            msg = string.Empty;
            if (PaymentMethodCode.HasValue)
            {
                var paymentRepository = InstanceFactory.Current.GetInstance<IPaymentRepository>();
                var customPayMethodAssignedToCashierInfos = paymentRepository.GetCustomPayMethodAssignedToCashierInfos();
                if (customPayMethodAssignedToCashierInfos != null && customPayMethodAssignedToCashierInfos.Any())
                {
                    var assignCashierInfos = customPayMethodAssignedToCashierInfos.Where(o => o.CustomPayMethodCode == PaymentMethodCode && PaymentMethodCode != 0).ToList();
                    if (assignCashierInfos.Any())
                    {
                        var result = assignCashierInfos.Any(o => o.CashierUid == cashier.UId);
                        if (!result)
                        {
                            msg = FormatAuthErrorMessage(cashier);
                        }
                        return result;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only for the CANNOTPRESENT key when the industry version is KTV or SPA; every other
        /// combination disables the gift product check and omits ProductUId from requests.
        /// </summary>
        private bool EnableCheckGiftProduct(CashierAuthKey cashierAuthKey)
        {
            if (cashierAuthKey != CashierAuthKey.CANNOTPRESENT)
            {
                return false;
            }
            if (PosClientContext.IndustryVersion != IndustryVersion.KTV && PosClientContext.IndustryVersion != IndustryVersion.SPA)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes when the check is disabled, no product is set (null or zero), or the gift
        /// repository accepts the product id. Otherwise the message names the product when it can
        /// be loaded and falls back to a generic text when it cannot.
        /// </summary>
        private bool CheckGiftProduct(Cashier cashier, CashierAuthResult cashierAuthResult, bool showMessage)
        {
            if (!EnableCheckGiftProduct(cashierAuthVerify.CashierAuthKey))
            {
                return true;
            }
            if (ProductUId == null || ProductUId == 0)
            {
                return true;
            }
            var repository = InstanceFactory.Current.GetInstance<ICashierGiftProductRepository>();
            if (repository.CheckGiftProduct(ProductUId.Value))
            {
                return true;
            }
            var products = InstanceFactory.Current.GetInstance<IProductRepository>();
            var product = products.GetProductByUId(ProductUId.Value);
            string msg;
            if (product == null)
            {
                msg = "当前售卖商品,您没有赠送权限！".Localize();
            }
            else
            {
                msg = string.Format("当前售卖商品【{0}】,您没有赠送权限！".Localize(), product.name);
            }
            if (showMessage)
            {
                ShowErrorMessage(msg);
            }

            return false;
        }

        /// <summary>
        /// For the listed discount keys, a requested rate below LowestDiscount fails, and so does a
        /// requested amount above LowestDiscountPrice; a null limit means no limit. Example: limit
        /// 77 with request 80 passes, and request 70 fails. Limit 50 with amount 60 fails. Once the
        /// rate fails, the amount is not checked.
        /// </summary>
        private bool CheckOrderDiscount(Cashier cashier, CashierAuthResult cashierAuthResult, bool showMessage)
        {
            if (cashierAuthVerify.CashierAuthKey == CashierAuthKey.TICKETDISCOUNT
                || cashierAuthVerify.CashierAuthKey == CashierAuthKey.TICKETDISCOUNT
                || cashierAuthVerify.CashierAuthKey == CashierAuthKey.OrderCouponDiscount)
            {
                var lowestDiscount = cashierAuthResult.LowestDiscount; //折扣,格式:77
                var lowestDiscountPrice = cashierAuthResult.LowestDiscountPrice;//门店最大优惠金额
                var valid = true;
                if (RequestDiscountRate != null)
                {
                    valid = valid && (lowestDiscount == null || (RequestDiscountRate >= (decimal)lowestDiscount));
                }
                if (RequestDiscountAmount != null && valid)
                {
                    valid = valid && (lowestDiscountPrice == null || (RequestDiscountAmount <= lowestDiscountPrice));
                }
                if (!valid)
                {
                    var format = "Key_Request_Order_Discount_Limit1".Localize("PeltaLin.CashierManagerModule", "您输入的工号{0}权限不足！\r\n授权折扣金额{2:N2}，折扣率：{1:0.##}%\r\n请求折扣金额{4:N2}，折扣率：{3:0.##}%");
                    // Chooses the message variant: both limits by default, rate-only when there is
                    // no amount limit, and amount-only when there is no rate limit.
                    if (lowestDiscountPrice == null && lowestDiscount != null)
                    {
                        format = "Key_Request_Order_Discount_Limit2".Localize("PeltaLin.CashierManagerModule", "您输入的工号{0}权限不足！\r\n授权折扣率：{1:0.##}%\r\n请求折扣率：{3:0.##}%");
                    }
                    else if (lowestDiscountPrice != null && lowestDiscount == null)
                    {
                        format = "Key_Request_Order_Discount_Limit3".Localize("PeltaLin.CashierManagerModule", "您输入的工号{0}权限不足！\r\n授权折扣金额{2:N2}\r\n请求折扣金额{4:N2}");
                    }
                    // Placeholders: 0 is the job number, 1 and 2 are the approver's rate and
                    // amount limits, and 3 and 4 are the requested rate and amount, with missing
                    // requests shown as 0.
                    var msg = string.Format(format, cashier.JobNumber, lowestDiscount, lowestDiscountPrice, RequestDiscountRate ?? 0, RequestDiscountAmount ?? 0);
                    if (showMessage)
                    {
                        ShowErrorMessage(msg);
                    }                        
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null for a null cashier. The limits come from the cashier extension and stay
        /// null when no extension exists, which CheckOrderDiscount treats as unlimited.
        /// </summary>
        private CashierAuthResult BuildCashierAuthResult(Cashier cashier)
        {
            if (cashier == null)
            {
                return null;
            }
            var cashierExt = CashierService.GetCashierExt(cashier.UId);            
            return new CashierAuthResult()
            {
                CashierUid = cashier.UId,
                LowestDiscount = cashierExt?.LowestDiscount,
                LowestDiscountPrice = cashierExt?.LowestDiscountPrice
            };
        }

        /// <summary>
        /// A null dictionary counts as empty. The check passes when no entry exists and
        /// NullIsEnable is set, or when the entry's Enable equals EnableValue. Example: with
        /// NullIsEnable false and no entry, the outer condition is false and the result is false.
        /// With an entry present, only the Enable comparison decides.
        /// </summary>
        private bool CheckCashierAuthKey(Dictionary<long, CashierAuth> dictAuth, CashierAuthVerify cashierAuthVerify)
        {
            if (dictAuth == null)
            {
                dictAuth = new Dictionary<long, CashierAuth>();
            }
            CashierAuth cashierAuth;
            if (dictAuth.TryGetValue((long)cashierAuthVerify.CashierAuthKey, out cashierAuth) || cashierAuthVerify.NullIsEnable)
            {
                if (cashierAuthVerify.NullIsEnable && cashierAuth == null)
                {
                    return true;
                }
                if (cashierAuth?.Enable == cashierAuthVerify.EnableValue)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Set once in the constructor; its key, description and enable rules drive the messages,
        /// the remote request and every authorization check.
        /// </summary>
        private CashierAuthVerify cashierAuthVerify;
        private string authBatchNo;
        private ImageSource authCode;
        private DateTime expiryDate;
        private DateTime? requestDate;
        private bool directSent;
        private string cashierNumber;
        private string password;
    }
}
