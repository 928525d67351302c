/*
 * Refreshes the table grid for an area in the background. A pool thread loads the tables and their
 * per-table order lists, and can drop tables that have orders. It then returns to the UI thread to
 * store both results under syncstate, update the count labels, redraw through PopulateTable and
 * raise TableChanged. OnSearchScheduledReached redraws with search state 1 without reloading.
 */
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.UIKit;
using PeltaLin.Domain.Objects;
using PeltaLin.Persistence;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Repositories;
using System.Threading;
using PeltaLin;
using PeltaLin.Domain;
using System.Collections.Concurrent;

namespace PosTouch
{
    /// <summary>
    /// 中餐即时抢单 UI Date
    /// </summary>
    public partial class ucChineseFoodTakeOrderTable : UserControl
    {
       
        private void OnSearchScheduledReached()
        {
            // Set before PopulateTable so the redraw uses search state 1.
            this.SearchState = 1;
            this.PopulateTable(this.AreaUId, 1);
        }
        private void ReloadData(long areaUId = 0, bool isRefreshPageIdx = false, bool isloop = false)
        {
            // Captured before queuing so the redraw uses the state at call time, even if
            // SearchState changes while the worker runs.
            var searchState = this.SearchState;
            ThreadPool.QueueUserWorkItem(o =>
            {

                List<RestaurantTable> restaurantTables;
                // A positive areaUId loads one area filtered by searchKey, while zero or less
                // loads every table through the repository with no key.
                if (areaUId > 0)
                {                    
                    restaurantTables = RestaurantTableManager.GetRestaurantTableByAreaUId(areaUId, searchKey);
                }
                else
                {                    
                    IRestaurantTableRepository restaurantTableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>();
                    restaurantTables = restaurantTableRepository.GetRanges(0).ToList();
                }              
             
               // Loaded on the pool thread; the filter uses this worker's own copy.
               var dicHangOrdersForArea = HangManager.GetHangOrderByAreaUIdForChineseFood(areaUId);
                if (this.IsFilterActive && string.IsNullOrEmpty(this.searchKey))
                {
                    // Keeps a table that has no entry, a null entry or an empty list, so a table
                    // mapped to two orders is removed.
                    restaurantTables = restaurantTables.FindAll(o => !(dicHangOrdersForArea.ContainsKey(o.UId) && dicHangOrdersForArea[o.UId] != null) || dicHangOrdersForArea[o.UId].Count == 0);
                }
                // Looped reloads keep the current page, and only explicit refreshes go back to
                // page 1.
                if (isRefreshPageIdx&&!isloop)
                {
                    this.currTablePageIdx = 1;
                }
                this._ih.SyncInvoke(this, new Action(delegate
                {
                    // Both fields are replaced under the lock, so readers holding syncstate see a
                    // matching table list and order map.
                    lock (this.syncstate)
                    {
                        this._dicHangOrdersForArea = dicHangOrdersForArea;
                        this._restaurantTables = restaurantTables;
                        this.riAllCount.Text = this._restaurantTables.Count.ToString();
                        // If a helper returns null, the null-conditional sets this label to null.
                        this.riEmptyCount.Text = this.EmptyTable(this._restaurantTables)?.Count.ToString();
                        this.riOpenTableCount.Text = this.OpenTable(this._restaurantTables)?.Count.ToString();
                        this.riOrderTableCount.Text = this.OrderTable(this._restaurantTables)?.Count.ToString();
                        this.riClearTableCount.Text = this.ClearTable(this._restaurantTables)?.Count.ToString();
                        this.ClearTable(restaurantTables);
                        this.PopulateTable(areaUId, searchState);
                        // Handlers receive the newly loaded list after the grid has been redrawn.
                        if (this.TableChanged!=null)
                        {
                            this.TableChanged(restaurantTables);
                        }
                    }
                }));
            });
        }
    }
}
