/*
 * Backs the order detail window: it holds the ticket built by OrderDataParse, a queue label, the
 * creation time and the product list. Its write-off command picks a path by OrderType. Normal
 * orders are handed on by raising a WebOrderWriteOffModuleEvent. Group-purchase and bargain orders
 * call IWriteOffService behind a waiting lock and report the result in a message box. The window
 * assigns itself to OrderDetailWindow, which message boxes use as their owner and Close uses to
 * shut the window.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.WebOrderWriteOffModule.WriteOff;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxButton = PeltaLin.UIKit.Controls.MessageBoxButton;

namespace PeltaLin.WebOrderModule.WriteOff.ViewModels
{
	public class OrderDetailViewModel : Bindable
	{
		private ObservableCollection<ProductItemViewModel> products;

		public WindowEx OrderDetailWindow
		{
			get;
			set;
		}

		/// <summary>
		/// Resolved once per instance at construction, blank instances included.
		/// </summary>
		private IWriteOffService writeOffService = ObjectsContainer.GetObject<IWriteOffService>(false);

		public OrderDetailViewModel()
		{
		}

		public OrderDetailViewModel(Ticket ticket, List<TicketItem> ticketItems)
		{
			this.Ticket = ticket;
			this.TicketItems = ticketItems;
		}

		public Ticket Ticket
		{
			get;
			set;
		}

		public List<TicketItem> TicketItems
		{
			get;
			set;
		}

		public SocketOrderInfo SocketOrderInfo
		{
			get;
			set;
		}

		public OrderType OrderType
		{
			get;
			set;
		}

		/// <summary>
		/// Queue label: daySeq wins, so daySeq "12" gives "# 12". Otherwise the label is the
		/// customer name and phone, or empty when there is no name. A written-off marker is
		/// appended whenever HasWriteOff is set.
		/// </summary>
		public string LineUp
		{
			get
			{
				string str = "";
				if (!string.IsNullOrEmpty(this.Ticket.daySeq))
				{
					str = string.Format("# {0}", this.Ticket.daySeq);
				}
				else
				{
					if (!string.IsNullOrEmpty(this.Ticket.Customer))
					{
						str = string.Format("{0} {1}", this.Ticket.Customer, this.Ticket.CustomerTel);
					}
				}
				if (this.HasWriteOff)
				{
					str += " 已核销";
				}
				return str;
			}
		}

		public DateTime CreateDateTime
		{
			get;
			set;
		}

		public string CreateDateTimeInfo
		{
			get
			{
				// Shows the date with slashes and the time to the minute on a 24-hour clock.
				return this.CreateDateTime.ToString("yyyy/MM/dd HH:mm");
			}
		}

		public bool HasWriteOff
		{
			get;
			set;
		}

		public ObservableCollection<ProductItemViewModel> Products
		{
			get
			{
				return this.products;
			}
			set
			{
				this.products = value;
				base.RaiseNotifyPropertyChanged("Products");
			}
		}

		public IViewCommand WriteOffCommand
		{
			get
			{
				// A new command object is built on each read. The window closes after the chosen
				// path whatever its outcome, including when the order was already written off. An
				// OrderType outside the three cases only closes.
				return new ActionCommand(delegate(object obj)
				{
					switch (this.OrderType)
					{
					case OrderType.Normal:
						this.DoWriteOff();
						break;
					case OrderType.TG_PT:
						this.DoWriteOff_TG_PT();
						break;
					case OrderType.KJ:
						this.DoWriteOff_KJ();
						break;
					}
					this.Close();
				});
			}
		}

		private void DoWriteOff()
		{
			// A normal order that is already written off only gets a notice, and no event is
			// raised.
			if (this.HasWriteOff)
			{
				MessageBox.Show(Window.GetWindow(this.OrderDetailWindow), "网单已核销，请确认！", "系统消息", MessageBoxButton.OK);
				return;
			}
			if (this.SocketOrderInfo != null)
			{
				WebOrderWriteOffModuleArgs webOrderWriteOffModuleArgs = new WebOrderWriteOffModuleArgs(WebOrderWriteOffEventAction.Delete)
				{
					SocketOrderInfo = this.SocketOrderInfo
				};
				// Subscribers to this event carry out the write-off. Without SocketOrderInfo
				// nothing is raised.
				new WebOrderWriteOffModuleEvent().RaiseEvent(webOrderWriteOffModuleArgs);
			}
		}

		private void DoWriteOff_TG_PT()
		{
			string msg = "";
			// LockForWPF shows the waiting text while the service runs and returns the service's
			// bool result. msg is passed by ref so the service can fill in a failure reason.
			if (PosTouch.WaitingWorkerThread.LockForWPF("正在核销团购网单，请稍等。。。", () => this.writeOffService.WriteOffGroupPurchaseOrder(this.Ticket.WebOrderNO, ref msg), 0))
			{
				// The fixed success text replaces anything the service wrote into msg.
				msg = "核销成功！";
				MessageBox.Show(Window.GetWindow(this.OrderDetailWindow), msg, "系统消息", MessageBoxButton.OK);
				// A receipt is printed only for the HospitalInspection industry version.
				if (PosClientContext.IndustryVersion == IndustryVersion.HospitalInspection)
				{
					PrintManager.Print(this.Ticket, this.TicketItems);
				}
			}
			else
			{
				// Falls back to a generic failure text when the service gave no reason.
				if (string.IsNullOrEmpty(msg))
				{
					msg = "核销失败！";
				}
				MessageBox.Show(Window.GetWindow(this.OrderDetailWindow), msg, "系统消息", MessageBoxButton.OK);
			}
		}

		private void DoWriteOff_KJ()
		{
			string msg = "";
			// Same flow as the group-purchase path, but using the bargain write-off call.
			if (PosTouch.WaitingWorkerThread.LockForWPF("正在核销砍价网单，请稍等。。。", () => this.writeOffService.WriteOffBargainOrder(this.Ticket.WebOrderNO, ref msg), 0))
			{
				msg = "砍价核销成功";
				MessageBox.Show(Window.GetWindow(this.OrderDetailWindow), msg, "系统消息", MessageBoxButton.OK);
				if (PosClientContext.IndustryVersion == IndustryVersion.HospitalInspection)
				{
					PrintManager.Print(this.Ticket, this.TicketItems);
				}
			}
			else
			{
				if (string.IsNullOrEmpty(msg))
				{
					msg = "核销失败！";
				}
				MessageBox.Show(Window.GetWindow(this.OrderDetailWindow), msg, "系统消息", MessageBoxButton.OK);
			}
		}

		public IViewCommand CloseCommand
		{
			get
			{
				return new ActionCommand(delegate(object obj)
				{
					this.Close();
				});
			}
		}

		private void Close()
		{
			// Does nothing when no window has been attached.
			if (this.OrderDetailWindow != null)
			{
				this.OrderDetailWindow.Close();
			}
		}
	}
}
