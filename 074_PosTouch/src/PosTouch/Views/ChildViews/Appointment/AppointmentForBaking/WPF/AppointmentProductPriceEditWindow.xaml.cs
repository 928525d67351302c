/*
 * Dialog for changing one item's unit price, either as a new price or as a percentage of the
 * current price. The two text boxes mirror each other, and every valid edit records
 * ManualDiscount. Confirming validates that value against the current cashier's lowest discount
 * limits. A caller that gets DialogResult true can read ManualDiscount and IsDisableDiscount.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Auth;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF
{
    /// <summary>
    /// AppointmentProductPriceEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AppointmentProductPriceEditWindow : WindowEx
    {
        /// <summary>
        /// Setting one box's Text raises the other box's TextChanged handler, so this flag stops
        /// the two handlers from updating each other in a loop.
        /// </summary>
        private bool isSyncingText = false;
        public AppointmentProductPriceEditWindow(decimal currentPrice)
        {
            InitializeComponent();
            this.CurrentPrice = currentPrice;
            // "#0.##" shows at most two decimals, so 12.5 shows as "12.5" and 10 shows as "10".
            this.ProductPriceText = LocalizeExtensions.Localize("商品单价：") + this.CurrentPrice.ToString("#0.##");
            this.DataContext = this;
            this.Loaded += this.AppointmentProductPriceEditWindow_Loaded;
        }
        public decimal CurrentPrice { get; private set; }

        //手动折扣
        public decimal? ManualDiscount { get; private set; }

        public bool IsDisableDiscount { get; private set; }

        public string ProductPriceText { get; private set; }
        private void AppointmentProductPriceEditWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Each permission that is missing disables its own box. Editing the other box still
            // rewrites the disabled box's Text through the sync handlers.
            if (!Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.Discount, false, 1L)))
            {
                DiscountTextBox.IsEnabled = false;
            }

            if (!Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.TICKETITEMCHANGEPRICE, false, 1L)))
            {
                PriceTextBox.IsEnabled = false;
            }
        }

        private void PriceTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSyncingText) return;

            //设置手动折扣
            if (!decimal.TryParse(this.PriceTextBox.Text, out decimal price) || this.CurrentPrice == 0.0m)
            {
                return;
            }
            isSyncingText = true;
            try
            {
                // For example, a current price of 20 and a new price of 15 give a discount of 75.
                this.ManualDiscount = price / this.CurrentPrice * 100;
                this.DiscountTextBox.Text = this.ManualDiscount.Value.ToString("#0.##");
            }
            finally
            {
                isSyncingText = false;
            }
        }

        private void DiscountTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSyncingText) return;

            if (!decimal.TryParse(this.DiscountTextBox.Text, out decimal discount))
            {
                return;
            }
            isSyncingText = true;
            try
            {
                //设置手动折扣
                this.ManualDiscount = discount;

                //价格
                this.PriceTextBox.Text = (this.CurrentPrice * discount / 100m).ToString("#0.##");
            }
            finally
            {
                isSyncingText = false;
            }
        }

        private void SureButton_Click(object sender, RoutedEventArgs e)
        {
            //校验录入
            if (ValidateInput() == false) return;

            this.DialogResult = true;
            this.Close();
        }


        //校验输入
        private bool ValidateInput()
        {
            //手动折扣
            if (this.ManualDiscount == null)
            {
                AppMessageBox.Show(LocalizeExtensions.Localize("请填写折后金额或折扣"), System.Windows.Forms.FormStartPosition.CenterScreen);
                return false;
            }

            // Both limits come from the current cashier extension. If it is null, both limits are
            // null and their checks are skipped.
            var lowestDiscount = GlobalProperty.CURRENTCASHIEREXT?.LowestDiscount;
            var lowestDiscountPrice = GlobalProperty.CURRENTCASHIEREXT?.LowestDiscountPrice;
            // If the price text does not parse, discountPrice is 0, and that 0 is what the checks
            // below compare.
            decimal.TryParse(this.PriceTextBox.Text, out decimal discountPrice);

            //最低折扣
            if (lowestDiscount != null && ManualDiscount < lowestDiscount)
            {
                AppMessageBox.Show(LocalizeExtensions.Localize("对不起，单品改价超出您的最低打折权限 ") + lowestDiscount + "%", System.Windows.Forms.FormStartPosition.CenterScreen);
                return false;
            }

            //最低折扣价
            if (lowestDiscountPrice != null && (CurrentPrice - discountPrice) > lowestDiscountPrice)
            {
                AppMessageBox.Show(LocalizeExtensions.Localize("对不起，单品改价超出您的最低折扣金额 ¥") + lowestDiscountPrice, System.Windows.Forms.FormStartPosition.CenterScreen);
                return false;
            }

            // An unchanged price raises a prompt. An OK answer sets IsDisableDiscount; any other
            // answer still accepts the input.
            if (discountPrice == CurrentPrice)
            {
                //删除折扣
                var result = AppMessageBox.Show(LocalizeExtensions.Localize("单价已被修改，是否放弃促销优惠？"), LocalizeExtensions.Localize("商品促销提示"),
                    LocalizeExtensions.Localize("按单价销售"), LocalizeExtensions.Localize("按促销价格"));
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    this.IsDisableDiscount = true;
                }
            }
            return true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel and close both give DialogResult false, so the caller ignores ManualDiscount.
            this.DialogResult = false;
            this.Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
