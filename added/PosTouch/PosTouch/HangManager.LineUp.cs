using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    public static partial class HangManager
    {
        /// <summary>
        /// The table label of the held (pending) order with this mark number, and its time, amount,
        /// people, remark and table (written from StoreOrderPayCompleteProcess, after the pending-order
        /// branch of 033 HangManagerBase.GetLineUpByMarkNO): "{{none}}" when no order is held
        /// under it; the table's number when its table is unknown.
        /// </summary>
        public static string GetLineUpByMarkNO(long markNO, out DateTime? createTime, out decimal totalAmount, out int peopleQty, out string remark, out long tableUId, List<long> tableUIdList = null)
        {
            createTime = null;
            totalAmount = 0;
            peopleQty = 0;
            remark = string.Empty;
            tableUId = 0;

            var order = ObjectsContainer.GetObject<IPendingOrderRepository>(false).GetPendinOrderByUid(markNO)?.Order;
            if (order == null)
            {
                return "{{none}}";
            }
            createTime = order.CreatedDateTime;
            remark = order.Remark;
            peopleQty = order.PeopleCount;
            totalAmount = order.TotalAmount;
            if (order.TableUid <= 0)
            {
                return order.TableUid.ToString();
            }
            tableUId = order.TableUid;
            if (tableUIdList != null && !tableUIdList.Contains(tableUId))
            {
                tableUIdList.Add(tableUId);
            }
            var table = ObjectsContainer.GetObject<IRestaurantTableRepository>(false).GetRestaurantTableByUId(order.TableUid);
            return table?.Name ?? order.TableUid.ToString();
        }
    }
}
