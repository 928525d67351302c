/*
 * Defines refund rules and the workspace that runs a ticket refund. Each ITicketRefundCondition
 * first reports through CanExecute whether it applies to the current mode. Verify then checks the
 * request and reports a failure as an ErrorMessage ProgressStep through an optional callback.
 * TicketRefundWorkspace loads the source ticket, its items and its payments onto the request and
 * runs the conditions in order until one fails. It then saves the refund ticket, passes the refund
 * to the first channel that accepts the request, and finally updates the source ticket. The
 * request object is the shared state, so values loaded in one step are read by every later step.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 预付卡限制退款
    /// </summary>
   class PrepaidCardCondition : ITicketRefundCondition
    {
        /// <summary>
        /// Applies only in TicketRefundServiceMode.All and ignores the request data. In any other
        /// mode this rule is skipped rather than failed.
        /// </summary>
        public bool CanExecute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data)
        {
            if (mode != TicketRefundServiceMode.All)
                return false;

            return true;
        }

        public bool Verify(TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            // TicketSourcePayments must be non-null here; CheckTicketSource loads it before any
            // condition runs. A single payment line with method code 48 is enough to block the
            // refund.
            var result = data.TicketSourcePayments.Any(o => o.PayMethodCode == 48);

            if (result)
            {
                // The null-conditional call lets callers pass no callback. The refusal is then
                // signalled only by the false return.
                callBack?.Invoke(new ProgressStep()
                {
                  MessageSource="ErrorMessage",
                    Message = "Key_预付卡限定退款".Localize("Full", "本单据使用预付卡支付方式，暂不支持退货！")
                });

                return false;
            }

            return true;
        }
    }


    /// <summary>
    /// 购物卡限制退款
    /// </summary>
    class ShoppingcardCondition : ITicketRefundCondition
    {
        /// <summary>
        /// Uses the same mode gate as the prepaid-card rule: it is active only for
        /// TicketRefundServiceMode.All.
        /// </summary>
        public bool CanExecute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data)
        {
            if (mode != TicketRefundServiceMode.All)
                return false;

            return true;
        }

        public bool Verify(TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            // Any payment line with method code 19 blocks the refund, whatever the other payment
            // lines are.
            var result = data.TicketSourcePayments.Any(o =>o.PayMethodCode==19);

            if (result)
            {
                callBack?.Invoke(new ProgressStep()
                {
                    MessageSource = "ErrorMessage",
                    Message = "Key_购物卡限定退款".Localize("Full", "本单据使用购物卡支付方式，暂不支持退货！")
                });

                return false;
            }

            return true;
        }
    }











    /// <summary>
    /// 单据状态限制退款
    /// </summary>
    class TicketStateCondition : ITicketRefundCondition
    {
        /// <summary>
        /// Applies in every mode, unlike the two card rules, so the ticket-state check runs for any
        /// refund request.
        /// </summary>
        public bool CanExecute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data)
        {
            return true;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="data"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public bool Verify(TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            // Source tickets whose Refund value is 1 or 3 are rejected first, then those with
            // Reversed equal to 1. The first match returns at once, so only one message is sent.
            if (data.TicketSource.Refund == 1 || data.TicketSource.Refund == 3)
            {
                callBack?.Invoke(new ProgressStep()
                {
                    MessageSource = "ErrorMessage",
                    Message = "Key_退货单据无法再退货".Localize("Full", "退货单据无法再退货！")
                });

                return false;
            }

            if (data.TicketSource.Reversed == 1)
            {
                callBack?.Invoke(new ProgressStep()
                {
                    MessageSource = "ErrorMessage",
                    Message = "Key_反结账单据无法再退货".Localize("Full", "反结账单据无法再退货！")
                });

                return false;
            }


            return true;
        }
    }






    /// <summary>
    /// 处理退货逻辑
    /// </summary>
    class TicketRefundWorkspace
    {
        /// <summary>
        /// 退货规则集合
        /// </summary>
        /// <returns></returns>
        IEnumerable<ITicketRefundCondition> GetConditions()
        {
            // Builds a fresh list of new condition instances on each call. Order matters because
            // the loop stops at the first Verify that fails, so the card and state checks run only
            // after the first three conditions pass.
            var list = new List<ITicketRefundCondition>();

            list.Add(new AppointmentCondition());
            list.Add(new FenmeRixCustomCondition());
            list.Add(new MultiThirdPayCondition());
            list.Add(new PrepaidCardCondition());
            list.Add(new ShoppingcardCondition());
            list.Add(new TicketStateCondition());


            return list;
        }


        /// <summary>
        /// 预检查
        /// </summary>
        /// <returns></returns>
        IEnumerable<ITicketRefundCondition> GetPrecheckConditions()
        {
            // Holds the same six conditions in the same order as GetConditions. The two lists are
            // built separately, so editing one leaves the other unchanged.
            var list = new List<ITicketRefundCondition>();


            list.Add(new AppointmentCondition());
            list.Add(new FenmeRixCustomCondition());
            list.Add(new MultiThirdPayCondition());
            list.Add(new PrepaidCardCondition());
            list.Add(new ShoppingcardCondition());
            list.Add(new TicketStateCondition());


            return list;
        }



        /// <summary>
        /// 退款渠道集合
        /// </summary>
        /// <returns></returns>
        IEnumerable<ITicketRefundChannel> GetRefundPaymentChannels()
        {
            // Channel order sets priority. GetRefundPaymentChannel takes the first channel whose
            // CanExecute accepts the request, so an earlier channel wins over any later one that
            // would also accept.
            var list = new List<ITicketRefundChannel>();

            list.Add(new AppointmentTicketRefundChannel());
            list.Add(new ProductOrderTicketRefundChannel());
            list.Add(new StoreTicketRefundChannel());

            return list;
        }


        /// <summary>
        /// 退款渠道
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        ITicketRefundChannel GetRefundPaymentChannel(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data)
        {
           var items=GetRefundPaymentChannels();

            foreach (var item in items)
            {
                if (item.CanExecute(mode,data))
                {
                    return item;
                }
            }

            // Returns null when no channel accepts; DoRefund treats that as failure without
            // sending any callback message.
            return null;
        }



        /// <summary>
        /// 添加退货数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        bool SaveTicket(TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            // AddTicket reports failure through its out error string, which is forwarded unchanged
            // as the ErrorMessage step.
            ITicketRepository repo = ObjectsContainer.GetObject<ITicketRepository>(false);

            string error;
            if (!repo.AddTicket(data, out error))
            {
                callBack?.Invoke(new ProgressStep()
                {
                    MessageSource = "ErrorMessage",
                    Message = error
                });

                return false;
            }


            return true;
        }





        /// <summary>
        /// 改变单据状态
        /// </summary>
        /// <param name="data"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        bool ChangeTicketState(TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            ITicketRepository repo = ObjectsContainer.GetObject<ITicketRepository>(false);

            string error;
            // This is the last step of DoRefund, so it runs only after the refund ticket is saved
            // and the channel reports success.
            if (!repo.UpdateTicketWithRefundEnded(data, out error))
            {
                callBack?.Invoke(new ProgressStep()
                {
                    MessageSource = "ErrorMessage",
                    Message = error
                });

                return false;
            }

            return true;
        }






        /// <summary>
        /// 校验退货源单据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        bool CheckTicketSource(TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            // A null request or a TicketSourceUid of 0 is rejected before any repository access.
            if (data == null || data.TicketSourceUid==0)
            {
                callBack?.Invoke(new ProgressStep()
                {
                    MessageSource = "ErrorMessage",
                    Message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据数据不正常！")
                });

                return false;
            }


            // The source ticket, its items and its payments are each loaded only when still null,
            // then written back onto the request so that conditions and channels can read them.
            // Values the caller already set are kept as given and skip the emptiness checks below.
            if (data.TicketSource == null)
            {
                ITicketRepository repo = ObjectsContainer.GetObject<ITicketRepository>(false);

                data.TicketSource = repo.GetByTicketUid(data.TicketSourceUid);

                if (data.TicketSource == null)
                {
                    callBack?.Invoke(new ProgressStep()
                    {
                        MessageSource = "ErrorMessage",
                        Message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据数据不正常！")
                    });

                    return false;
                }
            }

            if (data.TicketSourceItems == null)
            {
                ITicketRepository repo = ObjectsContainer.GetObject<ITicketRepository>(false);

                data.TicketSourceItems = repo.GetTicketItemByTicketId(data.TicketSourceUid);

                // An item list that loads as null or empty fails the check. The payments below are
                // handled the same way.
                if (data.TicketSourceItems == null|| !data.TicketSourceItems.Any())
                {
                    callBack?.Invoke(new ProgressStep()
                    {
                        MessageSource = "ErrorMessage",
                        Message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据明细信息缺失！")
                    });

                    return false;
                }
            }

            if (data.TicketSourcePayments == null)
            {
                ITicketRepository repo = ObjectsContainer.GetObject<ITicketRepository>(false);

                data.TicketSourcePayments = repo.GetTicketPaymentByTicketId(data.TicketSourceUid);

                if (data.TicketSourcePayments == null || !data.TicketSourcePayments.Any())
                {
                    callBack?.Invoke(new ProgressStep()
                    {
                        MessageSource = "ErrorMessage",
                        Message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据支付信息缺失！")
                    });

                    return false;
                }
            }


            return true;
        }



 



        /// <summary>
        /// 预检查退货
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="data"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public bool PrecheckRefund(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            // Runs the same validation as DoRefund but writes nothing: no ticket is saved, no
            // channel is called and the source ticket is not updated.
            if (!CheckTicketSource(data, callBack))
            {
                return false;
            }

            var conditions = GetPrecheckConditions();

            foreach (var item in conditions)
            {
                // Null entries and conditions whose CanExecute declines the mode are skipped. Only
                // an applicable rule that fails Verify stops the loop.
                if (item == null)
                    continue;

                if (!item.CanExecute(mode, data))
                    continue;

                if (!item.Verify(data, callBack))
                    return false;
            }

            return true;
        }




        /// <summary>
        /// Steps run in order: validate and load the source, run the conditions, save the refund
        /// ticket, refund through a channel, then update the source ticket. A false from any step
        /// returns at once, so a failure at the channel or state step comes after AddTicket has
        /// already run.
        /// </summary>
        public bool DoRefund(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            if (!CheckTicketSource(data, callBack))
            {
                return false;
            }


            var conditions = GetConditions();

            foreach (var item in conditions)
            {
                if (item == null)
                    continue;

                if (!item.CanExecute(mode, data))
                    continue;

                if (!item.Verify(data, callBack))
                    return false;
            }


            //添加退货单据
            if (!SaveTicket(data, callBack))
            {
                return false;
            }


            //退款
            var refundChannel = GetRefundPaymentChannel(mode, data);
            // The short-circuit ensures Execute is never called on a null channel.
            if (refundChannel == null || !refundChannel.Execute(mode, data, callBack))
            {
                return false;
            }
            

            //源单状态
            return ChangeTicketState(data, callBack);
        }

    }





}
