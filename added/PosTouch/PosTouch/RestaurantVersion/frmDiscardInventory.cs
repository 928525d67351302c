using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.ProductModule;
using PosTouch.ViewModels;

namespace PosTouch.RestaurantVersion
{
    using DiscardInventoryItem = PeltaLin.Domain.Objects.DiscardInventoryItem;
    using DiscardInventoryRequestModel = PeltaLin.Domain.Objects.DiscardInventoryRequestModel;

    /// <summary>
    /// The restaurant edition's write-off (报损) form: the products picked in the stock selector
    /// (CategoryStockProductSelector, whose product input it is) join its list, one unit a click;
    /// Complete files them as one write-off record with the store server
    /// (APIMethor.METHOR_DISCARDINVENTORY_N) and closes. Held in no part: written from
    /// CategoryStockProductSelector, its only caller.
    /// </summary>
    public class frmDiscardInventory : Form, IProductInput
    {
        private readonly ListBox lstItems;
        private readonly List<DiscardInventoryItem> items = new List<DiscardInventoryItem>();
        private readonly Dictionary<long, string> names = new Dictionary<long, string>();

        public frmDiscardInventory()
        {
            Text = "报损".Localize();
            lstItems = new ListBox { Dock = DockStyle.Fill };
            Controls.Add(lstItems);
        }

        /// <summary>The lines picked so far.</summary>
        public IList<DiscardInventoryItem> Items
        {
            get { return items; }
        }

        public void OnSelected(ProductSelectEntry entry, ProductNodeViewModel productNode)
        {
            var product = productNode?.Product;
            if (product == null) return;
            var item = items.FirstOrDefault(o => o.productUid == product.uId);
            if (item == null)
            {
                item = new DiscardInventoryItem
                {
                    productUid = product.uId,
                    buyPrice = product.buyPrice,
                    sellPrice = product.sellPrice,
                    quantity = 0,
                };
                items.Add(item);
                names[product.uId] = product.name;
            }
            item.quantity += 1;
            lstItems.Items.Clear();
            foreach (var line in items)
            {
                lstItems.Items.Add(names[line.productUid] + " x " + line.quantity);
            }
        }

        public void OnSearchKeyChanged(string keyword)
        {
        }

        public void OnNullBarcodeSelected()
        {
        }

        public CategoryProductSelectorEntry GetEntry()
        {
            return CategoryProductSelectorEntry.Default;
        }

        /// <summary>
        /// Files the picked lines as one write-off record and closes (OK); with nothing picked it
        /// closes at once (Cancel); when the server refuses, its message is shown and the form stays.
        /// </summary>
        public void Complete()
        {
            if (items.Count == 0)
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return;
            }
            var request = new DiscardInventoryRequestModel
            {
                cashierUid = Cashier.Current == null ? 0 : Cashier.Current.UId,
                createdDateTime = DateTime.Now,
                items = items.ToList(),
                remarks = string.Empty,
            };
            string msg = string.Empty;
            try
            {
                var services = ObjectsContainer.GetObject<IDiscardInventoryServices>();
                var result = services.DoJavaApiRequest<DiscardInventoryRequestModel, ApiResult>(APIMethor.METHOR_DISCARDINVENTORY_N, request);
                if (result != null && result.Status == ResponseStatus.Success)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                    return;
                }
                msg = result == null ? string.Empty : result.GetMessage();
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("提交报损记录失败", ex);
            }
            MessageBox.Show(this, "提交报损记录失败".Localize() + msg);
        }
    }
}
