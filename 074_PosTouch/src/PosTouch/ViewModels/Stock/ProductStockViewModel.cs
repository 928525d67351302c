/*
 * This is a bindable row model for one product in a stock lookup list. The constructor checks once
 * whether the cashier may see stock quantities, and StrStock masks the number when they may not.
 * Each property setter raises a change notification. SelectCommand marks the row as selected and
 * reports its UId to whoever assigned SelectAction. ShowStockInBrotherStoreCommand opens a
 * chain-store stock dialog for the same UId, but only when a user configuration flag allows it.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.Auth;
using System.Linq.Expressions;
using System.Windows;
using PeltaLin.Core;
using PosTouch.Views;
using PeltaLin.Domain.Repositories;

namespace PosTouch.ViewModels.Stock
{
    public class ProductStockViewModel : BaseWinFormViewModel<ProductStockViewModel>
    {
        #region ctor

        public delegate void MySelect(long uId);

        /// <summary>
        /// The owner of the row assigns this callback. It is invoked with a null check, so a row
        /// without a handler still marks itself selected.
        /// </summary>
        public MySelect SelectAction;


        public ProductStockViewModel()
        {

            // Permission is evaluated only here. IsQueryInventory stays false unless this check
            // passes, and nothing in this class re-evaluates it later.
            if (Authenticator.CashierAuthentication(false,
                new CashierAuthVerify(
                    CashierAuthKey.QueryProductStock)))
            {

                IsQueryInventory= true;
            }

        }

        #endregion

        #region Property

        /// <summary>
        /// 标识当前收银员是否有权限查询库存量
        /// </summary>
        public bool IsQueryInventory { get; set; }

        private long uId;

        public long UId
        {
            get { return uId; }
            set
            {
                uId = value;
                // The expression lambda names the property for the notification, so renaming UId
                // keeps the notification in step without a string literal.
                NotifyPropertyChanged(o => o.UId);
            }
        }

        /// <summary>
        /// 商品条码
        /// </summary>
        private string barcode;

        public string Barcode
        {
            get { return barcode; }
            set { barcode = value; NotifyPropertyChanged(o => o.Barcode); }
        }


        /// <summary>
        /// 商品名称
        /// </summary>
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; NotifyPropertyChanged(o => o.Name); }
        }

        /// <summary>
        /// 数量，有的甚至可能不是整数
        /// </summary>
        public string StrStock
        {
            // When allowed, a null Stock gives an empty string. Otherwise "**" is shown. This
            // getter raises no notification of its own, and the Stock setter notifies only Stock,
            // so this class never tells bindings that StrStock has changed.
            get { return IsQueryInventory? Stock.ToString():"**"; }

        }


        /// <summary>
        /// 数量，有的甚至可能不是整数
        /// </summary>
        private decimal? stock;

        public decimal? Stock
        {
            get { return stock; }
            set { stock = value; NotifyPropertyChanged(o => o.Stock); }
        }


        /// <summary>
        /// 单价
        /// </summary>
        private decimal? sellPrice;

        public decimal? SellPrice
        {
            get { return sellPrice; }
            set { sellPrice = value; NotifyPropertyChanged(o => o.SellPrice); }
        }


        /// <summary>
        /// 商品属性1类
        /// </summary>
        private string attr1;

        public string Attr1
        {
            get { return attr1; }
            set { attr1 = value; NotifyPropertyChanged(o => o.Attr1); }
        }


        /// <summary>
        /// 商品属性2颜色
        /// </summary>
        private string attr2;

        public string Attr2
        {
            get { return attr2; }
            set { attr2 = value; NotifyPropertyChanged(o => o.Attr2); }
        }


        /// <summary>
        /// 商品属性4尺寸
        /// </summary>
        private string attr4;

        public string Attr4
        {
            get { return attr4; }
            set { attr4 = value; NotifyPropertyChanged(o => o.Attr4); }
        }


        /// <summary>
        /// 商品属性6季度
        /// </summary>
        private string attr6;

        public string Attr6
        {
            get { return attr6; }
            set { attr6 = value; NotifyPropertyChanged(o => o.Attr6); }
        }


        /// <summary>
        /// 商品属性5性别
        /// </summary>
        private string attr5;

        public string Attr5
        {
            get { return attr5; }
            set { attr5 = value; NotifyPropertyChanged(o => o.Attr5); }
        }


        /// <summary>
        /// 商品属性3其他
        /// </summary>
        private string stockPosition;

        public string StockPosition
        {
            get { return stockPosition; }
            set { stockPosition = value; NotifyPropertyChanged(o => o.StockPosition); }
        }


        private bool isEnable;

        public bool IsEnable
        {
            get { return isEnable; }
            set { isEnable = value; NotifyPropertyChanged(o => o.IsEnable); }
        }

        private bool isSelect;

        public bool IsSelect
        {
            get { return isSelect; }
            set { isSelect = value; NotifyPropertyChanged(o => o.IsSelect); }
        }

        #endregion

        #region share

        /// <summary>
        /// 当前门店库存为0并展示连锁门店库存命令
        /// </summary>
        public IViewCommand ShowStockInBrotherStoreCommand
        {
            get
            {
                // Each read of the property builds a new ActionCommand. The command parameter is
                // ignored.
                return new ActionCommand((obj) =>
                {
                    ShowStockInBrotherStore();
                });
            }
        }

        /// <summary>
        /// 选择商品
        /// </summary>
        public IViewCommand SelectCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // IsSelect is set before the callback runs, so the owner already sees this row
                    // as selected when it handles the UId.
                    IsSelect = true;
                    SelectAction?.Invoke(UId);
                });
            }
        }

        #endregion

        #region fucntion

        
        /// <summary>
        /// 当前门店库存为0并展示连锁门店库存
        /// </summary>
        private void ShowStockInBrotherStore()
        {
            //连锁库存查询权限判断

            var userConfig = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            // Chain-store stock is shown only when the configured value for this key compares
            // equal to "1". In any other case a localized message naming the account's company is
            // shown, and the method returns without opening the dialog.
            bool flag = userConfig.EqualsValue(UserConfigKeys.离线连锁库存查询权限, "1",
                    "1");
            if (!flag)
            {
                AppMessageBox.Show(string.Format("{0}门店无查询连锁库存权限".Localize(), SecurityContext.Account.Company));
                return;
            }
            // ProductUId is assigned before the modal ShowDialogEx call. The using block disposes
            // the form once the dialog returns.
            using (var frm = new frmStockInBrotherStore())
            {
                frm.ProductUId = this.UId;
                frm.ShowDialogEx();
            }
        }

        #endregion

    }
}
