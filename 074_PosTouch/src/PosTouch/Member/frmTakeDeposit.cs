/*
 * Shows a member's stored product deposits in a multi-select list and lets the cashier take items
 * out or exchange one item for another. The constructor stores the deposit items and the customer,
 * then DataBind looks up the products, filters them by the search box and turns each deposit into
 * a row of nine strings whose order matches the columns built in loadList. The take and exchange
 * handlers read the selected rows back through the hidden colKey, colChargeUserId and
 * colCustomerUserId cells and build ProductDeposit requests for IProductDepositServices. A
 * successful take closes the form with OK, while a successful exchange rebinds the list and leaves
 * the form open.
 */
using PosBar;
using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;
using PosTouch.AppControl;
using PosTouch.ThemeForm;
using PosTouch.ViewModels.Common;
using PosTouch.Views;
using PosTouch.Views.Pages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PosTouch.Member
{
    /// <summary>
    /// The form's state is the customer and the deposit list passed to the constructor. Every
    /// DataBind call builds its rows from that same list; none of the shown code reloads it.
    /// </summary>
    public class frmTakeDeposit : InnerForm
    {
        private PanelX pnlBody;
        private BaseControl bClose;
        private Label label1;
        private PosBar.Container cSearch;
        private WatermakTextBox txtSearch;
        private PushButton pbtnSearch;
        private PushButton pbtnChange;
        private PushButton pbtnConsume;
        private PushButton pbtnRecord;
        /// <summary>
        /// Source of the customer uid written into every take and exchange request, and of the
        /// password checked when member payment authorisation is on.
        /// </summary>
        private Customer currentCustomer { get; set; }
        /// <summary>
        /// Raw deposits passed in by the caller. DataBind filters and formats them but never
        /// changes the list itself.
        /// </summary>
        private List<CustomerProductDepositItem> allDeposits { get; set; }
        private IContainer components = null;

        /// <summary>
        /// Disposes the designer component container, then lets the base form release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Created by loadList on the first bind and reused on later binds. The take and exchange
        /// handlers read SelectedRows through ?., so a list that was never created counts as
        /// nothing selected.
        /// </summary>
        private AppControl.ucListMulChoice _ucList = null;
        private long _addDepositUId = 0L;

        /// <summary>
        /// InitializeComponent must run first because UpdateLocalize sets fonts and text on the
        /// controls it creates. Both fields must be assigned before DataBind, which reads them
        /// while building rows.
        /// </summary>
        public frmTakeDeposit(List<CustomerProductDepositItem> items, Customer customer)
        {
            InitializeComponent();

            UpdateLocalize();

            currentCustomer = customer;
            allDeposits = items;

            DataBind();
        }

        /// <summary>
        /// Replaces the designer's fixed captions and fonts with localized ones. It runs after
        /// InitializeComponent, so these values win over the designer's values.
        /// </summary>
        private void UpdateLocalize()
        {
            txtSearch.WaterText = "输入品名或备注进行搜索".Localize();
            pbtnSearch.Font = new Font("宋体".Localize(), 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            pbtnSearch.Text = "搜索".Localize();
            pbtnChange.Font = new Font("宋体".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            pbtnChange.Text = "换件".Localize();
            pbtnConsume.Font = new Font("宋体".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            pbtnConsume.Text = "取件".Localize();
            pbtnRecord.Font = new Font("宋体".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            pbtnRecord.Text = "存取记录".Localize();
            label1.Font = new Font("宋体".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            label1.Text = "● 取件".Localize();
            Font = new Font("宋体".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            Text = "设置海康威视监控视频地址".Localize();
        }
        /// <summary>
        /// Builds the list control once and adds it to pnlBody. The column list order must match
        /// the order of the string arrays built in DataBind: name, store, stock, take quantity,
        /// remark, action text, charge user, customer user, product uid.
        /// </summary>
        private void loadList(List<string[]> data)
        {
            _ucList = new AppControl.ucListMulChoice();
            var btdSize = new Size(80, 22);
            var btdPoint = new Point(840, 22);
            // Shows the sixth row value, the action text, in red at the far right. The column has
            // an empty header.
            var btdColumn = new ucListMulChoice.Column("", btdSize, btdPoint, null, null, "colDepositNumber");
            btdColumn.ForeColor = Color.FromArgb(255, 85, 85);

            var qtySize = new Size(80, 22);
            var qtyPoint = new Point(720, 22);
            // Only editable column; the quantity typed here becomes depositQuantity when a take or
            // exchange is submitted.
            var qtyColumn = new ucListMulChoice.Column("取件数量".Localize(), qtySize, qtyPoint);
            qtyColumn.IsTextBox = true;
            qtyColumn.ControlName = "colNumber";
            // KeyPress filters keystrokes to digits and one decimal point. Click runs
            // txt_TextChange, which clamps the value against the stock cell in the same row.
            qtyColumn.KeyPress += new KeyPressEventHandler(this.txt_KeyPress);
            qtyColumn.Click += new EventHandler(this.txt_TextChange);

            List<ucListMulChoice.Column> columns = new List<ucListMulChoice.Column>() {
                new ucListMulChoice.Column("品名".Localize(), new Size(320, 24), new Point(100, 22),null,null, "colName"),
                new ucListMulChoice.Column("寄存门店".Localize(), new Size(100,24),new Point(320,22)),
                new ucListMulChoice.Column("剩余数量".Localize(), qtySize, new Point(420, 22),null,null,"colStock"),
                qtyColumn,
                new ucListMulChoice.Column("最新备注".Localize(), new Size(220, 30), new Point(500, 22),null,null,"colRemark") { IsShowToolTip = true, IsAutoSize = true},
                btdColumn,
                new ucListMulChoice.Column("chargeUserId",Size.Empty,Point.Empty,null,null,"colChargeUserId"),
                new ucListMulChoice.Column("customerUserId",Size.Empty,Point.Empty,null,null,"colCustomerUserId"),
                new ucListMulChoice.Column("key",Size.Empty,Point.Empty,null,null,"colKey")
            };

            _ucList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _ucList.Columns = columns;
            _ucList.DataSource = data;
            // The list fills the panel down to just above the bottom buttons. With the designer
            // position of pbtnRecord at 665, the height is 655.
            _ucList.Height = pbtnRecord.Top - 10;
            _ucList.KeyIndex = 7;
            // Integer division drops any partial row. For example, a 655 height with a 35 title
            // and 40-pixel lines gives 620 / 40 = 15 visible rows.
            _ucList.LineCount = (_ucList.Height - _ucList.TitleHeight) / _ucList.LineHeight;
            _ucList.IsShowSelectControl = true;
            _ucList.Width = this.Width;
            _ucList.RowClicked += this.rowClicked;

            pnlBody.Controls.Add(_ucList);

            _ucList.Focus();
        }

        /// <summary>
        /// Moves focus to the clicked row's quantity box and selects its text, so the next digits
        /// typed replace the default quantity.
        /// </summary>
        private void rowClicked(object sender, EventArgs e)
        {
            var item = sender as RepeaterItem;
            if (item != null)
            {
                if (item.Controls["colNumber"] is WatermakTextBox)
                {
                    var tb = item.Controls["colNumber"] as WatermakTextBox;
                    if (tb != null)
                    {
                        tb.Focus();
                        tb.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// Creates the list on the first call; after that it only swaps the data source and calls
        /// Bind, so columns and event handlers are attached once.
        /// </summary>
        private void bindDataToList(List<string[]> data)
        {
            if (_ucList == null)
            {
                loadList(data);
            }
            else
            {
                _ucList.DataSource = data;
                _ucList.Bind();
            }
        }

        /// <summary>
        /// Rows are built inside AsynchronousLoadControl and handed to the list through SyncInvoke
        /// on this form. The list control is only touched inside the SyncInvoke callback.
        /// </summary>
        public void DataBind()
        {
            PosBar.Common.AsynchronousLoadControl(() =>
            {
                var lstData = new List<string[]>();
                var account = SecurityContext.Account;

                string msg = "";
                if (allDeposits != null)
                {
                    var ids = allDeposits.Select(T => T.productUid.ToString())?.ToList();
                    // With no deposits to look up, the lambda returns before SyncInvoke, so the
                    // list keeps whatever it showed before.
                    if (ids == null || ids.Count == 0) return;
                    var allProducts = ProductManager.GetProductByUIds(ids);

                    List<CustomerProductDepositItem> queryItems = new List<CustomerProductDepositItem>();
                    // The keyword is trimmed and matched with case-sensitive Contains against the
                    // product name or the deposit remark. An empty search box keeps every deposit.
                    if (!string.IsNullOrEmpty(txtSearch.Text))
                    {
                        var keyword = txtSearch.Text.Trim();
                        queryItems = allDeposits.Where(T => allProducts.FirstOrDefault(O => O.uId == T.productUid)?.name?.Contains(keyword) == true ||
                            T.remark?.Contains(keyword) == true)?.ToList() ?? new List<CustomerProductDepositItem>();
                    }
                    else
                    {
                        queryItems = allDeposits;
                    }

                    Product p = null;
                    string productName = string.Empty;
                    foreach (var deposit in queryItems)
                    {
                        p = allProducts.FirstOrDefault(T => T.uId == deposit.productUid);
                        if (p != null && p.name != null)
                        {
                            // The attribute is appended after a dash when present. For example,
                            // name "Cola" with attribute6 "500ml" gives "Cola-500ml", and an empty
                            // attribute leaves "Cola".
                            productName = p.name + (string.IsNullOrEmpty(p.attribute6) ? "" : '-' + p.attribute6);
                        }
                        else
                        {
                            // A deposit whose product was not found is listed as an unknown item
                            // only when its charge user matches the logged-in account; otherwise
                            // it is left out.
                            if (Convert.ToString(deposit.chargeUserId) != account.UserId)
                            {
                                continue;
                            }
                            else
                            {
                                productName = "未知物品".Localize();
                            }
                        }
                        // Each row has nine values in column order. The take quantity starts at
                        // "1", and the last three values fill the hidden id columns read back by
                        // the handlers.
                        lstData.Add(new string[]
                        {
                            productName,
                            deposit.depositStoreName,
                            AppConvert.ToString(deposit.quantity,1000),
                            "1",
                            deposit.remark,
                            "取件".Localize(),
                            deposit.chargeUserId.ToString(),deposit.customerUserId.ToString(),deposit.productUid.ToString()

                        });
                    }


                }

                PosBar.Common.SyncInvoke<List<string[]>>(this, lstData, (ds) =>
                {
                    // msg is never assigned in this method, so this branch does not run here; rows
                    // are always bound, even when there are none.
                    if (lstData.Count == 0 && !string.IsNullOrEmpty(msg))
                    {
                        AppMessageBox.Show(msg, FormStartPosition.CenterScreen, null);
                        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        this.Close();
                    }
                    else bindDataToList(ds);
                });
            });
        }

        /// <summary>
        /// Opens the access record dialog for the same customer and waits for it to close before
        /// disposing it.
        /// </summary>
        private void pbtnRecord_Click(object sender, EventArgs e)
        {
            using (frmRecordAccessed frm = new frmRecordAccessed() { CurrentCustomer = currentCustomer })
            {
                frm.ShowDialogEx();
            }
        }

        /// <summary>
        /// Runs in this order: optional password check, selection check, one request per charge
        /// user, remark confirmation, service call, then printing. Cancelling at any dialog returns
        /// without sending anything.
        /// </summary>
        private void pbtnConsume_Click(object sender, EventArgs e)
        {
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            var userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>(false);
            var userOption = userOptionRepository.Get();
            // When CustomerPayAuth is 1, the member's password must be entered and match
            // currentCustomer.Password before anything else happens.
            if (userOption?.CustomerPayAuth == 1)
            {
                using (frmEditDomain frm = new frmEditDomain())
                {
                    frm.Title = "输入会员密码".Localize();
                    frm.NotAllowEmpty = true;
                    frm.IsSelectedHide = true;
                    frm.IsPassword = true;
                    frm.IsAllowClose = true;
                    frm.MaxLength = 18;
                    frm.TextMask = "请输入密码".Localize();
                    frm.ValidatePwd = currentCustomer.Password;
                    if (frm.ShowDialogEx() != DialogResult.OK) return;
                }
            }

            var checkedControls = _ucList?.SelectedRows;
            if (checkedControls == null || checkedControls.Count == 0)
            {
                AppMessageBox.Show("由于您还未选择取件商品，无法进行取件操作！".Localize(), FormStartPosition.CenterScreen, null);
                return;
            }

            // Keyed by charge user id, so selected rows that share a charge user become items of a
            // single ProductDeposit. For example, two rows with charge 12 and one with charge 15
            // give two deposits, the first holding two items.
            var dics = new Dictionary<long, PeltaLin.Domain.Objects.ProductDeposit>();
            int chargeUserId = 0;
            int customerUserId = 0;
            long productUid = 0;
            long productUnitUid = 0;
            decimal qty = 0;
            decimal stock = 0;
            string productNames = string.Empty;

            var unitRepository = ObjectsContainer.GetObject<IProductUnitRepository>(false);
            foreach (var cell in checkedControls)
            {
                // A row whose hidden ids, quantity or stock fail to parse is skipped without any
                // message.
                if (!long.TryParse(cell.Controls["colKey"].Text, out productUid)) continue;
                if (!int.TryParse(cell.Controls["colChargeUserId"].Text, out chargeUserId)) continue;
                if (!int.TryParse(cell.Controls["colCustomerUserId"].Text, out customerUserId)) continue;
                if (!decimal.TryParse(cell.Controls["colNumber"].Text, out qty)) continue;
                if (!decimal.TryParse(cell.Controls["colStock"].Text, out stock)) continue;
                // A quantity above the remaining stock is reduced to the stock. For example, qty 5
                // with stock 3 becomes 3, and surplusQty becomes 0.
                if (qty > stock) qty = stock;

                productNames += Convert.ToString(cell.Text) + ",";
                var destProductUnit = unitRepository.GetBaseProductUnitByProductUId(productUid);
                // Uses the product's base unit uid, or 0 when the repository finds none.
                productUnitUid = destProductUnit?.UId ?? 0;

                if (dics.ContainsKey(chargeUserId))
                {
                    var deposit = dics[chargeUserId];
                    deposit.items.Add(new PeltaLin.Domain.Objects.DepositItem()
                    {
                        productUid = productUid,
                        depositQuantity = qty,
                        productUnitUid = productUnitUid,
                        surplusQty = stock - qty,
                    });
                }
                else
                {
                    // A new deposit takes the customer user id from the first row seen for this
                    // charge user. Later rows in the same group only add items.
                    var deposit = new PeltaLin.Domain.Objects.ProductDeposit()
                    {
                        uid = UIdGenerator.CreateNew(),
                        customerUid = currentCustomer.UId,
                        customerUserId = customerUserId,
                        cashierUid = PeltaLin.Domain.Objects.SecurityContext.Cashier.UId,
                        chargeUserId = chargeUserId,
                        depositTime = DateTime.Now,
                        items = new List<PeltaLin.Domain.Objects.DepositItem>()
                            {
                                new PeltaLin.Domain.Objects.DepositItem()
                                {
                                    productUid = productUid,
                                    depositQuantity = qty,
                                    productUnitUid = productUnitUid,
                                    surplusQty = stock - qty,
                                }
                            }
                    };
                    dics.Add(chargeUserId, deposit);
                }
            }

            var takeDeposit = new TakeDepositRequest();
            takeDeposit.deposits = new List<PeltaLin.Domain.Objects.ProductDeposit>();
            takeDeposit.deposits.AddRange(dics.Values);

            // Reached when every selected row failed to parse; the method returns with no message.
            if (takeDeposit.deposits.Count == 0) return;

            // Drops the trailing comma added after the last name. For example, "A,B," becomes
            // "A,B".
            if (!string.IsNullOrEmpty(productNames))
                productNames = productNames.Substring(0, productNames.Length - 1);
            var remark = "";
            var value = new RemarkViewModel()
            {
                IsPage = true,
                Info = "是否要取【".Localize() + productNames + "】商品？".Localize()
            };
            using (var frm = ViewLocatorFactory.GetViewLocator().GoWithForm(new RemarkWithInfoPage(value)))
            {
                if (frm.ShowDialogEx() == DialogResult.OK)
                {
                    remark = value.RemarkContent;
                    // A non-empty remark from the confirmation page is copied onto every deposit
                    // and every item. An empty remark leaves them unset.
                    if (!string.IsNullOrEmpty(remark) && takeDeposit.deposits != null && takeDeposit.deposits.Count > 0)
                    {
                        takeDeposit.deposits.ForEach(a =>
                        {
                            a.remark = remark;
                            if (a.items != null && a.items.Count > 0)
                            {
                                a.items.ForEach(b =>
                                {
                                    b.remark = remark;
                                });
                            }
                        });
                    }
                }
                else return ;
            }

            var productDepositService = ObjectsContainer.GetObject<IProductDepositServices>(false);

            string msg = "";
            // All grouped deposits go in one request; msg receives the service's error text on
            // failure.
            bool isSuccess = productDepositService.TakeDepositSupportFromChainStore(takeDeposit, out msg);
            if (isSuccess)
            {
                // One take order is printed for each charge-user group that was sent.
                foreach (var deposit in dics.Values)
                {
                    ProductDepositManager.PrintTakeOrder(
                        "取货单".Localize(),
                        deposit, currentCustomer, false, "");
                }
                DataBind();
                AppMessageBox.Show("取件成功！".Localize(), FormStartPosition.CenterScreen, null);

                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            else
            {
                if (string.IsNullOrEmpty(msg))
                    AppMessageBox.Show("未知错误".Localize(), FormStartPosition.CenterScreen, null);
                else
                    AppMessageBox.Show("接口错误：".Localize() + msg, FormStartPosition.CenterScreen, null);

            }
        }

        #region 文本输入框事件
        /// <summary>
        /// Rejects a second decimal point, a leading zero, and any key that is not a digit, '.' or
        /// backspace. For example, '0' into an empty box is rejected, and '.' into "1.5" is
        /// rejected.
        /// </summary>
        private void txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            string str = (sender as TextBox).Text;

            //情况下不能输入小数点

            if (e.KeyChar == '.' && !(str.IndexOf(".") == -1))

            {
                e.Handled = true;
                return;

            }
            // The check uses the whole text length, not the caret position, so a zero is rejected
            // only while the box is empty.
            int len = str.Length;
            if (len < 1 && e.KeyChar == '0')
            {
                e.Handled = true;
                return;
            }


            if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != '.' && e.KeyChar != '\b')

            {
                e.Handled = true;
                return;

            }

            return;
        }

        /// <summary>
        /// Called from the column's Click event. It reads the stock from the colStock cell of the
        /// same row through the text box's parent.
        /// </summary>
        private void txt_TextChange(object sender, EventArgs e)
        {
            string str = (sender as TextBox).Text;

            decimal stock = 0;
            decimal.TryParse((sender as TextBox).Parent.Controls["colStock"].Text, out stock);

            decimal qty = 0;
            decimal.TryParse(str, out qty);
            // For example, with stock 3, typing "5" is replaced by "3". An empty or unparsable box
            // parses as 0 and becomes "1" when stock is above 0.
            if (qty > stock)
            {
                (sender as TextBox).Text = stock.ToString();
                return;
            }
            else if (stock > 0 && qty == 0)
                (sender as TextBox).Text = "1";
        }

        #endregion
        /// <summary>
        /// Exchanges exactly one selected deposit. It records a take of the old product and a new
        /// deposit of the chosen product, with the same quantity and ids.
        /// </summary>
        private void pbtnChange_Click(object sender, EventArgs e)
        {
            var checkedControls = _ucList?.SelectedRows;
            if (checkedControls == null || checkedControls.Count == 0)
            {
                AppMessageBox.Show("由于您还未选择换件商品，无法进行换件操作！".Localize(), FormStartPosition.CenterScreen, null);
                return;
            }

            if (checkedControls.Count > 1)
            {
                AppMessageBox.Show("目前只支持单件商品换件操作，请重新选择！".Localize(), FormStartPosition.CenterScreen, null);
                return;
            }

            int chargeUserId = 0;
            int customerUserId = 0;
            long productUid = 0;
            decimal qty = 0;
            decimal stock = 0;
            var ctrl = checkedControls[0];
            if (ctrl != null)
            {
                // Any row value that fails to parse ends the exchange without a message.
                if (!long.TryParse(ctrl.Controls["colKey"].Text, out productUid)) return;
                if (!int.TryParse(ctrl.Controls["colChargeUserId"].Text, out chargeUserId)) return;
                if (!int.TryParse(ctrl.Controls["colCustomerUserId"].Text, out customerUserId)) return;
                if (!decimal.TryParse(ctrl.Controls["colNumber"].Text, out qty)) return;
                if (!decimal.TryParse(ctrl.Controls["colStock"].Text, out stock)) return;
                if (qty > stock) qty = stock;

                // Only deposits charged to the logged-in account can be exchanged; others are
                // rejected with a message.
                if (chargeUserId != Convert.ToInt32(SecurityContext.Account.UserId))
                {
                    AppMessageBox.Show("暂不支持跨店换件，请重新选择！".Localize(), FormStartPosition.CenterScreen, null);
                    return;
                }



                // The old product's sell price and uid are passed as limits to the product
                // selector. The choice is read back from searchArg.ReturnProducts after RaiseEvent
                // returns, and only the first returned product is used.
                using (var searchArg = new SearchProductF5Param())
                {
                    var oldProduct = ProductManager.GetProductByUId(productUid);
                    if (oldProduct == null) return;
                    searchArg.FormTitle = ("请选择要需要换的商品（只允许拉取同等价位商品）").Localize();
                    searchArg.LimitNotSameSellPrice = oldProduct.sellPrice;
                    searchArg.LimitProductUid = productUid;
                    new RequestProductSelectorEvent().RaiseEvent(new RequestProductSelectorEventArgs()
                    {
                        ProductSelectorDialogStyle = ProductSelectorDialogStyle.UseChooserToSelect,
                        SearchProductF5Param = searchArg,
                        OwnerHandle = this.Handle,
                    });

                    if (searchArg.ReturnProducts?.Count > 0)
                    {
                        var exchgProduct = searchArg.ReturnProducts[0];
                        if (exchgProduct == null) return;

                        // The remark editor is opened with the quantity fixed and set to the
                        // clamped quantity.
                        using (frmEditorRemark frm = new frmEditorRemark() { Title = "请输入备注".Localize(), IsCanEidtNum = false, KeyboardNum = qty, ProductUId = exchgProduct.uId })
                        {
                            DialogResult ret = frm.ShowDialogEx();
                            if (ret == DialogResult.OK)
                            {
                                var item = new ExchangeDepositRequest();


                                string remarkText = "";
                                // Only in the fast-food industry version is a summary of old and
                                // new names and barcodes appended. The full-width semicolon
                                // separator is added only when the user typed a remark. For
                                // example, "broken" gives "broken；" followed by the formatted
                                // summary.
                                if (PosClientContext.IndustryVersion == IndustryVersion.FastFood)
                                {
                                    remarkText = (string.IsNullOrEmpty(frm.OutRemark.Trim()) ? "" : "；") + "换件:{0}（{1}） 换 {2}（{3}）".Localize();
                                    remarkText = remarkText.FormatWith(oldProduct.name, oldProduct.barcode, exchgProduct.name, exchgProduct.barcode);
                                }
                                // takeDeposit removes the old product in its own base unit, and
                                // saveDeposit stores the chosen product in its base unit. Each
                                // gets a new uid.
                                item.takeDeposit = new PeltaLin.Domain.Objects.ProductDeposit()
                                {
                                    uid = UIdGenerator.CreateNew(),
                                    customerUid = currentCustomer.UId,
                                    customerUserId = customerUserId,
                                    cashierUid = PeltaLin.Domain.Objects.SecurityContext.Cashier.UId,
                                    chargeUserId = chargeUserId,
                                    depositTime = DateTime.Now,
                                    items = new List<PeltaLin.Domain.Objects.DepositItem>()
                                {
                                    new PeltaLin.Domain.Objects.DepositItem()
                                    {
                                        productUid = productUid,
                                        depositQuantity = qty,
                                        productUnitUid = oldProduct.baseUnit.UId,
                                        remark = frm.OutRemark + remarkText,
                                    }
                                }
                                };
                                item.saveDeposit = new PeltaLin.Domain.Objects.ProductDeposit()
                                {
                                    uid = UIdGenerator.CreateNew(),
                                    customerUid = currentCustomer.UId,
                                    customerUserId = customerUserId,
                                    cashierUid = PeltaLin.Domain.Objects.SecurityContext.Cashier.UId,
                                    chargeUserId = chargeUserId,
                                    depositTime = DateTime.Now,
                                    items = new List<PeltaLin.Domain.Objects.DepositItem>()
                                {
                                    new PeltaLin.Domain.Objects.DepositItem()
                                    {
                                        productUid = exchgProduct.uId,
                                        depositQuantity = qty,
                                        productUnitUid = exchgProduct.baseUnit.UId,
                                        remark = frm.OutRemark + remarkText,
                                    }
                                }
                                };

                                string msg = "";
                                // The service call runs through WaitingWorkerThread.Lock; msg is
                                // filled through the closure and is read only after Lock returns.
                                var r = WaitingWorkerThread.Lock("换件".Localize(),
                                    "正在进行换件操作，请稍后...".Localize(),
                                    () => {
                                        var productDepositService = ObjectsContainer.GetObject<IProductDepositServices>(false);
                                        return productDepositService.ExchangeDeposit(item, out msg);
                                    });

                                // On success the list is rebound and the form stays open; on
                                // failure the service message is shown, or a generic failure text
                                // when it is empty.
                                if (r)
                                {
                                    AppMessageBox.Show("换件成功！".Localize(), FormStartPosition.CenterScreen, null);
                                    DataBind();
                                }
                                else
                                {
                                    AppMessageBox.Show(String.IsNullOrEmpty(msg) ? "换件失败！".Localize() : msg, FormStartPosition.CenterScreen, null);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds the list using the current search box text.
        /// </summary>
        private void pbtnSearch_Click(object sender, EventArgs e)
        {
            DataBind();
        }

        /// <summary>
        /// Closes with Cancel, so the caller can tell closing apart from a successful take, which
        /// returns OK.
        /// </summary>
        private void bClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Designer layout for the panel, search box, buttons and title. UpdateLocalize later
        /// replaces the captions and fonts set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBody = new PosBar.PanelX();
            this.cSearch = new PosBar.Container();
            this.txtSearch = new PosBar.WatermakTextBox();
            this.pbtnSearch = new PosBar.PushButton();
            this.pbtnChange = new PosBar.PushButton();
            this.pbtnConsume = new PosBar.PushButton();
            this.pbtnRecord = new PosBar.PushButton();
            this.bClose = new PosBar.BaseControl();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlBody.SuspendLayout();
            this.cSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBody.BackColor = System.Drawing.Color.White;
            this.pnlBody.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlBody.BorderBottom = 0F;
            this.pnlBody.BorderColor = System.Drawing.Color.FromArgb(0, 122, 189);
            this.pnlBody.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlBody.BorderLeft = 0F;
            this.pnlBody.BorderRight = 0F;
            this.pnlBody.BorderTop = 0F;
            this.pnlBody.Controls.Add(this.cSearch);
            this.pnlBody.Controls.Add(this.pbtnChange);
            this.pnlBody.Controls.Add(this.pbtnConsume);
            this.pnlBody.Controls.Add(this.pbtnRecord);
            this.pnlBody.Image = null;
            this.pnlBody.IsInnerBorder = false;
            this.pnlBody.Location = new System.Drawing.Point(1, 41);
            this.pnlBody.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.ShowTextWith = 0;
            this.pnlBody.Size = new System.Drawing.Size(1022, 726);
            this.pnlBody.TabIndex = 0;
            this.pnlBody.TabStop = false;
            // 
            // cSearch
            // 
            this.cSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cSearch.BorderBottom = 1F;
            this.cSearch.BorderColor = System.Drawing.Color.FromArgb(130, 201, 197);
            this.cSearch.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cSearch.BorderLeft = 1F;
            this.cSearch.BorderRight = 1F;
            this.cSearch.BorderTop = 1F;
            this.cSearch.Controls.Add(this.txtSearch);
            this.cSearch.Controls.Add(this.pbtnSearch);
            this.cSearch.Flag = 0L;
            this.cSearch.HalfFaceColor = null;
            this.cSearch.HalfFaceWidth = 0;
            this.cSearch.Image = null;
            this.cSearch.IsInnerBorder = false;
            this.cSearch.Location = new System.Drawing.Point(68, 665);
            this.cSearch.MaxImageSize = new System.Drawing.Point(0, 0);
            this.cSearch.Name = "cSearch";
            this.cSearch.Radius = 2;
            this.cSearch.ShowTextWith = 0;
            this.cSearch.Size = new System.Drawing.Size(308, 33);
            this.cSearch.TabIndex = 8;
            this.cSearch.TabStop = false;
            // 
            // txtSearch
            // 
            this.txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSearch.DisablePaste = false;
            this.txtSearch.Flag = 0L;
            this.txtSearch.Location = new System.Drawing.Point(7, 8);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(202, 16);
            this.txtSearch.TabIndex = 0;
            this.txtSearch.WaterText = "输入品名或备注进行搜索";
            // 
            // pbtnSearch
            // 
            this.pbtnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnSearch.BackColor = System.Drawing.Color.White;
            this.pbtnSearch.BorderColor = System.Drawing.Color.FromArgb(251, 150, 0);
            this.pbtnSearch.CheckText = null;
            this.pbtnSearch.FirstGradualColor = System.Drawing.Color.FromArgb(251, 150, 0);
            this.pbtnSearch.Flag = 0L;
            this.pbtnSearch.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSearch.ForeColor = System.Drawing.Color.White;
            this.pbtnSearch.GradualAlign = default(PosBar.GradualMethod);
            this.pbtnSearch.HalfFaceWidth = 0;
            this.pbtnSearch.HeadLineColor = System.Drawing.Color.FromArgb(146, 139, 125);
            this.pbtnSearch.HeadLined = false;
            this.pbtnSearch.Image = null;
            this.pbtnSearch.IsEnableColor = true;
            this.pbtnSearch.KeepMessage = null;
            this.pbtnSearch.Location = new System.Drawing.Point(232, 2);
            this.pbtnSearch.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnSearch.Name = "pbtnSearch";
            this.pbtnSearch.OverColor = null;
            this.pbtnSearch.Radius = 2;
            this.pbtnSearch.SecondGradualColor = System.Drawing.Color.FromArgb(251, 150, 0);
            this.pbtnSearch.Size = new System.Drawing.Size(74, 29);
            this.pbtnSearch.TabIndex = 0;
            this.pbtnSearch.TabStop = false;
            this.pbtnSearch.Text = "搜索";
            this.pbtnSearch.Click += new System.EventHandler(this.pbtnSearch_Click);
            // 
            // pbtnChange
            // 
            this.pbtnChange.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbtnChange.BorderColor = System.Drawing.Color.FromArgb(166, 159, 135);
            this.pbtnChange.CheckText = null;
            this.pbtnChange.FirstGradualColor = System.Drawing.Color.FromArgb(166, 159, 135);
            this.pbtnChange.Flag = 0L;
            this.pbtnChange.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnChange.ForeColor = System.Drawing.Color.White;
            this.pbtnChange.GradualAlign = default(PosBar.GradualMethod);
            this.pbtnChange.HalfFaceWidth = 0;
            this.pbtnChange.HeadLineColor = System.Drawing.Color.FromArgb(161, 150, 92);
            this.pbtnChange.HeadLined = false;
            this.pbtnChange.Image = null;
            this.pbtnChange.IsEnableColor = true;
            this.pbtnChange.KeepMessage = null;
            this.pbtnChange.Location = new System.Drawing.Point(654, 665);
            this.pbtnChange.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnChange.Name = "pbtnChange";
            this.pbtnChange.OverColor = null;
            this.pbtnChange.Radius = 2;
            this.pbtnChange.SecondGradualColor = System.Drawing.Color.FromArgb(166, 159, 135);
            this.pbtnChange.Size = new System.Drawing.Size(100, 50);
            this.pbtnChange.TabIndex = 7;
            this.pbtnChange.TabStop = false;
            this.pbtnChange.Text = "换件";
            this.pbtnChange.Click += new System.EventHandler(this.pbtnChange_Click);
            // 
            // pbtnConsume
            // 
            this.pbtnConsume.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbtnConsume.BorderColor = System.Drawing.Color.FromArgb(255, 85, 85);
            this.pbtnConsume.CheckText = null;
            this.pbtnConsume.FirstGradualColor = System.Drawing.Color.FromArgb(255, 85, 85);
            this.pbtnConsume.Flag = 0L;
            this.pbtnConsume.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnConsume.ForeColor = System.Drawing.Color.White;
            this.pbtnConsume.GradualAlign = default(PosBar.GradualMethod);
            this.pbtnConsume.HalfFaceWidth = 0;
            this.pbtnConsume.HeadLineColor = System.Drawing.Color.FromArgb(255, 85, 85);
            this.pbtnConsume.HeadLined = false;
            this.pbtnConsume.Image = null;
            this.pbtnConsume.IsEnableColor = true;
            this.pbtnConsume.KeepMessage = null;
            this.pbtnConsume.Location = new System.Drawing.Point(884, 665);
            this.pbtnConsume.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnConsume.Name = "pbtnConsume";
            this.pbtnConsume.OverColor = null;
            this.pbtnConsume.Radius = 2;
            this.pbtnConsume.SecondGradualColor = System.Drawing.Color.FromArgb(255, 85, 85);
            this.pbtnConsume.Size = new System.Drawing.Size(100, 50);
            this.pbtnConsume.TabIndex = 6;
            this.pbtnConsume.TabStop = false;
            this.pbtnConsume.Text = "取件";
            this.pbtnConsume.Click += new System.EventHandler(this.pbtnConsume_Click);
            // 
            // pbtnRecord
            // 
            this.pbtnRecord.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbtnRecord.BorderColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnRecord.CheckText = null;
            this.pbtnRecord.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnRecord.Flag = 0L;
            this.pbtnRecord.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnRecord.ForeColor = System.Drawing.Color.White;
            this.pbtnRecord.GradualAlign = default(PosBar.GradualMethod);
            this.pbtnRecord.HalfFaceWidth = 0;
            this.pbtnRecord.HeadLineColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnRecord.HeadLined = false;
            this.pbtnRecord.Image = null;
            this.pbtnRecord.IsEnableColor = true;
            this.pbtnRecord.KeepMessage = null;
            this.pbtnRecord.Location = new System.Drawing.Point(769, 665);
            this.pbtnRecord.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnRecord.Name = "pbtnRecord";
            this.pbtnRecord.OverColor = null;
            this.pbtnRecord.Radius = 2;
            this.pbtnRecord.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnRecord.Size = new System.Drawing.Size(100, 50);
            this.pbtnRecord.TabIndex = 5;
            this.pbtnRecord.TabStop = false;
            this.pbtnRecord.Text = "存取记录";
            this.pbtnRecord.Click += new System.EventHandler(this.pbtnRecord_Click);
            // 
            // bClose
            // 
            this.bClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bClose.BorderBottom = 0F;
            this.bClose.BorderColor = System.Drawing.Color.FromArgb(39, 167, 212);
            this.bClose.BorderColor2 = System.Drawing.Color.FromArgb(0, 122, 189);
            this.bClose.BorderLeft = 1F;
            this.bClose.BorderRight = 0F;
            this.bClose.BorderTop = 0F;
            this.bClose.Image = global::PosTouch.Properties.Resources.close1;
            this.bClose.IsInnerBorder = true;
            this.bClose.Location = new System.Drawing.Point(984, 0);
            this.bClose.Margin = new System.Windows.Forms.Padding(4);
            this.bClose.MaxImageSize = new System.Drawing.Point(12, 12);
            this.bClose.Name = "bClose";
            this.bClose.ShowTextWith = 0;
            this.bClose.Size = new System.Drawing.Size(40, 40);
            this.bClose.TabIndex = 0;
            this.bClose.TabStop = false;
            this.bClose.Click += new System.EventHandler(this.bClose_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(10, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "● 取件";
            // 
            // frmTakeDeposit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bClose);
            this.Controls.Add(this.pnlBody);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "frmTakeDeposit";
            this.Text = "设置海康威视监控视频地址";
            this.pnlBody.ResumeLayout(false);
            this.cSearch.ResumeLayout(false);
            this.cSearch.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
