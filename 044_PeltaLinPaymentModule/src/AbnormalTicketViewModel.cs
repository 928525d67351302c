/*
 * Builds a bindable summary of one sales ticket that has abnormal payments, for a list where rows
 * can be selected. The constructor fills the header fields and the payment lists right away from
 * the ticket and the payment repositories. The line items stay empty until the first selection.
 * Select then runs LoadingDetail, which fetches the ticket, its items and its abnormal payments on
 * a background task. It then hands the results to PeltalinApplication.Invoke, which rebuilds the
 * collections, splits the paid amount by card type, and formats the amount and payment summary
 * strings. Initialized records that this detail pass has finished, so later selections skip it.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PeltaLin.PaymentModule
{
	public class AbnormalTicketViewModel : Bindable
	{
		/// <summary>
		/// The repositories are resolved from ObjectsContainer once per instance, when its fields
		/// are initialised. Each method below reuses them.
		/// </summary>
		private ITicketRepository _ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
		private ITicketServices _ticketService = ObjectsContainer.GetObject<ITicketServices>();
		private ITicketPaymentRepository _ticketPaymentRepository = ObjectsContainer.GetObject<ITicketPaymentRepository>();
		private bool isLoadingDetail;
		/// <summary>
		/// This is a plain field with no change notification. It is set only at the end of the
		/// UI-side step of LoadingDetail, even when no ticket was found.
		/// </summary>
		public bool Initialized;
		/// <summary>
		/// The private collections are mutated in place and exposed only through the read-only
		/// wrappers created in the constructor. Bindings therefore keep seeing the same instances
		/// across reloads.
		/// </summary>
		private ObservableCollection<TicketItemViewModel> _ticketItemViewModels = new ObservableCollection<TicketItemViewModel>();
		private ObservableCollection<AbnormalTicketPaymentViewModel> _allTicketPayments = new ObservableCollection<AbnormalTicketPaymentViewModel>();
		private ObservableCollection<TicketPayment> _ticketPayments = new ObservableCollection<TicketPayment>();
		private ObservableCollection<AbnormalTicketPaymentViewModel> _abnormalTicketPayments = new ObservableCollection<AbnormalTicketPaymentViewModel>();
		private int? _abnormalState;
		private string _abnormalStateDescription;
		private decimal? payCardAmount;
		private decimal? cardPayAmount;
		private decimal? payAmount;
		private string storeName;
		private string paymentDetail;
		private string orderAmountDetail;
		private decimal totalAmount;
		private bool isSelected;
		private string sn;
		private int? numberOfPeople;
		private RestaurantTable restaurantTable;
		private int no;
		private IEnumerable<SaleGuider> guider;
		private Cashier cashier;
		private string _remark;
		private DateTime _paymentTime;
		private CustomerViewModel _customerViewModel;
		private bool _hasSent;
		private string _ticketState;
		private Ticket _ticket;

		/// <summary>
		/// The wrappers are created before any Init call, because each Init method clears and
		/// refills the private collections behind them. Passing null item and payment lists gives
		/// an empty item list here. InitByAbnormalTicketPayment still queries the repositories for
		/// payments, because it treats null as "fetch them".
		/// </summary>
		public AbnormalTicketViewModel(Ticket ticket)
		{
			if (ticket == null)
			{
				throw new ArgumentNullException("ticket");
			}
			TicketItemViewModels = new ReadOnlyObservableCollection<TicketItemViewModel>(_ticketItemViewModels);
			AbnormalTicketPayments = new ReadOnlyObservableCollection<AbnormalTicketPaymentViewModel>(_abnormalTicketPayments);
			AllTicketPayments = new ReadOnlyObservableCollection<AbnormalTicketPaymentViewModel>(_allTicketPayments);
			TicketPayments = new ReadOnlyObservableCollection<TicketPayment>(_ticketPayments);
			SelectCommand = new ActionCommand(Select);
			InitByTicket(ticket);
			InitByTicketItem(ticket, null);
			InitByAbnormalTicketPayment(ticket, null);
		}

		public ICommand SelectCommand { get; private set; }

		public Action<AbnormalTicketViewModel> OnSelect { get; set; }

		/// <summary>
		/// On the first call the selection callback is deferred until the detail load has
		/// completed. Initialized only becomes true when that load ends, so a second call made
		/// while it runs starts its own load.
		/// </summary>
		public void Select()
		{
			if (Initialized)
			{
				OnSelect?.Invoke(this);
			}
			else
			{
				LoadingDetail(delegate
				{
					OnSelect?.Invoke(this);
				});
			}
		}

		public bool IsLoadingDetail
		{
			get
			{
				return isLoadingDetail;
			}
			private set
			{
				isLoadingDetail = value;
				RaiseNotifyPropertyChanged("IsLoadingDetail");
			}
		}

		/// <summary>
		/// The task's ContinueWith has no options, so it runs even if GetAbnormalTicketDetail
		/// throws. In that case afterTicket stays null and only the flag reset and the callback
		/// run. The out variables are captured locals written by the worker and read in the
		/// continuation.
		/// </summary>
		private void LoadingDetail(Action onInitialized = null)
		{
			if (Initialized)
			{
				return;
			}
			Ticket afterTicket = null;
			List<TicketItem> afterTicketItems = null;
			List<AbnormalTicketPayment> afterAbnormalTicketPayments = null;
			IsLoadingDetail = true;
			Task.Factory.StartNew(delegate
			{
				GetAbnormalTicketDetail(Sn, out afterTicket, out afterTicketItems, out afterAbnormalTicketPayments);
			}).ContinueWith(delegate(Task task)
			{
				// All property and collection updates below happen inside this Invoke rather than
				// on the worker task.
				PeltalinApplication.Invoke(delegate
				{
					if (afterTicket != null)
					{
						// InitByTicket runs only when the fetched ticket has the same Sn. It
						// resets PayCardAmount and CardPayAmount to 0 before the sums below add to
						// them.
						if (afterTicket.Sn == Sn)
						{
							InitByTicket(afterTicket);
						}
						InitByTicketItem(afterTicket, afterTicketItems);
						InitByAbnormalTicketPayment(afterTicket, afterAbnormalTicketPayments);
						Remark = Ticket.Remark;
						Guiders = Ticket.saleGuiderList;
						// The cashier, store, customer and amount breakdown are only filled when
						// at least one payment row exists.
						if (AllTicketPayments.Any())
						{
							IPaymentRepository paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>();
							IEnumerable<PayMethodSwitch> allPayments = paymentRepository.GetAllPayments(true, true, false);
							foreach (TicketPayment payment in TicketPayments)
							{
								// Each payment's method code is matched to the pay-method list to
								// get its display name. A code with no match gives "" and so falls
								// into neither sum.
								string payName = allPayments.Where((PayMethodSwitch o) => o.PayMethodCode == payment.PayMethodCode).FirstOrDefault()?.PayName ?? "";
								if (payName == "次卡")
								{
									PayCardAmount += payment.Amount;
								}
								else if (payName == "储值卡" || payName == "购物卡" || payName == "预付卡")
								{
									CardPayAmount += payment.Amount;
								}
							}
							// Worked example: TotalAmount 100, a "次卡" payment of 30 and a "储值卡"
							// payment of 20 give PayCardAmount 30, CardPayAmount 20 and PayAmount
							// 50. The subtraction uses nullable decimals, so a null card sum makes
							// PayAmount null.
							PayAmount = Ticket.TotalAmount - PayCardAmount - CardPayAmount;
							if (Ticket.CashierId > 0)
							{
								ICashierRepository cashierRepository = ObjectsContainer.GetObject<ICashierRepository>();
								Cashier = cashierRepository?.GetAllCashier()?.Find((Cashier o) => o.UId == Ticket.CashierId);
							}
							if (Ticket.UserId != 0L)
							{
								IBrotherUserServices brotherUserServices = ObjectsContainer.GetObject<IBrotherUserServices>();
								// The store name is the Company of the BrotherUser whose Id equals
								// the ticket's UserId. It is "" when the user is not found.
								StoreName = brotherUserServices?.QueryAllBrotherUsers()?.Where((BrotherUser o) => o.Id == Ticket.UserId).FirstOrDefault()?.Company ?? "";
							}
							if (!string.IsNullOrEmpty(Ticket.Customer))
							{
								// The customer JSON is parsed into a Customer. The view model is
								// only replaced when parsing yields an object.
								Customer customer = JsonHelper.ToObject<Customer>(afterTicket.Customer, null);
								if (customer != null)
								{
									CustomerViewModel = new CustomerViewModel(customer);
								}
							}
							BuildAmountDetails();
						}
					}
					IsLoadingDetail = false;
					Initialized = true;
					onInitialized?.Invoke();
				});
			});
		}

		/// <summary>
		/// Copies header data from the ticket into the bindable properties. HasSent is true when
		/// SentState is 0.
		/// </summary>
		private void InitByTicket(Ticket ticket)
		{
			Ticket = ticket;
			Sn = ticket.Sn;
			HasSent = Ticket.SentState == 0;
			TotalAmount = ticket.TotalAmount;
			PayCardAmount = 0m;
			CardPayAmount = 0m;
			// The table is only assigned when the lookup returns one with a positive UId.
			// Otherwise RestaurantTable keeps its earlier value.
			RestaurantTable table = ObjectsContainer.GetObject<IRestaurantTableRepository>().GetRestaurantTableByUId(Ticket.TableUId);
			if (table != null && table.UId > 0)
			{
				RestaurantTable = table;
			}
			PaymentTime = Ticket.Datetime;
			// A ticket with any return tickets linked to it is labelled "退货" even if it is also
			// reversed. The "反结账" label applies only when there are none and Reversed is 1.
			if (_ticketRepository.GetReturnTicketUidsBySellTicketUid(Ticket.UId)?.Any() ?? false)
			{
				TicketState = "退货".Localize();
			}
			else if (ticket.Reversed == 1)
			{
				TicketState = "反结账".Localize();
			}
			else
			{
				TicketState = string.Empty;
			}
		}

		/// <summary>
		/// The collection is always cleared first, so passing null leaves it empty. Numbers are
		/// 1-based in enumeration order, for example three items get 1, 2 and 3.
		/// </summary>
		private void InitByTicketItem(Ticket ticket, IEnumerable<TicketItem> ticketItems)
		{
			_ticketItemViewModels.Clear();
			if (ticket == null || ticketItems == null)
			{
				return;
			}
			for (int i = 0; i < ticketItems.Count(); i++)
			{
				TicketItem ticketItem = ticketItems.ElementAt(i);
				if (ticketItem.TicketUId != ticket.UId)
				{
					// Items belonging to another ticket abort the whole rebuild. Items already
					// added stay in the collection.
					throw new ArgumentException("ticketItems");
				}
				_ticketItemViewModels.Add(new TicketItemViewModel(ticketItem)
				{
					Number = i + 1
				});
			}
		}

		/// <summary>
		/// Rebuilds three lists. TicketPayments holds the stored payments. AllTicketPayments holds
		/// those plus abnormal entries not already represented. AbnormalTicketPayments holds only
		/// the abnormal entries with no matching local order number. An empty or null abnormal list
		/// triggers a repository fetch.
		/// </summary>
		private void InitByAbnormalTicketPayment(Ticket ticket, IEnumerable<AbnormalTicketPayment> abnormalTicketPayments)
		{
			_ticketPayments.Clear();
			_allTicketPayments.Clear();
			_abnormalTicketPayments.Clear();
			AbnormalState = null;
			if (ticket == null)
			{
				return;
			}
			if (abnormalTicketPayments == null || !abnormalTicketPayments.Any())
			{
				abnormalTicketPayments = _ticketRepository.GetAbnormalTicketPaymentsBy(ticket.UId) ?? new List<AbnormalTicketPayment>();
			}
			_ticketPayments.AddRange(_ticketPaymentRepository.GetTicketPaymentsByTicketUId(ticket.UId) ?? new List<TicketPayment>());
			// The serial numbers run on across both loops. With two stored payments numbered "1"
			// and "2", the first abnormal entry kept gets "3".
			int num = 0;
			foreach (TicketPayment ticketPayment in _ticketPayments)
			{
				_allTicketPayments.Add(new AbnormalTicketPaymentViewModel(ticketPayment)
				{
					SerialNumber = (++num).ToString()
				});
			}
			foreach (AbnormalTicketPayment abnormalTicketPayment in abnormalTicketPayments)
			{
				if (abnormalTicketPayment.TicketUid != ticket.UId)
				{
					throw new ArgumentException("abnormalTicketPayments");
				}
				// An abnormal entry with a non-zero PaymentId is dropped when a stored payment
				// shares either its PaymentId or its local order number. An entry with PaymentId 0
				// is never dropped by this check.
				if (abnormalTicketPayment.PaymentId != 0L && _ticketPayments.Any((TicketPayment o) => o.PaymentId == abnormalTicketPayment.PaymentId || o.localOrderNo == abnormalTicketPayment.LocalOrderNo))
				{
					continue;
				}
				if (abnormalTicketPayment.AbnormalState == -2)
				{
					continue;
				}
				_allTicketPayments.Add(new AbnormalTicketPaymentViewModel(abnormalTicketPayment)
				{
					SerialNumber = (++num).ToString()
				});
				// Entries with no LocalOrderNo are always listed as abnormal. Entries that have
				// one are listed only when no stored payment carries the same number.
				if (string.IsNullOrEmpty(abnormalTicketPayment.LocalOrderNo) || !_ticketPayments.Any((TicketPayment o) => o.localOrderNo == abnormalTicketPayment.LocalOrderNo))
				{
					_abnormalTicketPayments.Add(new AbnormalTicketPaymentViewModel(abnormalTicketPayment));
				}
			}
			// Takes the state of the first abnormal entry whose state is above zero. It is null
			// when there is none, and the description then becomes empty.
			AbnormalState = _abnormalTicketPayments.FirstOrDefault((AbnormalTicketPaymentViewModel o) => o.AbnormalState.GetValueOrDefault() > 0)?.AbnormalState;
		}

		/// <summary>
		/// Worked example: items with an original total of 120 and a discount of 20 on a ticket
		/// totalling 100 give "商品总额 ￥120.00 - 折扣 ￥20.00 = 订单总金额 ￥100.00". Service fee and tax
		/// segments are inserted only when their value is non-zero. Each label is localized before
		/// formatting.
		/// </summary>
		private void BuildAmountDetails()
		{
			List<TicketItem> ticketItems = TicketItemViewModels.Select((TicketItemViewModel o) => o.TicketItem).ToList();
			decimal originalAmount = ticketItems.Sum((TicketItem o) => o.GetTotalOriginalSellAmount());
			decimal discountAmount = ticketItems.Sum((TicketItem o) => o.GetTotalDiscountAmount());
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(string.Format("商品总额 ￥{0:F2}".Localize(), originalAmount));
			if (discountAmount != 0m)
			{
				stringBuilder.Append(string.Format(" - 折扣 ￥{0:F2}".Localize(), discountAmount));
			}
			decimal? serviceFee = Ticket?.ServiceFee;
			if ((serviceFee.HasValue ? serviceFee.GetValueOrDefault() : 0m) != 0m)
			{
				stringBuilder.Append(string.Format(" + 服务费 ￥{0:F2}".Localize(), Ticket.ServiceFee));
			}
			serviceFee = Ticket?.TaxFee;
			if ((serviceFee.HasValue ? serviceFee.GetValueOrDefault() : 0m) != 0m)
			{
				stringBuilder.Append(string.Format(" + 税费 ￥{0:F2}".Localize(), Ticket.TaxFee));
			}
			stringBuilder.Append(string.Format(" = 订单总金额 ￥{0:F2}".Localize(), Ticket.TotalAmount));
			OrderAmountDetail = stringBuilder.ToString();
			// Payments of zero are left out. The rest are joined with "+" and no spaces, for
			// example "<name> ￥60.00+<name> ￥40.00", where each name comes from GetPayMethodName.
			List<string> payments = new List<string>();
			if (TicketPayments != null)
			{
				foreach (TicketPayment ticketPayment in TicketPayments)
				{
					if (ticketPayment.Amount != 0m)
					{
						payments.Add($"{ticketPayment.GetPayMethodName()} ￥{ticketPayment.Amount:F2}");
					}
				}
				PaymentDetail = string.Join("+", payments.ToArray());
			}
			if (!(TicketItemViewModels?.Any() ?? false))
			{
				return;
			}
			IPromotionComboRepository promotionComboRepository = ObjectsContainer.GetObject<IPromotionComboRepository>();
			ObjectsContainer.GetObject<IProductRepository>();
			promotionComboRepository.GetPromotionComboGroup(true, null);
			promotionComboRepository.GetAllPromotionCombos();
		}

		/// <summary>
		/// Runs on the background task. When no ticket matches, it returns false with all three
		/// outputs null. When one matches, both lists are non-null, possibly empty.
		/// </summary>
		private bool GetAbnormalTicketDetail(string ticketSn, out Ticket ticket, out List<TicketItem> ticketItems, out List<AbnormalTicketPayment> abnormalTicketPayments)
		{
			ticket = null;
			ticketItems = null;
			abnormalTicketPayments = null;
			Ticket foundTicket = _ticketRepository.GetByTicketSn(ticketSn);
			if (foundTicket != null)
			{
				ticket = foundTicket;
				ticketItems = _ticketRepository.GetTicketItemByTicketId(foundTicket.UId)?.ToList() ?? new List<TicketItem>();
				abnormalTicketPayments = _ticketRepository.GetAbnormalTicketPaymentsBy(foundTicket.UId)?.ToList() ?? new List<AbnormalTicketPayment>();
				return true;
			}
			return false;
		}

		public int? AbnormalState
		{
			get
			{
				return _abnormalState;
			}
			// Codes 5 and 2 share the same label, and any code not listed, including null, gives
			// an empty description. The description's own notification fires before the one for
			// AbnormalState.
			private set
			{
				_abnormalState = value;
				switch (value)
				{
				case 3:
					AbnormalStateDescription = "待查询".Localize();
					break;
				case 1:
					AbnormalStateDescription = "待补单".Localize();
					break;
				case 5:
				case 2:
					AbnormalStateDescription = "待退款".Localize();
					break;
				case -1:
					AbnormalStateDescription = "支付失败".Localize();
					break;
				case -2:
					AbnormalStateDescription = "补单超时".Localize();
					break;
				default:
					AbnormalStateDescription = string.Empty;
					break;
				}
				RaiseNotifyPropertyChanged("AbnormalState");
			}
		}

		public string AbnormalStateDescription
		{
			get
			{
				return _abnormalStateDescription;
			}
			private set
			{
				_abnormalStateDescription = value;
				RaiseNotifyPropertyChanged("AbnormalStateDescription");
			}
		}

		/// <summary>
		/// The card sums are nullable and are accumulated with += in LoadingDetail. They are reset
		/// to 0 only by InitByTicket.
		/// </summary>
		public decimal? PayCardAmount
		{
			get
			{
				return payCardAmount;
			}
			set
			{
				payCardAmount = value;
				RaiseNotifyPropertyChanged("PayCardAmount");
			}
		}

		public decimal? CardPayAmount
		{
			get
			{
				return cardPayAmount;
			}
			set
			{
				cardPayAmount = value;
				RaiseNotifyPropertyChanged("CardPayAmount");
			}
		}

		public decimal? PayAmount
		{
			get
			{
				return payAmount;
			}
			set
			{
				payAmount = value;
				RaiseNotifyPropertyChanged("PayAmount");
			}
		}

		public string StoreName
		{
			get
			{
				return storeName;
			}
			set
			{
				storeName = value;
				RaiseNotifyPropertyChanged("StoreName");
			}
		}

		public ReadOnlyObservableCollection<TicketItemViewModel> TicketItemViewModels { get; private set; }

		public ReadOnlyObservableCollection<AbnormalTicketPaymentViewModel> AllTicketPayments { get; private set; }

		public ReadOnlyObservableCollection<TicketPayment> TicketPayments { get; private set; }

		public ReadOnlyObservableCollection<AbnormalTicketPaymentViewModel> AbnormalTicketPayments { get; private set; }

		/// <summary>
		/// Each read builds a new list from the current item view models, so a caller's copy does
		/// not follow later reloads.
		/// </summary>
		public IEnumerable<TicketItem> TicketItems => TicketItemViewModels.Select((TicketItemViewModel o) => o.TicketItem).ToList();

		public string PaymentDetail
		{
			get
			{
				return paymentDetail;
			}
			set
			{
				paymentDetail = value;
				RaiseNotifyPropertyChanged("PaymentDetail");
			}
		}

		public string OrderAmountDetail
		{
			get
			{
				return orderAmountDetail;
			}
			set
			{
				orderAmountDetail = value;
				RaiseNotifyPropertyChanged("OrderAmountDetail");
			}
		}

		public decimal TotalAmount
		{
			get
			{
				return totalAmount;
			}
			private set
			{
				totalAmount = value;
				RaiseNotifyPropertyChanged("TotalAmount");
			}
		}

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				// Notification is raised only on an actual change, so setting the same value again
				// triggers no binding update.
				if (isSelected != value)
				{
					isSelected = value;
					RaiseNotifyPropertyChanged("IsSelected");
				}
			}
		}

		public string Sn
		{
			get
			{
				return sn;
			}
			private set
			{
				sn = value;
				RaiseNotifyPropertyChanged("Sn");
			}
		}

		public int? NumberOfPeople
		{
			get
			{
				return numberOfPeople;
			}
			private set
			{
				numberOfPeople = value;
				RaiseNotifyPropertyChanged("NumberOfPeople");
			}
		}

		public RestaurantTable RestaurantTable
		{
			get
			{
				return restaurantTable;
			}
			private set
			{
				restaurantTable = value;
				RaiseNotifyPropertyChanged("RestaurantTable");
			}
		}

		public int No
		{
			get
			{
				return no;
			}
			set
			{
				no = value;
				RaiseNotifyPropertyChanged("No");
			}
		}

		public IEnumerable<SaleGuider> Guiders
		{
			get
			{
				return guider;
			}
			private set
			{
				guider = value;
				RaiseNotifyPropertyChanged("Guiders");
			}
		}

		public Cashier Cashier
		{
			get
			{
				return cashier;
			}
			set
			{
				cashier = value;
				RaiseNotifyPropertyChanged("Cashier");
			}
		}

		public string Remark
		{
			get
			{
				return _remark;
			}
			private set
			{
				_remark = value;
				RaiseNotifyPropertyChanged("Remark");
			}
		}

		public DateTime PaymentTime
		{
			get
			{
				return _paymentTime;
			}
			private set
			{
				_paymentTime = value;
				RaiseNotifyPropertyChanged("PaymentTime");
			}
		}

		public CustomerViewModel CustomerViewModel
		{
			get
			{
				return _customerViewModel;
			}
			private set
			{
				_customerViewModel = value;
				RaiseNotifyPropertyChanged("CustomerViewModel");
			}
		}

		public bool HasSent
		{
			get
			{
				return _hasSent;
			}
			private set
			{
				_hasSent = value;
				RaiseNotifyPropertyChanged("HasSent");
			}
		}

		public string TicketState
		{
			get
			{
				return _ticketState;
			}
			private set
			{
				_ticketState = value;
				RaiseNotifyPropertyChanged("TicketState");
			}
		}

		public Ticket Ticket
		{
			get
			{
				return _ticket;
			}
			private set
			{
				_ticket = value;
				RaiseNotifyPropertyChanged("Ticket");
			}
		}
	}
}
