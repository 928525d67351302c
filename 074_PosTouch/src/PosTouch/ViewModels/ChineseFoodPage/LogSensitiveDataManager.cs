/*
 * Reports changes to held orders to remote hang-order endpoints. UploadLogSensitiveData posts
 * cancellations and additions on a background task, UploadPendingOrder posts a newly held order on
 * the calling thread, and UploadHuanTaiLogSensitiveData passes a table change to the hang-order
 * service. Each path turns order items into anonymous payload objects through GetItemsList. The
 * two HTTP paths wrap their data with the current account name and password from SecurityContext.
 * Failures are logged and are not passed back to the caller.
 */
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.JoinOccupiedTable;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using ProductAttribute = PeltaLin.Domain.Objects.ProductAttribute;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public static class LogSensitiveDataManager
	{
		private static object _lockPrinter = new object();

		/// <summary>
		/// Returns at once and sends the request on a thread-pool task, so callers get no result.
		/// operateType 1 cancels the whole order, 2 cancels the given items and 3 adds them. Any
		/// other value builds no URL, and nothing is sent.
		/// </summary>
		public static void UploadLogSensitiveData(PendingOrder pendingOrder, IEnumerable<PendingOrderItem> pendingOrderItems, int operateType, string operateRemark = "")
		{
			if (pendingOrder == null || pendingOrderItems == null || pendingOrderItems.Count() == 0)
			{
				return;
			}
			// Items with either of these two product uids are dropped, and the method stops if
			// none are left. The query is lazy, so each Count and Select evaluates it again,
			// including the Select inside the background task.
			pendingOrderItems = from T in pendingOrderItems
								where T.ProductUid != 88881238886947888
								where T.ProductUid != 999912388869479999
								select T;
			if (pendingOrderItems.Count() == 0)
			{
				return;
			}
			Task.Factory.StartNew(delegate
			{
				try
				{
					string text = string.Empty;
					string value = string.Empty;
					List<long> list = new List<long>();
					List<object> list2 = new List<object>();
					// Defaults to the order's last update time; only a whole-order cancel replaces
					// it with the current time.
					DateTime updatedDateTime = pendingOrder.UpdatedDateTime;
					switch (operateType)
					{
					case 1:
						text = APIHelper.GetApiUrl("peltalin-api2/pos/v1/hangOrder/cancelHangOrder");
						// An empty remark falls back to a fixed cancel-order text; case 2 does the
						// same with a cancel-item text.
						value = (string.IsNullOrEmpty(operateRemark) ? "撤单" : operateRemark);
						// For cancels the payload carries only the item uids, sent under
						// operateAmount, and guiders stays an empty list.
						list.AddRange(pendingOrderItems.Select((PendingOrderItem T) => T.Uid));
						updatedDateTime = DateTime.Now;
						break;
					case 2:
						text = APIHelper.GetApiUrl("peltalin-api2/pos/v1/hangOrder/cancelHangOrderItem");
						value = (string.IsNullOrEmpty(operateRemark) ? "撤菜" : operateRemark);
						list.AddRange(pendingOrderItems.Select((PendingOrderItem T) => T.Uid));
						break;
					case 3:
						text = APIHelper.GetApiUrl("peltalin-api2/pos/v1/hangOrder/addHangOrderItem");
						// For additions the full item payloads go out under guiders, and
						// operateAmount stays empty. No order uid is passed, so each item keeps
						// its own uid and order uid.
						list2 = LogSensitiveDataManager.GetItemsList(pendingOrderItems, null);
						value = "加菜";
						break;
					}
					if (!string.IsNullOrEmpty(text))
					{
						var requestData = new
						{
							hangOrderUid = pendingOrder.Uid,
							operateCashierUid = ((Cashier.Current != null) ? Cashier.Current.UId : 0),
							operateDateTime = updatedDateTime,
							operateRemark = value,
							operateAmount = list,
							guiders = list2
						};
						var request = new
						{
							account = ((SecurityContext.Account == null) ? null : SecurityContext.Account.Account),
							password = ((SecurityContext.Account == null) ? null : SecurityContext.Account.Password),
							data = requestData
						};
						// If the parsed result is null, reading Status throws and the catch below
						// logs it instead of the status branch.
						JsonResult jsonResult = JsonHelper.ToObject<JsonResult>(WebHelper.RequestUrl(text, request.ToJson(null), 30000, null), null);
						if (jsonResult.Status != Status.success)
						{
							LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("添加敏感数据API出错：") + jsonResult.Message);
						}
					}
				}
				catch (Exception ex)
				{
					LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("添加敏感数据出错：") + ex.Message);
				}
			});
		}

		/// <summary>
		/// Posts a full held-order record built from the table status, the order and its items, and
		/// blocks the calling thread until the request returns. A null input or an empty item list
		/// sends nothing.
		/// </summary>
		public static void UploadPendingOrder(TableStatus tableStatus, PendingOrder pendingOrder, IEnumerable<PendingOrderItem> pendingOrderItems)
		{
			if (tableStatus == null || pendingOrder == null || pendingOrderItems == null || pendingOrderItems.Count() == 0)
			{
				return;
			}
			List<object> itemsList = LogSensitiveDataManager.GetItemsList(pendingOrderItems, null);
			// operateType is always 1 here, and tableName takes the table's MarkNo.
			var requestData = new
			{
				cashierUid = pendingOrder.CashierUid,
				hangOrderUid = pendingOrder.Uid,
				discount = pendingOrder.Discount,
				createDatetime = pendingOrder.CreatedDateTime,
				customerUid = pendingOrder.CustomerUid,
				regionUid = tableStatus.RegionUid,
				tableUid = tableStatus.TableUid,
				tableName = tableStatus.MarkNo,
				peopleCount = pendingOrder.PeopleCount,
				totalAmount = pendingOrder.TotalAmount,
				remark = pendingOrder.Remark,
				operateType = 1,
				items = itemsList
			};
			var request = new
			{
				account = ((SecurityContext.Account == null) ? null : SecurityContext.Account.Account),
				password = ((SecurityContext.Account == null) ? null : SecurityContext.Account.Password),
				data = requestData
			};
			string apiUrl = APIHelper.GetApiUrl("peltalin-api2/pos/v1/hangOrder/addHangOrder");
			try
			{
				JsonResult jsonResult = JsonHelper.ToObject<JsonResult>(WebHelper.RequestUrl(apiUrl, request.ToJson(null), 30000, null), null);
				if (jsonResult.Status != Status.success)
				{
					LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("添加挂单请求API出错：") + jsonResult.Message);
				}
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("添加挂单请求出错：") + ex.Message);
			}
		}

		/// <summary>
		/// Flattens items into anonymous objects, with each item's product attributes nested under
		/// attributes. With pendingOrderUid null, each entry keeps the item's own uid and order
		/// uid. With a value, each entry gets a fresh uid from UIdGenerator and points at that
		/// order: an item copied to order 42 gets a new uid and hangOrderUid 42. A null or empty
		/// input yields an empty list.
		/// </summary>
		private static List<object> GetItemsList(IEnumerable<PendingOrderItem> pendingOrderItems, long? pendingOrderUid = null)
		{
			List<object> list = new List<object>();
			if (pendingOrderItems != null && pendingOrderItems.Count() > 0)
			{
				foreach (PendingOrderItem pendingOrderItem in pendingOrderItems)
				{
					List<object> list2 = new List<object>();
					// Items with no attribute list get an empty attributes array rather than null.
					if (pendingOrderItem.ProductAttributes != null)
					{
						foreach (ProductAttribute productAttribute in pendingOrderItem.ProductAttributes)
						{
							list2.Add(new
							{
								uid = productAttribute.uid,
								attributeGroup = productAttribute.attributeGroup,
								attributeName = productAttribute.attributeName,
								attributeValue = productAttribute.attributeValue,
								packageUid = productAttribute.packageUid,
								fixedPrice = productAttribute.fixedPrice,
								quantity = productAttribute.quantity,
								minSellQuantity = productAttribute.minSellQuantity
							});
						}
					}
					// Every entry gets addType 1, isGiftProduct 0, the current time in both
					// datetime fields and the current cashier's uid as gifterUid. unitPrice comes
					// from the item's promotional price.
					list.Add(new
					{
						uid = (pendingOrderUid != null) ? UIdGenerator.CreateNew() : pendingOrderItem.Uid,
						hangOrderUid = ((pendingOrderUid != null) ? pendingOrderUid.GetValueOrDefault() : pendingOrderItem.PendingOrderUid),
						manualDiscount = pendingOrderItem.ManualDiscount,
						productUid = pendingOrderItem.ProductUid,
						productBarCode = pendingOrderItem.Barcode,
						unitPrice = pendingOrderItem.PromotionalPrice,
						Quantity = pendingOrderItem.Quantity,
						remark = pendingOrderItem.Remark,
						attributes = list2,
						guiders = pendingOrderItem.Guiders,
						packageUid = pendingOrderItem.PromotionComboGroupUid,
						addType = 1,
						isGiftProduct = 0,
						gifterDatetime = DateTime.Now,
						datetime = DateTime.Now,
						gifterUid = Cashier.Current.UId
					});
				}
			}
			return list;
		}

		/// <summary>
		/// Moves an order's items to another held order through
		/// IHangOrderService.JoinOccupiedTable, on the calling thread. The source order is named
		/// for cancellation, and its items are re-created under ToPendingOrderUid with new uids.
		/// </summary>
		public static void UploadHuanTaiLogSensitiveData(HuanTaiLogSensitiveData logSensitiveData)
		{
			// A missing source order, an empty item list or a zero target order uid ends the call
			// with nothing sent.
			if (logSensitiveData.FromPendingOrderExtend == null || logSensitiveData.FromPendingOrderExtend.Order == null || logSensitiveData.FromPendingOrderExtend.Items == null || logSensitiveData.FromPendingOrderExtend.Items.Count() == 0 || logSensitiveData.ToPendingOrderUid == 0)
			{
				return;
			}
			JoinOccupiedTableRequestModel joinOccupiedTableRequestModel = new JoinOccupiedTableRequestModel();
			JoinOccupiedTableOperateDto joinOccupiedTableOperateDto = new JoinOccupiedTableOperateDto();
			// The operator comes from SecurityContext.Cashier here, while the HTTP paths use
			// Cashier.Current.
			joinOccupiedTableOperateDto.operateCashierUid = SecurityContext.Cashier.UId;
			joinOccupiedTableOperateDto.operateDateTime = DateTime.Now;
			joinOccupiedTableOperateDto.operateRemark = "换桌";
			joinOccupiedTableOperateDto.toCancelHangOrderUid = logSensitiveData.FromPendingOrderExtend.Order.Uid;
			joinOccupiedTableOperateDto.occupiedTableAddItems = LogSensitiveDataManager.GetItemsList(logSensitiveData.FromPendingOrderExtend.Items, new long?(logSensitiveData.ToPendingOrderUid));
			joinOccupiedTableRequestModel.operateInfo = joinOccupiedTableOperateDto;
			string str = string.Empty;
			// The return value and the out message are both discarded here.
			ObjectsContainer.GetObject<IHangOrderService>(false).JoinOccupiedTable(joinOccupiedTableRequestModel, out str);
		}
	}
}
