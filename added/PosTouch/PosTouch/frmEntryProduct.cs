using System;
using System.Drawing;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PosTouch.ViewModels.Products.ProductEditor;

namespace PosTouch
{
    /// <summary>
    /// The plain product entry form (the goods-in screen's "no product found" opens it for the
    /// editions without the colour/size or fresh editor): barcode, name, pinyin, sell and buy price.
    /// OK creates the product with the store server and the till's products (unless IsNotSubmit)
    /// and leaves it in Result. Held in no part: written from its caller (NoGoodsFoundViewModel).
    /// </summary>
    public class frmEntryProduct : Form
    {
        private readonly TextBox txtBarcode = new TextBox();
        private readonly TextBox txtName = new TextBox();
        private readonly TextBox txtPinYin = new TextBox();
        private readonly TextBox txtSellPrice = new TextBox { Text = "0" };
        private readonly TextBox txtBuyPrice = new TextBox { Text = "0" };

        public frmEntryProduct()
        {
            Text = "新增商品".Localize();
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 260);
            Result = new Product();
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 6 };
            AddRow(table, "商品条码", txtBarcode, 0);
            AddRow(table, "商品名称", txtName, 1);
            AddRow(table, "拼音码", txtPinYin, 2);
            AddRow(table, "销售价", txtSellPrice, 3);
            AddRow(table, "进货价", txtBuyPrice, 4);
            var btnOk = new Button { Text = "确定".Localize() };
            var btnCancel = new Button { Text = "取消".Localize(), DialogResult = DialogResult.Cancel };
            btnOk.Click += (sender, e) => Confirm();
            table.Controls.Add(btnCancel, 0, 5);
            table.Controls.Add(btnOk, 1, 5);
            Controls.Add(table);
            CancelButton = btnCancel;
        }

        private static void AddRow(TableLayoutPanel table, string label, TextBox box, int row)
        {
            box.Dock = DockStyle.Fill;
            table.Controls.Add(new Label { Text = label.Localize(), AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            table.Controls.Add(box, 1, row);
        }

        /// <summary>Tab does not jump to the next box by itself (only the goods-in page does that).</summary>
        public bool IsTabUnRequested { get; set; }

        public string Barcode
        {
            get { return txtBarcode.Text; }
            set { txtBarcode.Text = value; }
        }

        public string PName
        {
            get { return txtName.Text; }
            set { txtName.Text = value; }
        }

        public string PinYin
        {
            get { return txtPinYin.Text; }
            set { txtPinYin.Text = value; }
        }

        /// <summary>The product is not sent to the store server (only returned in Result).</summary>
        public bool IsNotSubmit { get; set; }

        /// <summary>Opened from the goods-in screen (the product's price is set there).</summary>
        public bool IsAddInventory { get; set; }

        /// <summary>The product created (uId 0 until one is).</summary>
        public Product Result { get; private set; }

        private void Confirm()
        {
            decimal sellPrice;
            decimal buyPrice;
            string name = txtName.Text.Trim();
            string barcode = txtBarcode.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                MessageBox.Show(this, "请输入商品名称".Localize());
                return;
            }
            if (!decimal.TryParse(txtSellPrice.Text, out sellPrice) || !decimal.TryParse(txtBuyPrice.Text, out buyPrice) || sellPrice < 0 || buyPrice < 0)
            {
                MessageBox.Show(this, "请输入正确的价格".Localize());
                return;
            }
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            if (string.IsNullOrEmpty(barcode))
            {
                var productServices = ObjectsContainer.GetObject<PeltaLin.Domain.Services.IProductServices>();
                do
                {
                    barcode = productServices.BuildEAN13("");
                } while (productRepository.HasProductByBarcode(barcode));
            }
            else if (productRepository.HasProductByBarcode(barcode))
            {
                MessageBox.Show(this, "商品条码已存在".Localize());
                return;
            }
            var product = new Product
            {
                uId = UIdGenerator.GenerateProductUid(barcode),
                barcode = barcode,
                name = name,
                pinyin = string.IsNullOrWhiteSpace(txtPinYin.Text) ? Pinyin.GetInitials(name) : txtPinYin.Text.Trim(),
                sellPrice = sellPrice,
                buyPrice = buyPrice,
                customerPrice = sellPrice,
                isCustomerDiscount = 1,
                createdDatetime = DateTime.Now,
                updatedDatetime = DateTime.Now,
                enable = 1,
            };
            if (!IsNotSubmit)
            {
                string msg = string.Empty;
                if (!WaitingWorkerThread.Lock("新增商品".Localize(), "正在新增商品，请稍后...".Localize(), () => ProductEditorViewModel.SaveNewProduct(product, out msg)))
                {
                    MessageBox.Show(this, "新增商品失败，失败原因：".Localize() + (string.IsNullOrEmpty(msg) ? "未知原因".Localize() : msg));
                    return;
                }
            }
            Result = product;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
