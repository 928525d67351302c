/*
 * Editor-bar button that retrieves a temporarily stored ticket into the shopping cart. OrderCount
 * holds the number of stored tickets for the bound caption and is refreshed at construction, on
 * item selection, on most TemporaryTicketEvent notifications and after a retrieval. A click aborts
 * checkout and picks a ticket uid: the only one when there is one, otherwise whatever a chooser
 * writes back into a CanChoice event. If the current cart has items, the click then stores that
 * cart as a temporary ticket and clears it. Finally it raises a GetTemporaryTicket event carrying
 * the chosen uid.
 */
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Models
{
    public class GetTemporaryTicketBarItem : ShoppingcartEditorBarItemBase
    {
        private IHangOrderRepository hangOrderRepository;
        private IMessageController messageController;
        private int orderCount;

        public GetTemporaryTicketBarItem() : base(11, "取单".Localize())
        {
            DataTemplateKey = "DataTemplate.ShoppingcartModule.EditorBar.GetTemporaryTicketBarItem";

            hangOrderRepository = InstanceFactory.Current.GetInstance<IHangOrderRepository>();
            messageController = InstanceFactory.Current.GetInstance<IMessageController>();

            // Removing before adding keeps this instance's handler registered at most once on the
            // shared event.
            TemporaryTicketEvent.Current.RemoveEventHandler(OnTemporaryTicketEvent);
            TemporaryTicketEvent.Current.AddEventHandler(OnTemporaryTicketEvent);

            RefreshCaption();
        }

        public int OrderCount
        {
            get { return orderCount; }
            set
            {
                orderCount = value;
                // The notification lets the bound caption pick up the new count.
                RaiseNotifyPropertyChanged("OrderCount");
            }
        }

        public override bool Enable()
        {
            // Without a cart instance the button is disabled, because OnClick calls AbortCheckout
            // on it.
            if (ShoppingcartInstance == null)
                return false;
            return hangOrderRepository.IsExistTemporaryTicket();
        }

        public override bool IsVisible()
        {
            // Visibility requires a cart. It is hidden for catering carts with a table uid above
            // 0, and whenever the OffOptionPlaceOrder setting is anything other than "0" (a
            // missing setting defaults to "0", so it shows).
            if (Shoppingcart == null)
                return false;
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering && Shoppingcart.TableUId > 0)
                return false;
            return InstanceFactory.Current.GetInstance<ISystemSettingRepository>().GetValue(SystemSettingKey.OffOptionPlaceOrder, "0") == "0";
        }

        public override void OnShoppingcartItemSelected(V_Ticket shoppingcart, V_TicketItem selectedItem)
        {
            base.OnShoppingcartItemSelected(shoppingcart, selectedItem);

            RefreshCaption();
        }

        private void RefreshCaption()
        {
            OrderCount = hangOrderRepository.GetTemporaryTicketCount();
        }

        private void OnTemporaryTicketEvent(TemporaryTicketEventArgs args)
        {
            if (args == null)
                return;
            // CanChoice is the selection request that OnClick raises itself and does not change
            // the count; every other operation refreshes it.
            if (args.OperateEnum == TemporaryTicketOperateEnum.CanChoice)
                return;
            RefreshCaption();
        }

        public override void OnClick()
        {
            TemporaryTicketLogger.Debug("开始暂存单取单操作".Localize());
            
            ShoppingcartInstance.AbortCheckout();

            var temporaryTicketCount = hangOrderRepository.GetTemporaryTicketCount();
            // A count of zero or less alerts and stops before anything else is touched.
            if (temporaryTicketCount <=0)
            {
                messageController.Alert("无暂存单据".Localize());
                TemporaryTicketLogger.Debug("无暂存单据，取单结束".Localize());
                return;
            }

            long temporaryTicketUid = 0;
            if (temporaryTicketCount == 1)
            {
                //只存在一笔暂存单
                var temporaryTicket = hangOrderRepository.GetAllTemporaryTicket()?.FirstOrDefault();
                if (temporaryTicket != null)
                {
                    temporaryTicketUid = temporaryTicket.UId;
                    TemporaryTicketLogger.Debug(string.Format("存在一笔暂存单据，单据uid={0}", temporaryTicketUid).Localize());
                }
                else
                {
                    TemporaryTicketLogger.Debug("暂存单据不存在，取单结束".Localize());
                }
            }
            else
            {
                TemporaryTicketLogger.Debug("存在多笔暂存单据".Localize());
                //如：存在多笔暂存单，弹出暂存单窗口
                var eventArgs = new TemporaryTicketEventArgs()
                {
                    OwnerHandle = Owner,
                    OperateEnum = TemporaryTicketOperateEnum.CanChoice
                };

                // The chosen uid is read back from this same args object after RaiseEvent returns;
                // 0 or less means nothing was chosen, and the click ends there.
                new TemporaryTicketEvent().RaiseEvent(eventArgs);
                temporaryTicketUid = eventArgs.TemporaryTicketUid;
                if (temporaryTicketUid > 0)
                {
                    TemporaryTicketLogger.Debug(string.Format("成功获取暂存单据，单据uid={0}", temporaryTicketUid).Localize());
                }
                else
                {
                    TemporaryTicketLogger.Debug("未获取暂存单据，取单结束".Localize());
                    return;
                }
            }

            // A non-empty cart is stored first so its items are not lost. They are cleared only if
            // storing succeeds; a failure alerts and stops before any ticket is retrieved.
            if (Shoppingcart != null && Shoppingcart.Items != null && Shoppingcart.Items.Count > 0)
            {
                TemporaryTicketLogger.Debug("购物车存在商品数据，开始存单操作".Localize());
                if (InstanceFactory.Current.GetInstance<IHangOrderService>().SetTemporaryTicket(Shoppingcart))
                {
                    TemporaryTicketLogger.Debug("存单操作成功，清空当前购物车".Localize());
                    Shoppingcart.Items.Clear();
                }
                else
                {
                    TemporaryTicketLogger.Debug("存单操作异常，取单结束".Localize());
                    messageController.Alert("单据暂存失败".Localize());
                    return;
                }
            }

            TemporaryTicketLogger.Debug(string.Format("发起取单操作，单据uid={0}", temporaryTicketUid).Localize());
            var hangEventArgs = new TemporaryTicketEventArgs()
            {
                OwnerHandle = Owner,
                OperateEnum = TemporaryTicketOperateEnum.GetTemporaryTicket,
                TemporaryTicketUid = temporaryTicketUid
            };

            // After the retrieval event returns, the count is re-read so the caption reflects the
            // ticket just taken out.
            new TemporaryTicketEvent().RaiseEvent(hangEventArgs);
            TemporaryTicketLogger.Debug("取单操作完成，刷新取单按钮标题".Localize());
            RefreshCaption();
        }
    }
}
