using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    public static partial class HangManager
    {
        /// <summary>
        /// The held orders of the area (0 or less: of every area) by table UId. A held order names its
        /// area and tables as "uid;uid;", so an order held on several tables stands under each of them.
        /// </summary>
        public static Dictionary<long, List<HangOrder>> GetHangOrderByAreaUIdForChineseFood(long areaUId)
        {
            var result = new Dictionary<long, List<HangOrder>>();
            var repository = ObjectsContainer.GetObject<IHangOrderRepository>(false);
            var orders = repository?.GetAllHangOrders() ?? new List<HangOrder>();
            foreach (var order in orders)
            {
                if (areaUId > 0 && !SplitUIds(order.AreaUId).Contains(areaUId))
                {
                    continue;
                }
                foreach (var tableUId in SplitUIds(order.TableUId))
                {
                    List<HangOrder> list;
                    if (!result.TryGetValue(tableUId, out list))
                    {
                        result[tableUId] = list = new List<HangOrder>();
                    }
                    list.Add(order);
                }
            }
            return result;
        }

        private static IEnumerable<long> SplitUIds(string uids)
        {
            long uid;
            return (uids ?? string.Empty).Split(';', ',')
                .Select(s => long.TryParse(s.Trim(), out uid) ? uid : 0)
                .Where(u => u > 0)
                .Distinct()
                .ToList();
        }
    }
}
