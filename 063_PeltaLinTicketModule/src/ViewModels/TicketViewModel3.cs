/*
 * Builds a list-row view model for a sales ticket and loads its full detail only when the row is
 * selected. The constructors copy header fields from the ticket through Init and check a
 * blind-delivery permission that can hide all amounts. Select runs LoadingDetail, which fetches
 * the ticket, items and payments on a background task and applies them on the UI dispatcher.
 * Detail is read from the local repository first and from the remote ticket history otherwise.
 * Once applied, the card payment totals, cashier, customer and the amount, payment and coupon
 * description strings are computed and Initialized is set. The OnSelect callback then fires, on
 * failure too, with LoadDetailErrorMessage set in that case.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.TicketModule.Models;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.TicketModule.ViewModels
{
	/// <summary>
	/// Bindable raises property-change notifications by name, and most setters here call it so the
	/// bound row and detail panel refresh. Items and payments live in protected backing collections
	/// and are exposed only through read-only wrappers.
	/// </summary>
	public class TicketViewModel3 : Bindable
	{
		private string _loadDetailErrorMessage;

		/// <summary>
		/// Starts true, so amounts show until the blind-delivery check turns it off; each
		/// TicketItemViewModel3 receives the value when it is created.
		/// </summary>
		private bool _enableShowOrderAmount = true;

		private bool isLoadingDetail;

		private int _ticketPeoples;
		private decimal? payCardAmount;

		private decimal? cardPayAmount;

		private decimal? payAmount;

		private string petName;

		private string paymentDetail;

		private string orderAmountDetail;

        private string thirdCouponDetail;

		private decimal totalAmount;

		private bool isSelected;

		private string sn;

		private string deliveryMode;

		private int? numberOfPeople;

		private string _lorroDorDetail;

		private string _restaurantTableInfo;

		private RestaurantTable restaurantTable;

		private int no;

		private IEnumerable<SaleGuider> guider;

		private Cashier cashier; //收银员


		private string cashierDisplayText;
		private string _remark; //备注
		private DateTime _paymentTime; //付款时间

		private DateTime? _hangOrderTime; //挂单时间

		/// <summary>
		/// Defaults to 1, which OrderSourceDisplayName and OrderSourceBackground treat the same as
		/// any unknown value.
		/// </summary>
		private int _orderSourceCategory = 1;

		private bool _isWebOrderTicket;

		/// <summary>
		/// Both start empty and are refilled by UpdateLogisticsPlatformKey each time Init runs.
		/// </summary>
		private string _logisticsPlatformKey = string.Empty;
		private string _webOrderNoForLogistics = string.Empty;

		/// <summary>
		/// 客零户管理信息
		/// </summary>
		private CustomerViewModel _customerViewModel; //会员客户、零星客户
		private bool _refunded; //是否退款

		private bool _hasSent; //是否已经发送

		private bool _reversed; //反结账状态

		private Ticket _ticket; //原始单据
		private string _brandText;

		//构流
		public TicketViewModel3(Ticket ticket, IEnumerable<TicketItem> ticketItems, IEnumerable<TicketPayment> ticketPayments)
			: this(ticket)
		{
			EnableShowOrderAmount =
				!CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.BlindDelivery));

			// A null list is allowed and leaves the collection empty. Initialized is not set here,
			// so a later Select still goes through LoadingDetail, whose background step skips
			// fetching when items or payments already exist.
			if (ticketItems != null)
			{
				var ticketItemsCount = ticketItems.Count();
				for (int i = 0; i < ticketItemsCount; i++)
				{
					var item = ticketItems.ElementAt(i);
					// Every item must belong to this ticket; the first mismatch throws, and items
					// added before it stay in the collection.
					if (item.TicketUId != ticket.UId)
					{
						throw new System.ArgumentException("ticketItems");
					}

					// Number is the 1-based display order, so the third item gets 3.
					var vm =
						new TicketItemViewModel3(this, item, _enableShowOrderAmount)
						{
							Number = i + 1
						};

					_ticketItemViewModels.Add(vm);
				}

				// Return quantities are filled only after all items are present, because lines of
				// the same product are grouped across the whole list.
				UpdateReturnQuantity(_ticketItemViewModels);
			}

			if (ticketPayments != null)
			{
				foreach (var item in ticketPayments)
				{
					// Payments follow the same ownership rule as items.
					if (item.TicketUId != ticket.UId)
					{
						throw new System.ArgumentException("ticketPayments");
					}

					_ticketPayments.Add(item);
				}
			}
		}

		/// <summary>
		/// Backing stores for the read-only wrappers built in the ticket-only constructor. Field
		/// initializers run before constructor bodies, so the wrappers see every later Clear and
		/// Add.
		/// </summary>
		protected ObservableCollection<TicketItemViewModel3> _ticketItemViewModels = new ObservableCollection<TicketItemViewModel3>();

		protected internal ObservableCollection<TicketPayment> _ticketPayments = new ObservableCollection<TicketPayment>();

		/// <summary>
		/// 构流
		/// </summary>
		/// <param name="ticket"></param>
		public TicketViewModel3(Ticket ticket)
		{
			if (ticket == null)
			{
				throw new ArgumentNullException("ticket");
			}

			// Asks the cashier-manager event for the blind-delivery permission. A granted
			// permission hides amounts, so the flag is its negation.
			EnableShowOrderAmount =
				!CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.BlindDelivery));

			// The wrappers are created once over the backing collections, so LoadingDetail can
			// refill those collections without replacing these properties.
			TicketItemViewModels = new ReadOnlyObservableCollection<TicketItemViewModel3>(_ticketItemViewModels);
			TicketPayments = new ReadOnlyObservableCollection<TicketPayment>(_ticketPayments);

			SelectCommand = new ActionCommand(Select);
			// Init copies header fields and resolves the table text and logistics key, so
			// construction may already query repositories.
			Init(ticket);
		}

		/// <summary>
		/// 订单详情加载失败文案
		/// </summary>
		public string LoadDetailErrorMessage {
			get {
				return _loadDetailErrorMessage;
			}
			private set {
				// Equal values return early, so repeated clears raise no notifications.
				// HasLoadDetailError is derived from the message and is notified alongside it.
				if (_loadDetailErrorMessage == value) return;
				_loadDetailErrorMessage = value;
				RaiseNotifyPropertyChanged("LoadDetailErrorMessage");
				RaiseNotifyPropertyChanged("HasLoadDetailError");
			}
		}

		/// <summary>
		/// 是否有订单详情加载失败
		/// </summary>
		public bool HasLoadDetailError {
			get {
				// Derived from the message, so it needs no field of its own.
				return !string.IsNullOrEmpty(LoadDetailErrorMessage);
			}
		}

		/// <summary>
		/// 标记详情加载失败（供异步回调在失败时调用，确保 OnSelect 仍会被触发）
		/// </summary>
		/// <param name="message">错误提示文案，为空时使用默认文案</param>
		internal void MarkLoadDetailError(string message) {
			// Clears the loading flag so the UI leaves its loading state. A null or empty message
			// falls back to the localized default text.
			IsLoadingDetail = false;
			LoadDetailErrorMessage = string.IsNullOrEmpty(message) ? "数据加载异常，请重新查询后再试！".Localize() : message;
		}

		/// <summary>
		/// 清除详情加载失败状态（供外部重置失败状态、且不触发详情加载时调用）
		/// </summary>
		internal void ClearLoadDetailError() {
			// An empty string makes HasLoadDetailError false.
			LoadDetailErrorMessage = string.Empty;
		}

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="ticket"></param>
		private void Init(Ticket ticket)
		{
			// Init is also called from LoadingDetail with the freshly fetched ticket, so every
			// header field here is overwritten on load.
			if (ticket == null)
			{
				throw new System.ArgumentException();
			}

			Ticket = ticket;

			Sn = ticket.Sn;

			// Refund codes 1 and 3 mark the ticket refunded. The reversed flag is checked only
			// when neither applies, so a refunded ticket never sets Reversed here.
			if (ticket.Refund == 1 || ticket.Refund == 3)
			{
				Refunded = true;
			}
			else if (ticket.Reversed == 1)
			{
				Reversed = true;
			}

			// HasSent is true exactly when SentState is 0.
			HasSent = Ticket.SentState == 0;

			TotalAmount = ticket.TotalAmount;

			// Reset to zero on every Init so the summing loop in LoadingDetail starts from zero.
			// With null values, the nullable additions there would stay null.
			PayCardAmount = 0;
			CardPayAmount = 0;

			// A ticket-level table number wins. Otherwise the table is looked up by TableUId and
			// shown as area name, a space, then table name, or just the table name when there is
			// no area or area name.
			if (!string.IsNullOrEmpty(ticket.TabletNO))
            {
				RestaurantTableInfo = ticket.TabletNO;
			} else
            {
				//桌台信息信息
				var tbl = ObjectsContainer.GetObject<IRestaurantTableRepository>(false).GetRestaurantTableByUId(Ticket.TableUId);
				// A missing table, or one whose UId is not positive, leaves RestaurantTableInfo
				// unchanged.
				if (tbl != null && tbl.UId > 0)
				{
					RestaurantTableInfo = string.Empty;

					if (tbl.RestaurantAreaUId != 0)
					{
						var area = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>(false).GetByUid(tbl.RestaurantAreaUId);
						if (area != null)
						{
							RestaurantTableInfo = area.Name ?? string.Empty;
							if (!string.IsNullOrEmpty(RestaurantTableInfo))
							{
								// The separating space follows only a non-empty area name, so the
								// text never starts with a space.
								RestaurantTableInfo += " ";
							}
						}

					}

					RestaurantTableInfo += tbl.Name;
				}
			}

			// Any missing link in the hang-order chain gives an empty string.
			LorroDorDetail = Ticket?.HangOrderDetail?.LineUP_LorroDor ?? string.Empty;

			BrandText = ticket.LineUp ?? string.Empty;

			// 以下字段
			PaymentTime = ticket.Datetime;

			HangOrderTime = ticket.HangOrderTime;

			// 单据人数
			TicketPeoples = ticket.Peoples;
			// Runs after Ticket is assigned because it reads Ticket and may query the ticket and
			// product-order repositories.
			UpdateLogisticsPlatformKey();
		}

		/// <summary>
		/// A web order number or a non-blank orderSource marks the ticket as a web order. With no
		/// order number the key is the placeholder "--". Otherwise the number is cut to its part
		/// before the first hyphen and looked up, and the full number is tried if that finds
		/// nothing. Example: "A100-2" is queried as "A100" first, then as "A100-2".
		/// </summary>
		private void UpdateLogisticsPlatformKey()
		{
			_webOrderNoForLogistics = GetWebOrderNoForLogistics(Ticket);
			_isWebOrderTicket = !string.IsNullOrWhiteSpace(_webOrderNoForLogistics) || !string.IsNullOrWhiteSpace(Ticket?.orderSource);
			// _isWebOrderTicket has no property setter, so both dependent properties are notified
			// by hand.
			RaiseNotifyPropertyChanged("IsWebOrderTicket");
			RaiseNotifyPropertyChanged("IsShowLogisticsPlatformKey");
			// Cleared first so a ticket that is not a web order ends with an empty key rather than
			// one left from an earlier Init.
			LogisticsPlatformKey = string.Empty;
			if (!IsWebOrderTicket)
			{
				return;
			}
			if (string.IsNullOrWhiteSpace(_webOrderNoForLogistics))
			{
				LogisticsPlatformKey = "--";
				return;
			}
			var productOrderRepository = ObjectsContainer.GetObject<IProductOrderRepository>(false);
			var queryWebOrderNo = NormalizeProductOrderNo(_webOrderNoForLogistics);
			// If the repository is absent the status is null, and the key falls through to "--".
			var productOrderStatus = productOrderRepository?.GetProductOrderStatusByProductOrderNo(queryWebOrderNo);
			if (productOrderStatus == null && queryWebOrderNo != _webOrderNoForLogistics)
			{
				productOrderStatus = productOrderRepository?.GetProductOrderStatusByProductOrderNo(_webOrderNoForLogistics);
			}
			LogisticsPlatformKey = string.IsNullOrEmpty(productOrderStatus?.LogisticsPlatformKey)
				? "--"
				: productOrderStatus.LogisticsPlatformKey;
		}

		/// <summary>
		/// Returns the ticket's own WebOrderNO when set. Otherwise it maps the ticket UId to its
		/// sell ticket through the ticket repository and returns that ticket's WebOrderNO. The
		/// result is empty when either UId is not positive or nothing is found.
		/// </summary>
		private string GetWebOrderNoForLogistics(Ticket ticket)
		{
			if (!string.IsNullOrWhiteSpace(ticket?.WebOrderNO))
			{
				return ticket.WebOrderNO;
			}

			var originTicketUid = ticket?.UId ?? 0;
			if (originTicketUid <= 0)
			{
				return string.Empty;
			}
			var repo = ObjectsContainer.GetObject<ITicketRepository>(false);
			var sellTicketUid = repo?.GetSellTicketUidByTicketUId(originTicketUid) ?? 0;
			if (sellTicketUid <= 0)
			{
				return string.Empty;
			}

			return repo?.GetByTicketUid(sellTicketUid)?.WebOrderNO ?? string.Empty;
		}

		/// <summary>
		/// Blank input returns empty; a number without a hyphen comes back whole.
		/// </summary>
		private string NormalizeProductOrderNo(string webOrderNo)
		{
			if (string.IsNullOrWhiteSpace(webOrderNo))
			{
				return string.Empty;
			}
			return webOrderNo.Split('-')[0];
		}
		/// <summary>
		/// 选择命令
		/// </summary>
		public ICommand SelectCommand { get; private set; }

		/// <summary>
		/// 处理选择消息
		/// </summary>
		public Action<TicketViewModel3> OnSelect { get; set; }

		/// <summary>
		/// 选择处理方法
		/// </summary>
		public void Select()
		{
			try
			{
				// A new selection starts without the previous error, so HasLoadDetailError
				// reflects only this attempt.
				ClearLoadDetailError();

				// An unloaded row fetches detail first and calls OnSelect from the completion
				// callback; a loaded row calls OnSelect at once.
				if (!Initialized)
				{
					//加载详情
					LoadingDetail(() => {
						OnSelect?.Invoke(this);
					}
					);
				}
				else
				{
					OnSelect?.Invoke(this);
				}
			}
			catch (Exception ex)
			{
				// 捕获同步阶段异常，消化后保证 OnSelect 仍被触发，
				// 避免异常向 UI 层传播导致界面无响应
				Logger.Error($"单据详情加载异常，ticketSn={Sn ?? string.Empty}：{ex}");
				MarkLoadDetailError("数据加载异常，请重新查询后再试！".Localize());
				OnSelect?.Invoke(this);
			}
		}

		/// <summary>
		/// 订单是否正在加载详情
		/// </summary>
		public bool IsLoadingDetail
		{
			get
			{
				return isLoadingDetail;
			}
			protected set
			{
				isLoadingDetail = value;
				RaiseNotifyPropertyChanged("IsLoadingDetail");
			}
		}

		/// <summary>
		/// 详细加载
		/// </summary>
		protected virtual void LoadingDetail(Action onInitialized = null)
		{
			// onInitialized is not invoked on this early return.
			if (Initialized)
			{
				return;
			}
			// These locals are written by the background task and read by the continuation.
			// ContinueWith runs only after the task ends, so the continuation sees the fetched
			// values.
			Ticket ticket = null;
			List<TicketItem> ticketItems = null;
			List<TicketPayment> ticketPayments = null;

			EnableShowOrderAmount =
				!CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.BlindDelivery));

			// Cleared again in the continuation, either directly or through MarkLoadDetailError.
			IsLoadingDetail = true;
			Task.Factory.StartNew(() =>
			{
				// Existing items or payments, for example from the three-argument constructor,
				// skip the fetch. ticket then stays null, so the continuation only marks the row
				// initialized and calls back.
				if (TicketItemViewModels.Any() || TicketPayments.Any())
				{
					return;
				}

				// A ticket found neither locally nor remotely also leaves ticket null, which the
				// continuation handles like a skipped fetch, with no error message.
				GetTicketDetail(Sn, out ticket, out ticketItems, out ticketPayments);


			})
			.ContinueWith((task) =>
			{
				// All state changes run inside Dispatcher.Invoke because the bound collections and
				// properties belong to the UI thread, while the continuation may run on a pool
				// thread.
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					// 异步阶段不再按异常类型分支：网络异常必须落到同一失败状态，
					// 由此复用 catch 路径设置 LoadDetailErrorMessage 并触发 onInitialized，
					// 确保订单详情加载失败后 UI 可解除 loading 状态并显示错误提示
					try
					{
						if (task.Exception != null)
						{
							// GetBaseException unwraps the task's AggregateException, so the
							// logged text shows the inner error.
							throw task.Exception.GetBaseException();
						}

						if (ticket != null)
						{
							/*
							先获取数据，再执行初始化，避免Init方法重复加载数据
							*/
							if (ticket.Sn == Sn)
								Init(ticket);
							else
							{
								Logger.Error($"未知错误，ticket的sn数据异常！sourceTicketSn={ticket.Sn ?? string.Empty}, currentTicketSn={Sn ?? string.Empty}");
								return;
							}
						}
						else
						{
							// With no ticket there is nothing to apply. The row is marked loaded
							// and the callback runs, and totals and description texts keep the
							// values Init gave them.
							IsLoadingDetail = false;
							Initialized = true;
							onInitialized?.Invoke();
							return;
						}

						// Item view models are rebuilt from scratch with 1-based numbers and the
						// current blind-delivery flag, then return quantities are recomputed.
						if (ticketItems != null)
						{
							_ticketItemViewModels.Clear();

							for (int i = 0; i < ticketItems.Count; i++)
							{
								_ticketItemViewModels.Add(
									new TicketItemViewModel3(this, ticketItems[i], EnableShowOrderAmount)
									{
										Number = i + 1
									});
							}

							UpdateReturnQuantity(_ticketItemViewModels);
						}

						if (ticketPayments != null)
						{
							// Cleared before the refill so a reload never duplicates payments.
							_ticketPayments.Clear();

							foreach (var p in ticketPayments)
							{
								_ticketPayments.Add(p);
							}
						}


						Remark = Ticket.Remark;
						Guiders = Ticket.saleGuiderList;

						// Pay names come from the configured payment list. A payment whose code is
						// not found gets an empty name and matches no case below.
						if (TicketPayments.Any())
						{
							var payMentList =
								ObjectsContainer.GetObject<IPaymentRepository>(false).GetAllPayments(true, true, false);

							foreach (var ticketPayment in TicketPayments)
							{
								var paymentType =
									payMentList.Where(o => o.PayMethodCode == ticketPayment.PayMethodCode)
										.FirstOrDefault()?.PayName;
								if (paymentType == null)
								{
									paymentType = "";
								}

								// One pay name adds to PayCardAmount and three stored-value style
								// names add to CardPayAmount; any other name is ignored.
								switch (paymentType)
								{
									case "次卡":
										PayCardAmount = PayCardAmount + ticketPayment.Amount;
										break;
									case "储值卡":
									case "购物卡":
									case "预付卡":
										CardPayAmount = CardPayAmount + ticketPayment.Amount;
										break;
								}
							}
						}

						var sellTotalAmount = Ticket.TotalAmount;

						// PayAmount is what remains after both card totals. Example: a total of
						// 100 with 30 in the first card kind and 20 in the second gives 100 - 30 -
						// 20 = 50.
						PayAmount = sellTotalAmount - PayCardAmount - CardPayAmount;

						#region 收银员
						//收银员信息
						if (Ticket.SdkCashier != null && Ticket.SdkCashier.UId > 0)
						{
							// A cashier object on the ticket with a positive UId is used directly.
							// Otherwise the cashier is found by CashierId in the full cashier list
							// and may end up null.
							Cashier = Ticket.SdkCashier;
						}
						else if (Ticket.CashierId > 0)
						{
							//收银员信息
							var userRepo = ObjectsContainer.GetObject<ICashierRepository>(false);
							Cashier = userRepo?.GetAllCashier()?.Find(o => o.UId == Ticket.CashierId);
						}
						#endregion

						if (!string.IsNullOrEmpty(Ticket.Customer))
						{
							// The stored customer JSON becomes a CustomerViewModel only when it
							// deserializes to a non-null object; otherwise the previous value
							// stays.
							var customer = JsonHelper.ToObject<Customer>(ticket.Customer, null);
							if (customer != null)
							{
								CustomerViewModel = new CustomerViewModel(customer);
							}

						}

						//描述文本内容初始化
						InitTicketDescription();
						// Both flags are set before the callback, so OnSelect sees a fully loaded
						// row.
						IsLoadingDetail = false;
						Initialized = true;

						onInitialized?.Invoke();

					}
					catch (Exception ex)
					{
						// 所有异步回调异常统一消化：记录日志 + 设置失败状态 + 触发回调，
						// 防止异常逃出 StartNew/ContinueWith 委托边界导致 UI 层崩溃
						Logger.Error($"单据详情加载异常，ticketSn={Sn ?? string.Empty}：{ex}");
						MarkLoadDetailError("数据加载异常，请重新查询后再试！".Localize());
						onInitialized?.Invoke();
					}
				}));

			});
		}

		/// <summary>
		/// Fills ReturnQuantity on each item from ReturnProductService, grouping items by
		/// ProductUId. A product on one line gets its returned quantity directly. For a product on
		/// several lines, the quantity returned for the first line is spread over the lines in
		/// order, each taking at most its own Quantity. Example: three lines of quantity 2 with 5
		/// returned get 2, 2 and 1.
		/// </summary>
		protected virtual void UpdateReturnQuantity(IEnumerable<TicketItemViewModel3> ticketItemViewModels)
		{
			// Null or empty input does nothing. The grouping below works on _ticketItemViewModels,
			// which both callers pass in.
			if (ticketItemViewModels == null || !ticketItemViewModels.Any())
			{
				return;
			}

			//  POS退货业务：计算商品退货情况
			var returnProductService = new ReturnProductService();
			//根据商品分组来计算退货商品数量
			var ticketItemsKeys = _ticketItemViewModels.GroupBy(o => o.TicketItem.ProductUId).ToList();
			foreach (var key in ticketItemsKeys)
			{
				if (key.Count() > 1)
				{
					//套餐情况
					var returnQuantity = returnProductService.GetReturnedQuantity(key.First().TicketItem);

					foreach (var ticketItemViewModel in key)
					{
						if (returnQuantity > 0)
						{
							ticketItemViewModel.ReturnQuantity = Math.Min(ticketItemViewModel.TicketItem.Quantity, returnQuantity);

							returnQuantity = returnQuantity - (ticketItemViewModel.ReturnQuantity ?? 0);

							// Clamped to zero so later lines in the group get 0 once the returned
							// amount is used up.
							if (returnQuantity < 0)
							{
								returnQuantity = 0;
							}
						}
						else
						{
							ticketItemViewModel.ReturnQuantity = 0;
						}
					}
				}
				else
				{
					//正常商品
					var ticketItemViewModel = key.FirstOrDefault();
					if (ticketItemViewModel == null)
					{
						continue;
					}

					var returnQuantity = returnProductService.GetReturnedQuantity(ticketItemViewModel.TicketItem);

					ticketItemViewModel.ReturnQuantity = returnQuantity;
				}
			}

		}

		/// <summary>
		/// 取得订单金额详细
		/// </summary>
		/// <param name="ticket"></param>
		/// <param name="ticketItems"></param>
		private string GetOrderAmountDetail(Ticket ticket, IEnumerable<TicketItem> ticketItems, IEnumerable<TicketPayment> ticketPayments)
		{
			// Builds the one-line amount breakdown. It starts with the product total, adds taste,
			// seat fee, service fee, tax and shipping when they apply, subtracts discounts with a
			// per-activity list, and ends with the ticket's stored TotalAmount. The result is
			// empty when the ticket, items or payments are null or empty. The final figure is not
			// recomputed from the parts.
			if (ticket == null)
			{
				return string.Empty;
			}

			if (ticketItems == null || !ticketItems.Any())
			{
				return string.Empty;
			}

			if (ticketPayments == null || !ticketPayments.Any())
			{
				return string.Empty;
			}


			//1.商品总额
			var productAmount = ticketItems
				.Where(o => o.ProductUId != 999912388869479999L && o.ProductUId != 88881238886947888L) //添加排查条件
				.Select(o => o.SellPrice * o.Quantity).Sum();

			StringBuilder ticketOrderAmountDetail = new StringBuilder();

			ticketOrderAmountDetail.Append(string.Format("商品总额 ￥{0:F2}".Localize(), productAmount));


			//2.加价口味
			var tasteAmount = TicketItems.GetTasteTotalSellAmount();
			if (tasteAmount > 0)
			{
				ticketOrderAmountDetail.Append(string.Format(" + 口味 ￥{0:F2}".Localize(), tasteAmount));
			}

			//3.座位费
			var siteFee = ticketItems.GetOriginalSiteFee();
			if (siteFee > 0)
			{
				ticketOrderAmountDetail.Append(string.Format(" + 餐位费 ￥{0:F2}".Localize(), siteFee));
			}

			//4.服务费
			var serviceFee = ticketItems.GetOriginalServiceFee();
			if (serviceFee > 0)
			{
				ticketOrderAmountDetail.Append(string.Format(" + 服务费 ￥{0:F2}".Localize(), serviceFee));
			}

			//6.税费
			if ((Ticket?.TaxFee ?? 0) != 0 && (Ticket?.ticketFeeOrign == null ||
			    Ticket?.ticketFeeOrign?.taxFeeOrign == null))
			{
				ticketOrderAmountDetail.Append(string.Format(" + 税费 ￥{0:F2}".Localize(), Ticket.TaxFee));
			}

			//7.运费
			if ((Ticket?.ShippingFee ?? 0) != 0)
			{
				ticketOrderAmountDetail.Append(string.Format(" + 运费 ￥{0:F2}".Localize(), Ticket.ShippingFee));
			}

			//5. 折扣
			if (ticket.discountDetails != null && ticket.discountDetails.Any())
			{
				//计算折扣金额
				var discountAmount = ticket.discountDetails.Sum(o => o.discountTotalAmount);

				ticketOrderAmountDetail.Append(string.Format(" - 折扣 ￥{0:F2}".Localize(), discountAmount));
			}
			//构造折扣明细
			if (ticket.discountDetails != null && ticket.discountDetails.Any())
			{
				StringBuilder sbDetailDis = new StringBuilder();
				decimal dcmDetailDis = 0;
				decimal allDetailDis = 0;
				foreach (var detaiDiscount in ticket.discountDetails)
				{
					// Each activity is listed as name(amount), with a null amount shown as 0; the
					// 0.## format drops trailing zeros, so 10.50 shows as 10.5.
					dcmDetailDis = detaiDiscount.discountTotalAmount ?? 0;
					sbDetailDis.Append(detaiDiscount.activityName);
					sbDetailDis.Append(string.Format("(￥{0:0.##})，", dcmDetailDis));
					allDetailDis += dcmDetailDis;
				}
				if (sbDetailDis.Length > 0)
				{
					sbDetailDis.Remove(sbDetailDis.Length - 1, 1); //删除尾部逗号
					ticketOrderAmountDetail.Append("（" + sbDetailDis.ToString() + "）");
				}
			}
			//6. 订单金额
			ticketOrderAmountDetail.Append(string.Format(" = 订单总金额 ￥{0:F2}".Localize(), Ticket.TotalAmount));

			return ticketOrderAmountDetail.ToString();
		}

		/// <summary>
		/// 加载左上角描述类容
		/// </summary>
		/// PetName 宠物名称
		/// OrderAmountDetail 订单金额  ￥120.00 ,其中商品总额 ￥100.00 + 口味 ￥20.00 + 折扣 ￥0.00
		/// Cashier 收银员
		/// PaymentTime 付款时间
		protected void InitTicketDescription()
		{

			// 宠物名称
			PetName = GetPetName(TicketItems);

			// 盲交订单不显示订单金额信息
			if (!_enableShowOrderAmount)
			{
				// With amounts hidden, all three texts get fixed placeholder strings instead of
				// being computed.
				OrderAmountDetail = "盲交不显示订单金额";
				PaymentDetail = "盲交不显示支付金额";
				ThirdCouponDetail = "盲交不显示第三方券信息";
			}
			else
			{
				// Runs after items and payments are in place, since each builder reads them.
				OrderAmountDetail = GetOrderAmountDetail(Ticket, TicketItems, TicketPayments);
				ThirdCouponDetail = GetThirdCouponDetail(Ticket);
				PaymentDetail = GetPaymentDetail(Ticket, TicketPayments);
			}
		}


		/// <summary>
		/// 得到宠物名称
		/// </summary>
		/// <param name="ticketItems"></param>
		/// <returns></returns>
		private string GetPetName(IEnumerable<TicketItem> ticketItems)
		{
			// Joins the non-empty pet names from the items' next-consumption reminders with an
			// enumeration comma. Items without a reminder are skipped, and a null list gives an
			// empty string.
			return
				string.Join("、",
					(ticketItems ?? Enumerable.Empty<TicketItem>())
						.Select(o => o.ticketItemNextConsumptionReminder?.petName)
						.Where(o => !string.IsNullOrEmpty(o)));
		}

		/// <summary>
		/// 得到第三方券信息
		/// </summary>
		/// <param name="ticket"></param>
		/// <returns></returns>
		private string GetThirdCouponDetail(Ticket ticket)
		{
			// Empty unless the ticket carries coupon pay items.
			if (ticket == null || ticket.cashCouponPaySummary == null || ticket.cashCouponPaySummary.cashCouponPayItems == null)
			{
				return string.Empty;
			}
			
			// Coupons are grouped by name. Each group becomes name【face total = overflow + sell
			// price + remainder】xcount(codes), and groups are separated by commas.
			List<IGrouping<string, TicketAddRequestModel.TicketCashCouponPayItem>> itemQueryTicketList = ticket.cashCouponPaySummary.cashCouponPayItems.GroupBy(o => o.cashCouponName).ToList();
			StringBuilder couponphoneTotal = new StringBuilder();
			foreach (var k in itemQueryTicketList)
			{
				if (k.Any())
				{
					if (couponphoneTotal.Length > 0)
					{
						couponphoneTotal.Append(",");
					}

					List<string> z = k.Select(o => o.cashCouponCode).ToList();
					string couponphone = String.Join(",", z);

					var allamount = k.Sum(o => o.cashCouponAmount);//总面值
					var cashCouponUnUseAmounts = k.Sum(o => o.cashCouponUnUseAmount); //溢收金额
					var cashCouponCodeSellPrices = k.Sum(o => o.cashCouponCodeSellPrice);//成交金额
					var cashCouponUseAmounts = k.Sum(o => o.cashCouponUseAmount);//券抵扣 

					// The fourth value is derived as face total minus overflow minus sell price.
					// Example: two coupons of face 50 each, with overflow 0 and sell price 40
					// each, give 100 = 0 + 80 + 20, x2, followed by both codes.
					couponphoneTotal.AppendFormat("{0}【总面值({1})=券溢收（{2}）+ 券抵扣（{3}）+ 券折扣({4})】x{5}({6})", k.Key, allamount, cashCouponUnUseAmounts, cashCouponCodeSellPrices, allamount - cashCouponUnUseAmounts - cashCouponCodeSellPrices, k.Count(), couponphone);

				}
			}

			return couponphoneTotal.ToString();
		}
		/// <summary>
		/// 初始化标记
		/// </summary>
		public bool Initialized { get; protected set; }

		/// <summary>
		/// 获取小票详情
		/// </summary>
		/// <param name="ticketSn"></param>
		/// 从远程服务器订单队列获取订单
		/// <param name="ticket"></param>
		/// <param name="ticketItems"></param>
		/// <param name="ticketPayments"></param>
		protected virtual bool GetTicketDetail(string ticketSn, out Ticket ticket, out List<TicketItem> ticketItems, out List<TicketPayment> ticketPayments)
		{
			// Looks up the ticket by serial number in the local repository first. If it is found,
			// its items and payments are read, with null becoming empty lists, the customer is
			// synced and the method returns true. Otherwise the remote ticket history is queried,
			// converted, enriched and saved locally so later lookups hit the local store. False
			// means no remote history was returned. This runs on a background task.
			string requestErrMsg = "";
			ticket = null;
			ticketItems = null;
			ticketPayments = null;

			var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>(false);
			var ticketServices = ObjectsContainer.GetObject<ITicketServices>(false);
			var customerServices = ObjectsContainer.GetObject<ICustomerServices>(false);
			var ticketPaymentsRepository = ObjectsContainer.GetObject<ITicketPaymentRepository>(false);
			var result = ticketRepository.GetByTicketSn(ticketSn);

			if (result != null)
			{
				ticket = result;

				ticketItems = ticketRepository.GetTicketItemByTicketId(result.UId)?.ToList() ?? new List<TicketItem>();
				ticketPayments = ticketPaymentsRepository.GetTicketPaymentsByTicketUId(result.UId)?.ToList() ?? new List<TicketPayment>();
				//更新客户信息
				if (!string.IsNullOrEmpty(ticket.CustomerNumber))
				{
					ticket.SdkCustomer = customerServices.SyncCustomerInfo(ticket.CustomerNumber, out requestErrMsg);
				}
				return true;
			}

			TicketAddRequestModel.Ticket oriTicket = null;
			// The remote query uses the Sn property rather than the ticketSn parameter;
			// LoadingDetail passes Sn, so both are equal there.
			oriTicket = ObjectsContainer.GetObject<ICustomerServices>(false)
				.GetTicketItemHistory(new QueryTicketDetailRequestModel(0, Sn), out requestErrMsg);
			//根据单据号查询详情
			if (oriTicket != null)
			{
				ticket = ticketServices.ConvertRequestToTicket(oriTicket, out ticketItems, out ticketPayments);
				if (ticket != null)
				{
					// Passed false, so the context JSON is attached to the ticket object but not
					// written to the repository.
					TryLoadTicketContextJsonStr(ticket, false, ticketRepository, ticketServices);
				}
				// A nonzero customer UId is resolved to a customer, whose JSON and number are
				// stored on the ticket; an unknown customer leaves both untouched.
				if (oriTicket.customerUid != 0 && ticket != null)
				{
					var userRepository = ObjectsContainer.GetObject<ICustomerServices>(false);
					var userInfo = userRepository.QueryCustomerByUid(oriTicket.customerUid, 0)?.data;
					if (userInfo != null && userInfo.UId != 0)
					{
						//会员信息
						ticket.Customer = PeltaLin.Core.Json.JsonHelper.ToJson(userInfo, null);
						ticket.CustomerNumber = userInfo.Number;
					}
				}
				//更新客户信息
				if (ticket != null && !string.IsNullOrEmpty(ticket.CustomerNumber))
				{
					ticket.SdkCustomer = customerServices.SyncCustomerInfo(ticket.CustomerNumber, out requestErrMsg);
				}

				//防止空数据，保证后续方法调用的兼容性
				ticketItems = ticketItems ?? new List<TicketItem>();
				ticketPayments = ticketPayments ?? new List<TicketPayment>();

				//保存订单【后续包过期后可以清除】
				ticketRepository.AddTicket(ticket, ticketPayments, ticketItems);

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Stores the generate-context JSON on the ticket only when the query succeeds with a
		/// non-empty string. For a local ticket it also persists the JSON through the repository.
		/// </summary>
		private void TryLoadTicketContextJsonStr(
			Ticket ticket,
			bool isLocalTicket,
			ITicketRepository ticketRepository,
			ITicketServices ticketServices)
		{
			string contextJsonStr;
			string contextReplyDescribe;
			if (ticketServices.QueryTicketGenerateContext(ticket.UId, out contextJsonStr, out contextReplyDescribe) &&
				!string.IsNullOrEmpty(contextJsonStr))
			{
				ticket.contextJsonStr = contextJsonStr;
				if (isLocalTicket)
				{
					ticketRepository.UpdateTicketContextJsonStr(ticket.UId, contextJsonStr);
				}
			}
		}

		/// <summary>
		/// 获取支付详细
		/// </summary>
		/// <param name="ticket"></param>
		/// <param name="ticketPayments"></param>
		private string GetPaymentDetail(Ticket ticket, IEnumerable<TicketPayment> ticketPayments)
		{
			// Groups payments by PayMethodCode and sums each group; the group's first record is
			// the dictionary key used for naming and lookup. A group summing to zero that contains
			// a negative amount is dropped. Example: cash +50 and -50 disappears, while cash 80
			// plus a card 20 gives two parts joined by "+". Any payment with a null code logs an
			// error and returns empty text.
			List<string> list = new List<string>();
			if (ticket != null && ticketPayments != null)
			{
				if (ticketPayments.Any(o => o.PayMethodCode == null))
				{
					Logger.Error($"未知错误：ticketPayment的PayMethodCode是空的！ticketSn={ticket.Sn ?? string.Empty}");
					return string.Empty;
				}

				//订单的实际支付方式：按支付方式分类后的支付金额 
				//合计每一种支付方式的金额
				//注意：退款状态可能会出现金额为0的空支付记录和单条负数支付记录，这种情况不算实际支付记录
				var paymentDictionary = new Dictionary<TicketPayment, decimal>();
				//第一步：分组
				var ticketPaymentsGroupByPayMethodCodes = ticketPayments.GroupBy(o => o.PayMethodCode);
				//订单金额为零时，使用默认的规则
				if (ticket.TotalAmount == 0)
				{
					//全是金额为0的空支付记录，默认添加一条现金支付记录
					if (ticketPaymentsGroupByPayMethodCodes.All(o => o.Sum(p => p.Amount) == 0))
					{
						// The synthetic cash entry replaces all groups only when each group has
						// several records. If any group has a single record, the groups are listed
						// one by one under the negative-amount rule.
						if (ticketPaymentsGroupByPayMethodCodes.All(o => o.Count() > 1))
						{
							//全部都是0金额支付的大于一条数据时，添加一条现金记录
							paymentDictionary.Add(new TicketPayment()
							{
								TicketUId = ticket.UId,
								PayMethodCode = (int)PayMethodEnum.Cash,
								Amount = 0,
								PayMethod = "现金",
							}, 0);
						}
						else
						{
							foreach (var item in ticketPaymentsGroupByPayMethodCodes)
							{
								var ticketPayment = item.FirstOrDefault();
								if (ticketPayment != null)
								{
									//在这里合计单条支付记录的金额
									var amount = item.Select(o => o.Amount).Sum();
									if (amount == 0)
									{
										if (item.Any(o => o.Amount < 0))
										{
											continue;
										}
									}
									paymentDictionary.Add(ticketPayment, amount);
								}
							}
						}

					}
					else
					{
						//单条支付
						if (ticketPayments.Count() == 1)
						{
							// A zero-total ticket whose payments do not all net to zero is
							// accepted only as a single payment with one of two card pay codes,
							// shown by its own PayMethodName and Amount. Anything else is logged
							// and gives empty text.
							if (ticketPayments
								.Any(o => o.PayMethodCode == (int)PayMethodEnum.ServiceCardPay))
							{
								var ticketPayment = ticketPayments.First();
								return string.Format("{0} ￥{1:F2}", ticketPayment.PayMethodName, ticketPayment.Amount);
							}
						}
						if (ticketPayments.Count() == 1)
						{
							if (ticketPayments
								.Any(o => o.PayMethodCode == (int)PayMethodEnum.CassCardPay))
							{
								var ticketPayment = ticketPayments.First();
								return string.Format("{0} ￥{1:F2}", ticketPayment.PayMethodName, ticketPayment.Amount);
							}
						}

						//日志记录异常信息
						Logger.Error($"未知错误：ticketPayment的合计金额与ticket.TotalAmount不符！ticketSn={ticket.Sn ?? string.Empty}");
						return string.Empty;
					}
				}
				else
				{
					//合计金额
					foreach (var item in ticketPaymentsGroupByPayMethodCodes)
					{
						var ticketPayment = item.FirstOrDefault();
						if (ticketPayment != null)
						{
							var amount = item.Select(o => o.Amount).Sum();
							if (amount == 0)
							{
								if (item.Any(o => o.Amount < 0))
								{
									continue;
								}
							}
							paymentDictionary.Add(ticketPayment, amount);
						}
					}
				}

				foreach (var item in paymentDictionary)
				{
					var paymentKey = item.Key;
					var paymentAmount = item.Value;
					// Each entry is formatted with its summed amount, not the first record's
					// amount.
					list.Add(FormatPaymentDetail(ticketPayments, paymentKey, paymentAmount));
				}

				return string.Join("+", list.ToArray());
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// 格式化支付详情文本，
		/// 保护支付详情有多笔记录时，需要进行分组统计
		/// </summary>
		/// <param name="ticketPayments"></param>
		/// <param name="pay"></param>
		/// <returns></returns>
		private string FormatPaymentDetail(IEnumerable<TicketPayment> ticketPayments, TicketPayment pay, decimal amount)
		{
			// Starts from the display name and summed amount. It appends the received total and
			// change when any record with the same pay code has BusiReceivedAmount or
			// ReceivedAmount, and BusiReceivedAmount wins when both are set. Example: two cash
			// records received 50 and 20, with change 3 and 0, add received 70.00 and change 3.00.
			var defaultText = string.Format("{0} ￥{1:F2}",
						GetPayMethodName(pay.PayMethodCode, pay.PayMethod, pay.PayMethod), amount);

			if (ticketPayments == null || pay == null)
			{
				return defaultText;
			}

			var filteredPayments = ticketPayments.Where(o => o != null && o.PayMethodCode == pay.PayMethodCode).ToList();

			if (!filteredPayments.Any())
			{
				return defaultText;
			}

			var amounts = filteredPayments
				.Where(o => o.BusiReceivedAmount != null || o.ReceivedAmount != null)
				.Select(o => o.BusiReceivedAmount ?? o.ReceivedAmount.Value)
				.ToList();

			if (!amounts.Any())
			{
				return defaultText;
			}
			var totalReceivedAmount = amounts.Sum();


			//找零除了现金方式，其余方式都为0，不用进行分组合计
			var totalChangeAmount = filteredPayments.Sum(o => o.Change);

			//返回文本

			return string.Format("{0} (收：￥{1:F2} 找零：￥{2:F2})",
				defaultText, totalReceivedAmount, totalChangeAmount);
		}

		/// <summary>
		/// 得到支付方式显示名
		/// </summary>
		/// <param name="PayMethodCode"></param>
		/// <param name="PayMethod"></param>
		/// <returns></returns>
		[Obsolete]
		private string GetPayMethodName(int? PayMethodCode, string PayMethod, string defVal = "")
		{
			//客户自己设置的支付显示名
			if (PayMethodCode.HasValue)
			{
				// With a code, the configured payment's ShowName is tried first, then the common
				// coupon pay list's ShowName. After that, the upper-cased PayMethod is mapped to a
				// fixed display name. A dotted value whose dot is not the first character yields
				// the segment after the first dot, so "x.y.z" gives "Y". Anything else falls back
				// to defVal, which FormatPaymentDetail sets to the original PayMethod, so unknown
				// codes keep their original casing.
				var paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>(false);
				var custName = (paymentRepository.GetAllPayments(true, true, false)
					?.FirstOrDefault(o => o.PayMethodCode == PayMethodCode)?.ShowName);

				// 新支付方式判断
				if (!string.IsNullOrEmpty(custName))
				{
					return custName;
				}

				//兼容任职版本
				var commonCouponPayList = paymentRepository.GetAllCommonCouponPay(false);

				var commonCouponPaySwitch = commonCouponPayList?.FirstOrDefault(o => o.PaymethodCode == PayMethodCode);
				if (commonCouponPaySwitch != null)
				{
					custName = commonCouponPaySwitch.ShowName;
				}

				if (!string.IsNullOrEmpty(custName))
				{
					return custName;
				}
			}

			//默认的支付显示名
			var ret = PayMethod?.ToUpper();

			// Comparisons use the upper-cased value, so lower-case codes match too, and several
			// synonyms map to one display name.
			if (ret == "ALIPAYINSTORE" || ret == "ALIPAY"
					|| ret == "支付宝主扫")
			{
				ret = "支付宝";
			}
			else if (ret == "JDPAYINSTORE")
			{
				ret = "京东支付";
			}
			else if (ret == "WXPAYINSTORE" || ret == "微主扫" || ret == "微信主扫")
			{
				ret = "微信支付";
			}
			else if (ret == "WXPAY")
			{
				ret = "微信支付";
			}
			else if (ret == "CASH")
			{
				ret = "现金";
			}
			else if (ret == "CUSTOMERBALANCE")
			{
				ret = "储值卡";
			}
			else if (ret == "PREPAIDCARD")
			{
				ret = "预付卡";
			}
			else if (ret == "GMCTK")
			{
				ret = "总公司预付卡";
			}
			else if (ret == "JLK")
			{
				ret = "行业会员卡";
			}
			else if (ret == "JLK_JF")
			{
				ret = "行业积分通";
			}
			else if (ret == "ALLINPAY")
			{
				ret = "通联支付";
			}
			else if (ret == "POSSCANGYHPAY")
			{
				ret = "启航";
			}
			else if (!string.IsNullOrEmpty(ret) && ret.ToUpper() == "PLATFORMBALANCE")
			{
				ret = "平台余额支付";
			}
			else if (!string.IsNullOrEmpty(ret) && ret.IndexOf(".") > 0)
			{
				ret = ret.Split(new char[] { '.' })[1];
			}
			else if (!string.IsNullOrEmpty(defVal))
			{
				ret = defVal;
			}

			return ret;
		}

		/// <summary>
		/// 权限验证
		/// </summary>
		/// <param name="enableChangeCashier">禁用则显示退出</param>
		/// <param name="cashierAuthKey">权限</param>
		/// <returns></returns>
		private bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
		{
			// Raises RequestCashierManagerEvent and returns whatever IsSuccessed the handlers
			// leave on the event args.
			var evt = new RequestCashierManagerEventArgs()
				{
					CashierAuthVerify = cashierAuthKey,
					EnableUseCashierManagerAuth = enableChangeCashier
				};

			new RequestCashierManagerEvent().RaiseEvent(evt);

			return evt.IsSuccessed;
		}


		/// <summary>
		/// 是否允许显示订单金额
		/// </summary>
		public bool EnableShowOrderAmount
		{
			get
			{
				return _enableShowOrderAmount;
			}
			private set
			{
				// Raises no change notification; item view models receive the value when they are
				// created.
				_enableShowOrderAmount = value;
			}
		}


		/// <summary>
		/// 人数
		/// </summary>
		public int TicketPeoples {
			get {
				return _ticketPeoples;
			}
			private set {
				_ticketPeoples = value;
				RaiseNotifyPropertyChanged("TicketPeoples");
			}
		}

		/// <summary>
		/// 计次卡支付金额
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

		/// <summary>
		/// 储值卡支付
		/// </summary>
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


		/// <summary>
		/// 支付金额
		/// </summary>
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

		/// <summary>
		/// 订单来源分类（对齐 Android OrderPlatFormOrderType）
		/// </summary>
		public int OrderSourceCategory
		{
			get { return _orderSourceCategory; }
			set
			{
				_orderSourceCategory = value;
				RaiseNotifyPropertyChanged("OrderSourceCategory");
				RaiseNotifyPropertyChanged("OrderSourceDisplayName");
				RaiseNotifyPropertyChanged("OrderSourceBackground");
			}
		}

		/// <summary>
		/// 订单来源显示名（对齐 Android）
		/// </summary>
		public string OrderSourceDisplayName
		{
			get
			{
				// Any value outside 1 to 7 shows the same name as 1.
				switch (OrderSourceCategory)
				{
					case 1: return "POS".Localize();
					case 2: return "小程序".Localize();
					case 3: return "美团".Localize();
					case 4: return "饿了么".Localize();
					case 5: return "京东到家".Localize();
					case 6: return "抖音".Localize();
					case 7: return "翱象".Localize();
					default: return "POS".Localize();
				}
			}
		}

		/// <summary>
		/// 订单来源角标背景色（对齐 Android dv_order_source_corner_shape_N.xml）
		/// </summary>
		public System.Windows.Media.Brush OrderSourceBackground
		{
			get
			{
				// A new brush is created on every read.
				switch (OrderSourceCategory)
				{
					case 1: return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x75, 0x71, 0x6B));     // POS #75716B
					case 2: return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x99, 0xCB));     // 小程序 #0099CB
					case 3: return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0xFF, 0xB8, 0x00));     // 美团 #FFB800
					case 4: return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x00, 0x80, 0xFF));     // 饿了么 #0080FF
					case 5: return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0xD8, 0x2E, 0x2E));     // 京东到家 #D82E2E
					case 6: return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x28, 0x28, 0x28));     // 抖音 #282828
					case 7: return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x5F, 0xB3, 0xB3));     // 翱象 #5FB3B3
					default: return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x75, 0x71, 0x6B));    // 默认 POS
				}
			}
		}

		/// <summary>
		/// 其退货情况
		/// </summary>
		public ReadOnlyObservableCollection<TicketItemViewModel3> TicketItemViewModels { get; private set; }

		/// <summary>
		/// 支付结构
		/// </summary>
		public ReadOnlyObservableCollection<TicketPayment> TicketPayments { get; private set; }

		/// <summary>
		/// 订单详情
		/// </summary>
		public IEnumerable<TicketItem> TicketItems
		{
			get
			{
				// Projects a new list on each read, so callers get a snapshot and repeated reads
				// repeat the work.
				return TicketItemViewModels.Select(o => o.TicketItem).ToList();
			}
		}

		/// <summary>
		/// 注意：只支持明细查看
		/// </summary>
		public virtual TicketQueryRefundInfoResultModel TicketQueryRefundInfo
		{
			// The base class always returns null; derived classes can override it.
			get { return null; }
		}
		/// <summary>
		/// 宠物名字
		/// </summary>
		public string PetName
		{
			get
			{
				return petName;
			}
			set
			{
				petName = value;
				RaiseNotifyPropertyChanged("PetName");
			}
		}

		/// <summary>
		/// 实际支付详细
		/// </summary>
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

		/// <summary>
		/// 订单金额详细
		/// </summary>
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

		/// <summary>
		/// 第三方券信息
		/// </summary>
		public string ThirdCouponDetail
		{
			get
			{
				return thirdCouponDetail;
			}
			set
			{
				thirdCouponDetail = value;
				RaiseNotifyPropertyChanged("ThirdCouponDetail");
			}
		}

		/// <summary>
		/// 订单总额
		/// </summary>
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

		/// <summary>
		/// 被选择标志
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				// Equal values return early, so toggling to the same state raises no notification.
				if (isSelected == value)
				{
					return;
				}

				isSelected = value;
				RaiseNotifyPropertyChanged("IsSelected");
			}
		}

		/// <summary>
		/// 单据编号
		/// </summary>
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

		public string DeliveryMode
		{
			get
			{
				return deliveryMode;
			}
			private set
			{
				deliveryMode = value;
				RaiseNotifyPropertyChanged("DeliveryMode");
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

		/// <summary>
		/// 联台码
		/// </summary>
		public string LorroDorDetail
		{
			get
			{
				return _lorroDorDetail;
			}
			private set
			{
				_lorroDorDetail = value;
				RaiseNotifyPropertyChanged("LorroDorDetail");
			}
		}

		/// <summary>
		/// 桌台信息
		/// </summary>
		public string RestaurantTableInfo
		{
			get
			{
				return _restaurantTableInfo;
			}
			private set
			{
				_restaurantTableInfo = value;
			}
		}

		/// <summary>
		/// 餐台信息
		/// </summary>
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

		/// <summary>
		/// 序号
		/// </summary>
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

		/// <summary>
		/// 销售导购员明细
		/// </summary>
		public IEnumerable<SaleGuider> Guiders
		{
			get
			{
				return guider;
			}
			protected set
			{
				guider = value;
				RaiseNotifyPropertyChanged("Guiders");
			}
		}

		/// <summary>
		/// 收银员
		/// </summary>
		public Cashier Cashier
		{
			get
			{
				return cashier;
			}
			set
			{
				cashier = value;
				// The display text is refreshed before Cashier itself is notified.
				UpdateCashierDisplayText();
				RaiseNotifyPropertyChanged("Cashier");
			}
		}

		public string CashierDisplayText
		{
			get
			{
				return cashierDisplayText;
			}
			private set
			{
				cashierDisplayText = value;
				RaiseNotifyPropertyChanged("CashierDisplayText");
			}
		}

		/// <summary>
		/// Shows Name(JobNumber) when the job number is not blank, otherwise just the name, and
		/// empty text when there is no cashier. Example: name A with job number 7 gives A(7).
		/// </summary>
		private void UpdateCashierDisplayText()
		{
			if (cashier == null)
			{
				CashierDisplayText = string.Empty;
				return;
			}

			if (!string.IsNullOrWhiteSpace(cashier.JobNumber))
			{
				CashierDisplayText = string.Format("{0}({1})", cashier.Name, cashier.JobNumber);
				return;
			}

			CashierDisplayText = cashier.Name ?? string.Empty;
		}

		/// <summary>
		/// 备注
		/// </summary>
		public string Remark
		{
			get
			{
				return _remark;
			}
			protected set
			{
				_remark = value;
				RaiseNotifyPropertyChanged("Remark");
			}
		}

		/// <summary>
		/// 付款时间
		/// </summary>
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

		/// <summary>
		/// 挂单时间
		/// </summary>
		public DateTime? HangOrderTime
		{
			get
			{
				return _hangOrderTime;
			}
			private set
			{
				_hangOrderTime = value;
				RaiseNotifyPropertyChanged("HangOrderTime");
			}
		}

		public string LogisticsPlatformKey
		{
			get
			{
				return _logisticsPlatformKey;
			}
			private set
			{
				_logisticsPlatformKey = value;
				RaiseNotifyPropertyChanged("LogisticsPlatformKey");
			}
		}

		public bool IsWebOrderTicket
		{
			get
			{
				return _isWebOrderTicket;
			}
		}

		public bool IsShowLogisticsPlatformKey
		{
			get
			{
				// Requires a web order and either the restaurant industry version or the beauty
				// second-industry version; both context values are read on each access.
				return IsWebOrderTicket
					&& (PosClientContext.IndustryVersion == IndustryVersion.Restaurant
					|| PosClientContext.SecondIndustryVersion == SecondIndustryVersion.Beauty);
			}
		}

		/// <summary>
		/// 客户信息
		/// </summary>
		public CustomerViewModel CustomerViewModel
		{
			get
			{
				return _customerViewModel;
			}
			protected set
			{
				_customerViewModel = value;
				RaiseNotifyPropertyChanged("CustomerViewModel");
			}
		}

		public bool Refunded
		{
			get
			{
				return _refunded;
			}
			protected set
			{
				_refunded = value;
				RaiseNotifyPropertyChanged("Refunded");
			}
		}

		/// <summary>
		/// 是否已经发送
		/// </summary>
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

		public bool Reversed
		{
			get
			{
				return _reversed;
			}
			private set
			{
				_reversed = value;
			}
		}

		/// <summary>
		/// 原始单据
		/// </summary>
		public Ticket Ticket
		{
			get {
				return _ticket;
			}
			// Also notifies the two web-order properties. _isWebOrderTicket itself is recomputed
			// only by UpdateLogisticsPlatformKey, which Init calls after setting Ticket.
			internal set {
				_ticket = value;
				RaiseNotifyPropertyChanged("Ticket");
				RaiseNotifyPropertyChanged("IsWebOrderTicket");
				RaiseNotifyPropertyChanged("IsShowLogisticsPlatformKey");
			}
		}

		/// <summary>
		/// 菜牌
		/// </summary>
		public string BrandText
		{
			get
			{
				return _brandText;
			}
			private set
			{
				_brandText = value;
				RaiseNotifyPropertyChanged("BrandText");
			}
		}
	}
}
