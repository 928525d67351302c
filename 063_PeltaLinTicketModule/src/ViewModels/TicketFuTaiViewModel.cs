/*
 * Offers the FuTai operation for tickets that carry a table group id. The base class decides
 * visibility and enablement whenever it is given a ticket. Execution runs a service check, then a
 * user confirmation, then the service call under a loading window. The injected selector is read
 * only for its current ticket type, so visibility also depends on which list tab the user is
 * viewing.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.TicketModule.Models;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule.ViewModels {
	// 单据复台ViewModel
	internal class TicketFuTaiViewModel : TicketOperationViewModel {
		private readonly TicketFuTaiService service = new TicketFuTaiService();
		private readonly TicketSelectorViewModel ticketSelector;//供属性访问单据列表Tab状态
		public TicketFuTaiViewModel(TicketSelectorViewModel ticketSelector) : base() {
			this.ticketSelector = ticketSelector;
		}

		protected override bool CanExecuteOperation(TicketViewModel3 ticket, out string message) {
			if(!base.CanExecuteOperation(ticket, out message))
				return false;
			// A missing ticket, or a group id of zero or below, blocks execution with a message,
			// and the same test in CanVisibleOperation hides the operation.
			if(ticket.Ticket == null || ticket.Ticket.TicketGroupUid <= 0) {
				message = "该单据没有桌台分组信息，不能复台！".Localize();
				return false;
			}
			return true;
		}

		/// <summary>
		/// 控制显示
		/// </summary>
		protected override bool CanVisibleOperation(TicketViewModel3 ticket) {
			if(!base.CanVisibleOperation(ticket))
				return false;
			if(PosClientContext.IndustryVersion != IndustryVersion.ChineseFood)
				return false;
			// This setting is read again every time visibility is recomputed, and a value of "1"
			// hides the operation.
			if(InstanceFactory.Current.GetInstance<ISystemSettingRepository>().GetValue(SystemSettingKey.BookingCenterFirUsed) == "1")
				return false;
			if(ticketSelector.TicketType != TicketTypes.Normal && ticketSelector.TicketType != TicketTypes.History)
				return false;
			if(ticket.Ticket == null || ticket.Ticket.TicketGroupUid <= 0)
				return false;
			return true;
		}

		protected override bool ExecuteCore() {
			if(!service.CanFuTai(Ticket, out var message)) { // 不满足条件
				MessageController.Alert(message);
				WriteInfoLog("校验失败：" + message);
				return false;
			}
			// 确认框
			var msg = "此操作不会退款，仅将桌台状态重置为待清台。".Localize() + Environment.NewLine + "确认要复台该单据对应桌台吗？".Localize();
			if(MessageController.OKCancel(msg, "复台操作确认".Localize(), "复台".Localize(), "取消".Localize()) != MessageBoxResult.OK)
				return false;

			var success = false;
			// The lambda sets both success and the captured message, so whatever message the
			// service wrote is the one reported below when the loading window does not return
			// true.
			var loadSuccess = MessageController.LoadingWindow("复台中...".Localize(), () => {
				success = service.Execute(Ticket, out message);
				return success;
			});
			if(loadSuccess != true) {
				if(string.IsNullOrEmpty(message)) message = "复台失败！".Localize();
				MessageController.Alert(message);
				WriteInfoLog("复台失败：" + message);
				return false;
			}
			MessageController.Alert("复台成功！".Localize());// 发出提示
			WriteInfoLog("复台成功");
			return true;
		}

		/// <summary>
		/// 记录日志
		/// </summary>
		protected override void WriteInfoLog(string message) {
			if(string.IsNullOrEmpty(message)) return;
			Logger.Info(LogBuilder.Create(Ticket == null ? string.Empty : Ticket.Sn)
				.AddDescriptionTag("复台") //描述
				.AddMessage(message)); //日志
		}
	}
}
