using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.ShoppingcartModule.Editors.ItemEditor
{
    /// <summary>
    /// The cart line editor the cart asks for when a product with attributes is added or a line is
    /// edited (RequestVTicketItemEvent): the product's attribute packages (the module's
    /// ProductAttributeView and its editor service) and, for a line outside a combo, the quantity.
    /// Confirming writes the chosen attributes (and quantity) to the line, which the request hands
    /// back; cancelling hands back none. Held in no part; written for the module's answer to the
    /// cart's request.
    /// </summary>
    public partial class ItemEditorPage : WindowPage
    {
        private readonly RequestVTicketItemArgs args;
        private readonly V_TicketItem item;

        public ItemEditorPage(RequestVTicketItemArgs args)
        {
            InitializeComponent();
            this.args = args;
            item = args.v_TicketItem;
            var product = args.p ?? item?.BelongProduct;
            Title = product?.name;
            txtProductName.Text = product?.name;
            txtPrice.Text = product == null ? string.Empty : string.Format("￥{0:0.00}", product.sellPrice);
            numQuantity.Value = (double)(args.quantity ?? item?.Quantity ?? 1m);
            // A line of a combo keeps the combo's quantity; only its attributes are edited here.
            quantityPanel.Visibility = args.promotionComboGroupUid != 0 ? Visibility.Collapsed : Visibility.Visible;
            attributeView.Loaded += (sender, e) => attributeView.ProductAttributeEditorService?.Init(product, args.productAttributes ?? item?.Tags);
        }

        /// <summary>
        /// The line was confirmed.
        /// </summary>
        public bool Confirmed { get; private set; }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            string msg;
            var service = attributeView.ProductAttributeEditorService;
            if (service != null && !service.Validate(out msg))
            {
                var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(this);
                messageController.Alert(msg);
                return;
            }
            var quantity = (decimal)numQuantity.Value;
            if (args.promotionComboGroupUid == 0 && quantity <= 0)
            {
                var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(this);
                messageController.Alert("数量必须大于0！".Localize());
                return;
            }
            if (item != null)
            {
                var attributes = service?.GetSelectedProductAttributes();
                if (attributes != null)
                {
                    item.Tags = attributes.ToList();
                }
                if (args.promotionComboGroupUid == 0)
                {
                    item.Quantity = quantity;
                }
            }
            Confirmed = true;
            DialogResult = MessageBoxResult.OK;
            CloseWindow();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
