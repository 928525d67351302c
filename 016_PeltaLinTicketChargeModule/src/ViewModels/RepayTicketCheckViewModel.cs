/*
 * Lets a cashier pick debt tickets of one charge person, shown in pages of 8 within a date range
 * that defaults to the last 30 days. Each page is fetched from the charge order service when the
 * pager asks for it. Ticked tickets are kept in RefundTicketInfoList and in selectedRows, keyed by
 * ticket uid and user id, so a selection made on one page is kept while other pages load.
 * ConfirmCommand sums the arrears of the ticked rows into RepayAmount and closes the dialog with a
 * true result.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PeltaLin.Domain.Services.Implementations;
using System.Windows.Forms;

namespace PeltaLin.TicketChargeModule.ViewModels
{
	public class RepayTicketCheckViewModel : Bindable
	{
		public WindowEx RepayTicketCheckWindow;
		private string inputKey;//单号
		private DateTime beginTime;//开始时间
		private DateTime endTime;//结束时间
		private ViewPager<ChargeTicketDetailViewModel> tickets;//列表
		/// <summary>
		/// Keyed by "ticketUid|userId". Rows are rebuilt on every page load, so the row objects
		/// ticked on earlier pages are kept here for the total.
		/// </summary>
		private readonly Dictionary<string, ChargeTicketDetailViewModel> selectedRows = new Dictionary<string, ChargeTicketDetailViewModel>();

		IChargeOrderServices chargeOrderServices = ObjectsContainer.GetObject<IChargeOrderServices>();
		/// <summary>
		/// 构造函数
		/// </summary>
		public RepayTicketCheckViewModel(ChargePeopleInfoViewModel chargePeople)
		{
			this.currentChargePeople = chargePeople;
			//初始化数据
			InitData();
		}

		private ChargePeopleInfoViewModel currentChargePeople { get; set; }

		private bool IsLoad { get; set; }
		/// <summary>
		/// 初始化数据
		/// </summary>
		public void InitData()
		{
			// BeginTime and EndTime call Search from their setters; the false flag keeps Search
			// away from Tickets before it has been created.
			IsLoad = false;
			BeginTime = DateTime.Now.AddDays(-30);
			EndTime = DateTime.Now;
			this.Tickets = new ViewPager<ChargeTicketDetailViewModel>();
			this.tickets.CurrentPageNum = 1;
			this.Tickets.PageSize = 8;
			// From now on the pager calls LoadPage to fetch each page it shows.
			this.Tickets.LoadPage = this.LoadPage;
			IsLoad = true;
		}
		public List<RefundTicketInfo> RefundTicketInfoList { get;set; }
		/// <summary>
		/// 输入框绑定属性
		/// </summary>
		public string InputKey
		{
			get
			{
				return this.inputKey;
			}
			set
			{
				this.inputKey = value;
				this.RaiseNotifyPropertyChanged("inputKey");
			}
		}

		/// <summary>
		/// 开始时间绑定属性
		/// </summary>
		public DateTime BeginTime
		{
			get
			{
				return this.beginTime;
			}
			set
			{
				this.beginTime = value;
				this.RaiseNotifyPropertyChanged("BeginTime");
				// Changing either date resets the list to page 1.
				this.Search();
			}
		}

		/// <summary>
		/// 结束时间绑定属性
		/// </summary>
		public DateTime EndTime
		{
			get
			{
				return this.endTime;
			}
			set
			{
				this.endTime = value;
				this.RaiseNotifyPropertyChanged("EndTime");
				this.Search();
			}
		}

		/// <summary>
		/// 查询
		/// </summary>
		public void Search()
		{
			if (IsLoad)
			{
				//重新查询
				this.Tickets.CurrentPageNum = 1;
			}
		}
		/// <summary>
		/// 数据列表绑定属性
		/// </summary>
		public ViewPager<ChargeTicketDetailViewModel> Tickets
		{
			get
			{
				return this.tickets;
			}
			set
			{
				this.tickets = value;
				this.RaiseNotifyPropertyChanged("Tickets");
			}
		}

		private void SelectAction(RefundTicketInfo refundTicketInfo, bool isSelect)
		{
			if (refundTicketInfo == null)
			{
				return;
			}

			if (this.RefundTicketInfoList == null)
			{
				this.RefundTicketInfoList = new List<RefundTicketInfo>();
			}
			// A ticket counts as the same when both ticketUid and userId match, so ticking it
			// twice adds one entry.
			var model = this.RefundTicketInfoList.FirstOrDefault(T => T.ticketUid == refundTicketInfo.ticketUid && T.userId == refundTicketInfo.userId);
			if (isSelect)
			{
				if (model == null)
				{
					this.RefundTicketInfoList.Add(refundTicketInfo);
				}
			}
			else
			{
				// Removes every entry for the ticket, including any that were added twice.
				this.RefundTicketInfoList.RemoveAll(T => T.ticketUid == refundTicketInfo.ticketUid && T.userId == refundTicketInfo.userId);
			}
		}

		private List<ChargeTicketDetailViewModel> BuildData(GetPersonDebtSubjectDetail responseData)
		{
			List<ChargeTicketDetailViewModel> retList = new List<ChargeTicketDetailViewModel>();
			if (responseData == null || responseData.result == null) return retList;
			foreach (var item in responseData.result)
			{
				ChargeTicketDetailViewModel row = null;
				// The handler below captures row, which is a new variable on each pass, so each
				// row's handler stores that row itself.
				row = new ChargeTicketDetailViewModel(item, null, item.refundAmount)
				{
					SelectAction = (info, isSelect) =>
					{
						if (info != null)
						{
							if (isSelect) selectedRows[info.ticketUid + "|" + info.userId] = row;
							else selectedRows.Remove(info.ticketUid + "|" + info.userId);
						}
						this.SelectAction(info, isSelect);
					}
				};
				retList.Add(row);
			}
			return retList;
		}
		/// <summary>
		/// 分页查询
		/// </summary>
		private IEnumerable<ChargeTicketDetailViewModel> LoadPage(ViewPager<ChargeTicketDetailViewModel> page)
		{
			List<ChargeTicketDetailViewModel> retList = new List<ChargeTicketDetailViewModel>();
			GetPersonDebtSubjectDetail responseData = new GetPersonDebtSubjectDetail();
			var msg = "";
			// The search uses the typed ticket number, EndTime plus one day as the upper bound,
			// and the pager's current page and size. The list stays empty if the call fails or the
			// response is null.
			if (WaitingWorkerThread.LockForWPF("查询挂账人挂账明细，请稍等。。。".Localize(), () =>
			{
				bool success = chargeOrderServices.GetPersonDebtSubjectDetail(new GetPersonDebtSubjectDetailRequestModel()
				{
					subjectUid = this.currentChargePeople.SubjectUid,
					startTime = this.BeginTime,
					endTime = this.EndTime.AddDays(1),
					sn = this.InputKey,
					refundState = 3,
					curPage = page.CurrentPageNum,
					pageSize = page.PageSize
				}, out responseData, out msg);
				// Any message from the service is shown, even when the call succeeds.
				if (!string.IsNullOrEmpty(msg))
				{
					AppMessageBox.Show(msg.Localize(), FormStartPosition.CenterScreen, null);
				}
				return success;



			}) && responseData != null)
			{
				// The pager's total is updated only after a successful query; a failed query
				// leaves the previous total in place.
				page.DatasCount = responseData.totalSize;
				retList = BuildData(responseData);
			}
			return retList;

		}

		/// <summary>
		/// 刷新命令
		/// </summary>
		public IViewCommand RefrehCommand
		{
			get
			{
				return new ActionCommand(obj =>
				{
					int pageIndex = 1;
					// The parameter is read as a page number. Text that is not a number, or the
					// page already shown, changes nothing.
					if (Int32.TryParse(Convert.ToString(obj), out pageIndex))
					{
						if (Tickets.CurrentPageNum != pageIndex)
						{
							//触发翻页事件,页面会主动查询
							Tickets.CurrentPageNum = pageIndex;
						}
					}
				});
			}
		}
		/// <summary>
		///  查询命令
		/// </summary>
		public IViewCommand SearchCommand
		{
			get
			{
				return new ActionCommand(obj =>
				{
					Tickets.Refresh();
				});
			}
		}

		public decimal RepayAmount { get; set; }
		/// <summary>
		/// 确认
		/// </summary>
		public IViewCommand ConfirmCommand
		{
			get
			{
				return new ActionCommand(obj =>
				{
					if (this.RefundTicketInfoList == null || this.RefundTicketInfoList.Count == 0)
					{
						PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(RepayTicketCheckWindow), "未选择单据，请确认！".Localize(), "系统消息".Localize());
						return;
					}

					// The total covers the tickets in the list kept across pages, as the empty
					// check above does. Example: ticked rows of 50 and
					// 20 give 70.
					RepayAmount = this.RefundTicketInfoList.Select(T => T.ticketUid + "|" + T.userId).Where(K => selectedRows.ContainsKey(K)).Sum(K => selectedRows[K].AfterAmountInArrear);
					// A total of zero or less is refused, for example when none of the listed keys
					// has a row in selectedRows.
					if (RepayAmount <= decimal.Zero)
					{
						PeltaLin.UIKit.Controls.MessageBox.Show(Window.GetWindow(RepayTicketCheckWindow), "还款金额小于等于0， 请确认！".Localize(), "系统消息".Localize());
						return;
					}
					if (RepayTicketCheckWindow != null)
					{
						// DialogResult true tells the caller that RepayAmount and
						// RefundTicketInfoList are ready to use.
						RepayTicketCheckWindow.DialogResult = true;
						RepayTicketCheckWindow.Close();
					}
				});
			}
		}
		/// <summary>
		/// 关闭
		/// </summary>
		public IViewCommand CloseCommand
		{
			get
			{
				return new ActionCommand(obj =>
				{
					if (RepayTicketCheckWindow != null)
					{
						RepayTicketCheckWindow.DialogResult = false;
						RepayTicketCheckWindow.Close();
					}
				});
			}
		}


	}
}
