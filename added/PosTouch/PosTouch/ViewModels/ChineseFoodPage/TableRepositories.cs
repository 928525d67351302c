/*
 * Bundles the seven repository interfaces the restaurant floor page reads into one object. Create
 * fills each of them from ObjectsContainer in one call, so callers pass a single holder instead of
 * resolving each repository themselves.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The repositories the restaurant floor reads one page with, resolved once per refresh.
    /// </summary>
    public class TableRepositories
    {
        public IRestaurantTableRepository RestaurantTableRepository { get; set; }
        public ITableStatusRepository TableStatusRepository { get; set; }
        public IPendingOrderRepository PendingOrderRepository { get; set; }
        public IThirdCouponInfoRepository ThirdCouponInfoRepository { get; set; }
        public ITicketRepository TicketRepository { get; set; }
        public IServiceBellRepository ServiceBellRepository { get; set; }
        public ITableStatusLockRepository TableStatusLockRepository { get; set; }

        /// <summary>
        /// Every call builds a new holder, with each property filled by ObjectsContainer.GetObject
        /// for its interface. The properties stay settable, so a caller may replace any one of them
        /// after creation.
        /// </summary>
        public static TableRepositories Create()
        {
            return new TableRepositories
            {
                RestaurantTableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>(),
                TableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>(),
                PendingOrderRepository = ObjectsContainer.GetObject<IPendingOrderRepository>(),
                ThirdCouponInfoRepository = ObjectsContainer.GetObject<IThirdCouponInfoRepository>(),
                TicketRepository = ObjectsContainer.GetObject<ITicketRepository>(),
                ServiceBellRepository = ObjectsContainer.GetObject<IServiceBellRepository>(),
                TableStatusLockRepository = ObjectsContainer.GetObject<ITableStatusLockRepository>()
            };
        }
    }
}
