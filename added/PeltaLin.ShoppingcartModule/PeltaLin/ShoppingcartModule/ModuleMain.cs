using System;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.ShoppingcartModule.Editors.CustomCodeCouponEditor;
using PeltaLin.ShoppingcartModule.Editors.CustomCodeCouponEditor.ViewModels;
using PeltaLin.ShoppingcartModule.Editors.ItemEditor;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.ViewModels;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views;
using PeltaLin.ShoppingcartModule.Editors.PromotionGiftMatchEditor.Models;
using PeltaLin.ShoppingcartModule.Remark.ViewModels;
using PeltaLin.ShoppingcartModule.Remark.Views;
using PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels;
using PeltaLin.ShoppingcartModule.Shoppingcart.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch._Model;

namespace PeltaLin.ShoppingcartModule
{
    /// <summary>
    /// The shoppingcart module's entry: it answers the editor requests the cart raises with the
    /// module's editors — the combo group editor (RequestComboGroupSelectorEvent: the chosen
    /// products, package quantity and price mode go back to the cart, which adds the combo's
    /// lines), the line editor (RequestVTicketItemEvent: attributes and quantity), the remark and
    /// price change reason editor (RequestRemarkEditorEvent), the gift and redemption editors
    /// (RequestPromotionGiftMatchEditorEvent, with the promotion match handlers mapped) and the
    /// custom code coupon editor (RequestCustomCodeEditorEvent) and the promotions matched
    /// (RequestPromotionMatchListEditorEvent). Held in no part; written from the cart's requests.
    /// </summary>
    public class ModuleMain : IModule
    {
        public bool Init()
        {
            InstanceFactory.Current.MapDelegateIfNotExit<PromotionMatchHandler>(() => new PromotionGiftMatchHandler(), typeof(PromotionGiftMatchHandler).Name);
            InstanceFactory.Current.MapDelegateIfNotExit<PromotionMatchHandler>(() => new PromotionRedemptionMatchHandler(), typeof(PromotionRedemptionMatchHandler).Name);

            new RequestComboGroupSelectorEvent().AddEventHandler(OnRequestComboGroupSelector, ThreadOption.PublisherThread);
            new RequestVTicketItemEvent().AddEventHandler(OnRequestItemEditor, ThreadOption.PublisherThread);
            RequestRemarkEditorEvent.Current.AddEventHandler(OnRequestRemarkEditor, ThreadOption.PublisherThread);
            new RequestPromotionGiftMatchEditorEvent().AddEventHandler(OnRequestPromotionGiftMatchEditor, ThreadOption.PublisherThread);
            new RequestCustomCodeEditorEvent().AddEventHandler(OnRequestCustomCodeEditor, ThreadOption.PublisherThread);
            new RequestPromotionMatchListEditorEvent().AddEventHandler(OnRequestPromotionMatchListEditor, ThreadOption.PublisherThread);
            return true;
        }

        public bool Reset()
        {
            return true;
        }

