/*
 * Wraps one gift-package sale record as a history row. The constructor copies display fields from
 * the record, and Status and IsDelete derive from its refund status. LogDetailPage shows the row
 * in a modal detail window. RefundGiftPackage sends a reversal to the customer service and, on
 * success, stores a reversed sale entry locally; it reads the current account and cashier from
 * static context, so those must be set first.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using System;
using System.Linq;
using System.Windows;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    public class GiftPackageHistoryDetailViewModel : LogDetailViewModel
    {
        public GiftPackageHistoryDetailViewModel(SellInfoPage sellInfoPage)
        {
            SellInfoPage = sellInfoPage;
            DateTime = sellInfoPage?.dateTime;
            // Only the first item of the sale feeds the name and the amount; with no items both
            // stay null.
            var item = sellInfoPage?.items?.FirstOrDefault();
            ShowRuleName = item?.giftPackageName;
            ClientInputRechargeMoney = item?.totalAmount;
            // Shows the numeric code as text; the list view model later replaces it with the
            // payment name.
            PayMethod = sellInfoPage?.payMethodCode.ToString();
            CashierName = sellInfoPage?.cashierName;
            RechargeUserCompany = SecurityContext.Account.Company;
        }
        public SellInfoPage SellInfoPage { get; set; }
        public int No { get; set; }
        private DateTime? dateTime;
        public DateTime? DateTime
        {
            get
            {
                return dateTime;
            }
            set
            {
                dateTime = value;
                RaiseNotifyPropertyChanged("DateTime");
            }
        }
        public string Status
        {
            get
            {
                // Gives the localized reversal text when refundStatus is 1, and the purchase text
                // for any other value or when there is no record.
                return SellInfoPage?.refundStatus==1 ?  "反结账".Localize() : "购买".Localize();
            }
        }
        public override bool IsDelete
        {
            get
            {
                // Every read of this property raises a manager authorization request for
                // gift-package refund, with self-verification and the manager fallback both off.
                // It is true only when that request succeeds, the record exists and the record is
                // not already reversed.
                RequestCashierManagerEventArgs authRequestArgs = new RequestCashierManagerEventArgs
                {
                    CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.RefundGiftPackage) { VerifySelf = false },
                    EnableUseCashierManagerAuth = false,
                };
                new RequestCashierManagerEvent().RaiseEvent(authRequestArgs);
                //礼品包反结账
                if (authRequestArgs.IsSuccessed && SellInfoPage!=null  && SellInfoPage.refundStatus != 1)
                {
                    return true;
                }
                return false;
            }
        }
        public override bool LogDetailPage()
        {
            var detailPage = new GiftPackageHistoryDetailWindow();
            detailPage.SetOwner(window);
            detailPage.DataContext = this;
            var dialogResult = detailPage.ShowDialog();
            if (dialogResult != true)
            {
                return false;
            }
            // True only when the dialog closed with a true result; false and null both give false.
            return dialogResult == true;
        }

        internal bool RefundGiftPackage(out string msg)
        {
            // This failure text stays in msg when there is no record, or when an exception is
            // thrown before the service call.
            msg = "礼品包反结账失败".Localize();
            try
            {

                if (SellInfoPage == null)
                {
                    return false;
                }
                var refundModel = new RefundGiftPackageRequestModel();
                // With no items the sale-info uid falls back to 0 and is still sent.
                refundModel.giftPackageSellInfoUid = SellInfoPage.items?.FirstOrDefault()?.giftPackageSellInfoUid ?? 0;
                refundModel.cashierUid = Cashier.Current.UId;
                refundModel.payMethodCode = SellInfoPage.payMethodCode;
                refundModel.totalAmount = SellInfoPage.totalAmount;
                refundModel.dateTime = System.DateTime.Now;
                ICustomerServices customerServices = InstanceFactory.Current.GetInstance<ICustomerServices>();
                var result = customerServices.RefundGiftPackage(refundModel, out msg);
                if (result)
                {
                    var giftPackageSaleRepository = InstanceFactory.Current.GetInstance<IGiftPackageSaleRepository>();
                    // The local entry is marked reversed = 1 with the current time, the full sale
                    // total as both price and amount, and a freshly generated batch uid.
                    giftPackageSaleRepository.AddGiftPackageSale(new GiftPackageSale()
                    {
                        UserId = SellInfoPage.userId,
                        CustomerUid = SellInfoPage.customerUid,
                        CashierUId = Cashier.Current.UId,
                        GiftPackageUid = refundModel.giftPackageSellInfoUid,
                        BuyDate = System.DateTime.Now,
                        PayMethod = PayMethod,
                        PayMethodCode = SellInfoPage.payMethodCode,
                        PayAmount = SellInfoPage.totalAmount,
                        BuyBatchUid = Infrastructure.Data.UIdGenerator.CreateNew(),
                        BuyPrice = SellInfoPage.totalAmount,
                        reversed =1
                    });
                }

                return result;
            }
            catch (Exception ex)
            {
                // Errors are logged asynchronously and the method reports false.
                LoggerFactory.GetLogger().ErrorFormatAsync("礼品包反结账报错:{0}".Localize(), ex.ToString());
            }
            return false;
        }
    }
}
