/*
 * Handles notify messages of type 1999 about refunded web orders. When the message is a
 * NotifyMessageDetail and OnlineOrderRefundRemind is "1", it shows a refund notice. The notice is
 * also spoken when both the announcement and print switches are "1". Then, on a background task,
 * it parses the first detail entry as a pending web order list. Each order with a stored ticket
 * that has a positive UId and is neither reversed nor reverse-sent is converted and printed under
 * a fixed reversed-checkout title.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;
using System.Linq;
using FenlaTra.Entity;
using System.Threading.Tasks;

namespace PosTouch.Config.SyncFilters
{
    class ProductOrderCancelHandler : INotifySubscriber
    {
        public int type { get { return 1999; } }

        public void Process(FenlaTra.Entity.NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);

            NotifyMessageDetail detail = message as NotifyMessageDetail;
            if (detail != null)
            {
                // A missing setting reads as "0", so the refund reminder is off by default.
                if (systemSettingRepository.GetValue(SystemSettingKey.OnlineOrderRefundRemind, "0") == "1")
                {
                    var content = "您有美团外卖/饿了么外卖退款订单，请及时处理";
                    AppMessageBox.ShowNotice("webOrder", content, "网单提醒", NoticeIconType.SocketOrderNotice, MessageNoticeType.WebOrder, MessageNoticeSubType.CancelNetworkOrder, true, false);
                    if (systemSettingRepository.GetValue(SystemSettingKey.AutoAnnounceOrderArrival) == "1" && systemSettingRepository.GetValue(SystemSettingKey.PrintSwitch) == "1")
                    {
                        IVoiceServices voiceServices = ObjectsContainer.GetObject<IVoiceServices>(false);
                        voiceServices.GetVoice(content);
                    }

                    // Reprinting needs at least one detail entry, and only the first one is read.
                    if (detail.DetailData != null && detail.DetailData.Count > 0)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            NewPendingWebOrder pendWebOrder = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<NewPendingWebOrder>(detail.DetailData.FirstOrDefault().messageContent);
                            if (pendWebOrder != null && pendWebOrder.orders.Count > 0)
                            {
                                foreach (var item in pendWebOrder.orders)
                                {
                                    var ticket = TicketManager.GetTicketByWebOrderNo(item.OrderNO);
                                    // Tickets already reversed, or already sent in reversed state,
                                    // are skipped and not printed again.
                                    if (ticket != null && ticket.UId > 0 && ticket.Reversed != 1 && ticket.ReveredSentState != 1)
                                    {
                                        var printTitle = "*反结账单据*";
                                        // The incoming web order is converted for printing rather
                                        // than the stored ticket, and the out value is not used.
                                        var t = SocketManager.ConvertSocketOrderToTicket(new List<SocketOrder>() { item }, out var pms);
                                        TicketManager.TicketPrinter(printTitle, t);
                                    }
                                }
                            }
                        });
                    }
                }
            }
        }
    }
    
}
