/*
 * Runs background passes over abnormal tickets. StartRefund feeds tickets in abnormal state 2 to
 * AbnormalRefundTicketProcess, and StartUploadAbnormalPayTicket handles states 3, 1 and 4 with
 * upload and pay-result query processes. A shared set of activated ticket serial numbers lets
 * these passes and other callers skip a ticket that is already being worked on. Each pass has its
 * own lock and a busy flag, checked before the lock, so an overlapping call returns at once. Each
 * pass also has a flag that limits its error logging to the first failure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Linq;
using System.Windows.Forms;
using System.Net.Sockets;
using System.IO.Ports;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Services;
using Microsoft.Win32;
using Newtonsoft.Json;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.Infrastructure.Data.Log;
using System.Threading.Tasks;

namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// 后台未完成处理任务
    /// </summary>
    public static class BackgroundTasks
    {
        /// <summary>
        /// Keys are ticket serial numbers stored trimmed and lower-cased, so " AB12 " and "ab12"
        /// count as the same ticket. Every access goes through a lock on the set itself.
        /// </summary>
        private static readonly HashSet<string> _activatedTickets = new HashSet<string>();

        public static void RegisterActivatedTicket(string ticketSn)
        {
            if (string.IsNullOrEmpty(ticketSn)) return;

            lock (_activatedTickets)
            {
                // Normalised inside the lock so that adding and lookup use the same form as
                // IsTicketActivated. A second registration of the same ticket does nothing.
                ticketSn = ticketSn.Trim().ToLower();

                if (_activatedTickets.Contains(ticketSn)) return;

                _activatedTickets.Add(ticketSn);
            }
        }

        public static void UnregisterActivatedTicket(string ticketSn)
        {
            if (string.IsNullOrEmpty(ticketSn)) return;

            lock (_activatedTickets)
            {
                ticketSn = ticketSn.Trim().ToLower();

                if (_activatedTickets.Contains(ticketSn)) _activatedTickets.Remove(ticketSn);
            }
        }

        public static bool IsTicketActivated(string ticketSn)
        {
            lock (_activatedTickets)
            {
                // A null serial number is normalised to the empty string instead of throwing.
                return _activatedTickets.Contains(ticketSn?.Trim()?.ToLower() ?? string.Empty);
            }
        }

        private static readonly object _startRefundSyncObj = new object();
        private static bool _refunding = false;
        private static bool _hasErrorOnRefunding = false;

        public static void StartRefund()
        {
            // Read without the lock, so a call made while a pass runs returns at once. A call that
            // gets past this check before the flag is set waits on the lock and then runs its own
            // pass.
            if (_refunding) return;

            lock (_startRefundSyncObj)
            {
                _refunding = true;

                try
                {
                    var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();

                    // Fetches tickets in abnormal state 2. A null result is treated as no tickets.
                    var abnormalTickets = ticketRepository.GetAbnormalTickets(2) ?? new List<Ticket>();

                    string message = string.Empty;

                    foreach (var ticket in abnormalTickets)
                    {
                        // This pass only reads the activated set and never registers tickets
                        // itself, so it skips tickets held by the upload pass or by other callers.
                        if (IsTicketActivated(ticket.Sn)) continue;

                        try
                        {
                            var abnormalRefundTicketProcess = new AbnormalRefundTicketProcess(ticket);

                            // Execute runs CanExecute first, so a ticket with no payment in state
                            // 2 is passed over and its message is discarded.
                            abnormalRefundTicketProcess.Execute(out message);
                        }
                        catch (Exception ex)
                        {
                            // Each ticket's failure is logged and the pass moves on to the next ticket.
                            LoggerFactory.GetLogger().ErrorFormat("后台退款失败：{0}".Localize(), ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the first failure outside the per-ticket refunds is logged. The flag is
                    // never reset here, so later such failures stay silent for the life of the process.
                    if (!_hasErrorOnRefunding)
                    {
                        LoggerFactory.GetLogger().ErrorFormat("后台退款失败：{0}".Localize(), ex.Message);

                        _hasErrorOnRefunding = true;
                    }
                }
                finally
                {
                    // Cleared in finally so that a failed pass does not block later calls.
                    _refunding = false;
                }
            }
        }

        private static readonly object _startUploadAbnormalPayTicketSyncObj = new object();
        private static bool _uploadingAbnormalPayTicket = false;
        /// <summary>
        /// Shared by all three upload regions, their background tasks and the outer catch. After
        /// the first logged failure of any kind, none of these paths log again for the life of the
        /// process.
        /// </summary>
        private static bool _hasErrorOnUploadingAbnormalTicket = false;

        public static void StartUploadAbnormalPayTicket()
        {
            if (_uploadingAbnormalPayTicket) return;

            lock (_startUploadAbnormalPayTicketSyncObj)
            {
                _uploadingAbnormalPayTicket = true;

                try
                {
                    var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();

                    string message = string.Empty;

                    #region 不退款补单处理
                    // Tickets in abnormal state 3 are processed newest first and one at a time on
                    // this thread. Each gets an upload process and then a pay-result query, and
                    // the query runs even if the upload's Execute returned false.
                    var notRefundUploadTickets = (ticketRepository.GetAbnormalTickets(3) ?? new List<Ticket>())
                       .OrderByDescending(o => o.Datetime).ToList();
                    if (notRefundUploadTickets.Any())
                    {
                        foreach (var ticket in notRefundUploadTickets)
                        {
                            if (IsTicketActivated(ticket.Sn)) continue;

                            // Registered before the work and unregistered in finally, so a
                            // concurrent pass or caller skips this ticket while it is in progress,
                            // even when a step throws.
                            RegisterActivatedTicket(ticket.Sn);

                            try
                            {
                                var uploadTicketProcess = new WaittingPayAndPayErrorNotUploadTicketProcess(ticket);

                                uploadTicketProcess.Execute(out message);

                                var queryPayResultTicketProcess = new QueryPayResultTicketProcess(ticket);

                                queryPayResultTicketProcess.Execute(out message);
                            }
                            catch (Exception ex)
                            {
                                if (!_hasErrorOnUploadingAbnormalTicket)
                                {
                                    LoggerFactory.GetLogger().ErrorFormat("后台【补单】失败(不退款模式)：{0}".Localize(), ex.Message);

                                    _hasErrorOnUploadingAbnormalTicket = true;
                                }
                            }
                            finally
                            {
                                UnregisterActivatedTicket(ticket.Sn);
                            }
                        }
                    }
                    #endregion      

                    #region 强制补单处理
                    // Tickets in abnormal state 1 are handed to WaittingPayTicketProcess on
                    // separate tasks, newest first, so the loop does not wait for them to finish.
                    var forcedRefundUploadTickets = (ticketRepository.GetAbnormalTickets(1) ?? new List<Ticket>())
                        .OrderByDescending(o => o.Datetime).ToList();
                    foreach (var ticket in forcedRefundUploadTickets)
                    {
                        if (IsTicketActivated(ticket.Sn)) continue;

                        // Registered on the calling thread before the task starts, so a later pass
                        // run while the task is still working skips the ticket. The task
                        // unregisters the ticket when it is done.
                        RegisterActivatedTicket(ticket.Sn);

                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                var uploadTicketProcess = new WaittingPayTicketProcess(ticket);

                                uploadTicketProcess.Execute(out message);
                            }
                            catch (Exception ex)
                            {
                                if (!_hasErrorOnUploadingAbnormalTicket)
                                {
                                    LoggerFactory.GetLogger().ErrorFormat("后台【补单】失败（强制完成模式）：{0}".Localize(), ex.Message);

                                    _hasErrorOnUploadingAbnormalTicket = true;
                                }
                            }
                            finally
                            {
                                UnregisterActivatedTicket(ticket.Sn);
                            }
                        });
                    } 
                    #endregion 

                    #region 上传ticket处理
                    // Tickets in abnormal state 4 follow the same task pattern, using
                    // UploadTicketProcess.
                    var uploadTickets = (ticketRepository.GetAbnormalTickets(4) ?? new List<Ticket>())
                        .OrderByDescending(o => o.Datetime).ToList();
                    foreach (var ticket in uploadTickets)
                    {
                        if (IsTicketActivated(ticket.Sn)) continue;

                        RegisterActivatedTicket(ticket.Sn);

                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                var uploadTicketProcess = new UploadTicketProcess(ticket);

                                uploadTicketProcess.Execute(out message);
                            }
                            catch (Exception ex)
                            {
                                if (!_hasErrorOnUploadingAbnormalTicket)
                                {
                                    LoggerFactory.GetLogger().ErrorFormat("后台【补单】失败（上传ticket）：{0}".Localize(), ex.Message);

                                    _hasErrorOnUploadingAbnormalTicket = true;
                                }
                            }
                            finally
                            {
                                UnregisterActivatedTicket(ticket.Sn);
                            }
                        });
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    if (!_hasErrorOnUploadingAbnormalTicket)
                    {
                        LoggerFactory.GetLogger().ErrorFormat("后台补单失败：{0}".Localize(), ex.Message);

                        _hasErrorOnUploadingAbnormalTicket = true;
                    }
                }
                finally
                {
                    // Reset once all tasks have been queued, not when they finish. Overlap with
                    // tasks that are still running is prevented only by the activated set.
                    _uploadingAbnormalPayTicket = false;
                }
            }
        }
    }
}