        /// <summary>
        /// The program's cart (the cart of the store's trade), for the editors' stock checks.
        /// </summary>
        internal static IShoppingcart CurrentShoppingcart()
        {
            try
            {
                return ShoppingcartInstance.GetShoppingcartInstance(PosClientContext.IndustryVersion, PosClientContext.SecondIndustryVersion);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The combo editor: a combo whose products are all fixed (one group, nothing to choose,
        /// enough stock) is taken as it is; otherwise the cashier chooses in PackageEditorPage.
        /// </summary>
        internal static void OnRequestComboGroupSelector(ComboGroupSelectorEventArgs args)
        {
            if (args == null || args.PromotionComboGroup == null)
            {
                return;
            }
            OnUi(() =>
            {
                try
                {
                    var editor = new PackageEditorViewModel(CurrentShoppingcart(), args.PromotionComboGroup, args.Quantity, args.ComboGroupItemsInShoppingcart, args.ThirdCouponInfo);
                    editor.CustomerPassProductUid = args.CustomerPassProductUid;
                    if (args.IsModify() || editor.NeedEditorWithAddToShoppingcart())
                    {
                        var page = new PackageEditorPage { DataContext = editor };
                        NavigationWindowService.ShowDialogWindow(page, args);
                        if (!editor.IsConfirm)
                        {
                            args.IsSuccessed = false;
                            return;
                        }
                    }
                    else
                    {
                        string msg;
                        if (!editor.EnableConfirm(out msg))
                        {
                            args.IsSuccessed = false;
                            args.Msg = msg;
                            return;
                        }
                    }
                    args.ComboGroupItems = editor.GetProductResults().ToList();
                    args.ComboGroupQuantity = editor.Quantity;
                    args.SelectType = editor.SelectType;
                    args.IsSuccessed = args.ComboGroupItems.Any();
                    if (!args.IsSuccessed)
                    {
                        args.Msg = "请选择套餐商品！".Localize();
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("套餐编辑器出错：" + ex);
                    args.IsSuccessed = false;
                    args.Msg = ex.Message;
                }
            });
        }

        /// <summary>
        /// The line editor: the line comes back with the chosen attributes and quantity, or none
        /// when the cashier cancels.
        /// </summary>
        internal static void OnRequestItemEditor(RequestVTicketItemArgs args)
        {
            if (args == null || args.v_TicketItem == null)
            {
                return;
            }
            OnUi(() =>
            {
                var page = new ItemEditorPage(args);
                NavigationWindowService.ShowDialogWindow(page, args);
                if (!page.Confirmed)
                {
                    args.v_TicketItem = null;
                }
            });
        }

        /// <summary>
        /// The remark editor: the order remark (with the remark of products added to an order), or
        /// the reason of a price change; a cancelled editor leaves the remark as it was.
        /// </summary>
        internal static void OnRequestRemarkEditor(RequestRemarkEditorEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            OnUi(() =>
            {
                RemarkViewModel remark = args.RemarkEditorType == RequestRemarkEditorType.ChangePrice
                    ? (RemarkViewModel)new ChangePriceReasonViewModel(args.OrderRemark)
                    : new OrderRemarkViewModel(args.OrderRemark);
                AdditionalProductOrderRemarkViewModel additional = null;
                if (args.RemarkEditorType == RequestRemarkEditorType.Default && args.AdditionalProducts != null && args.AdditionalProducts.Any())
                {
                    additional = new AdditionalProductOrderRemarkViewModel(args.AdditionalProductOrderRemark);
                    additional.SetAdditionalProducts(args.AdditionalProducts);
                }
                var page = new RemarkEditorPage();
                page.SetPageData(additional == null ? new[] { remark } : new[] { remark, additional });
                page.SetOwner(args);
                page.ShowDialog();
                if (remark.IsConfirmed)
                {
                    args.OrderRemark = remark.Remark;
                }
                if (additional != null && additional.IsConfirmed)
                {
                    args.AdditionalProductOrderRemark = additional.Remark;
                    args.SelectedAdditionalProducts = additional.SelectedAdditionalProducts;
                }
            });
        }

        /// <summary>
        /// A gift or redemption promotion the cashier takes: its handler adds the products.
        /// </summary>
        internal static void OnRequestPromotionGiftMatchEditor(RequestPromotionGiftMatchEditorEventArgs args)
        {
            if (args == null || args.Shoppingcart == null || args.PromotionMatch == null)
            {
                return;
            }
            OnUi(() => PromotionMatchHandler.Discount(args.Shoppingcart, args.PromotionMatch, args.OwnerHwnd));
        }

        /// <summary>
        /// A custom code coupon: its quantity is set in SetCustomCodeCouponQuantityPage.
        /// </summary>
        internal static void OnRequestCustomCodeEditor(RequestCustomCodeEditorEventArgs args)
        {
            if (args == null || args.Shoppingcart == null || string.IsNullOrEmpty(args.CustomCode))
            {
                return;
            }
            OnUi(() =>
            {
                var page = new SetCustomCodeCouponQuantityPage { DataContext = new CustomCodeCouponEditorViewModel(args.CustomCode, args.Shoppingcart) };
                NavigationWindowService.ShowDialogWindow(page, args.OwnerHwnd);
            });
        }

        /// <summary>
        /// The promotions the cart's checkout matched (ShoppingcartPromotionMatchListView), from the
        /// response given, else the cart's last checkout.
        /// </summary>
        internal static void OnRequestPromotionMatchListEditor(RequestPromotionMatchListEditorEventArgs args)
        {
            if (args == null || args.Shoppingcart == null)
            {
                return;
            }
            OnUi(() =>
            {
                var response = args.CheckoutResponse ?? (args.Shoppingcart as ShoppingcartInstance)?.LastCheckoutResult;
                var view = new ShoppingcartPromotionMatchListView { DataContext = new ShoppingcartPromotionMatchListViewModel(args.Shoppingcart, response) };
                view.SetOwner(args.OwnerHwnd);
                view.ShowDialog();
            });
        }

        /// <summary>
        /// Runs the editor on the UI thread and waits for it (the cart reads the answer as soon as
        /// its request returns).
        /// </summary>
        private static void OnUi(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }
            dispatcher.Invoke(action);
        }
    }
}
