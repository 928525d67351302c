/*
 * Manages the list of products a cashier marks as sold off and submits their stock to the product
 * service. AddProduct and each row's commands open a detail dialog, and a confirmed result is
 * merged into SellOffItemViewModels by product uid. RemoveItem deletes a row and renumbers the
 * rest. Submit turns the list into an estimate request, and only after the service reports success
 * does it write auto sell-off rows, optional cate rows and an operation log. SellOffWindow must be
 * assigned before any dialog is opened or the window is closed, and InitData loads the
 * AutoSellOffs that the history window shows.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;
using PeltaLin.ProductModule.Views.SellOff;
using PeltaLin.UIKit.Controls;
using static PeltaLin.UIKit.Extensions;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.ProductModule.ViewModels.SellOff
{
    public class ProductSellOffViewModel : Bindable
    {
        /// <summary>
        /// Owner of every child dialog and the window closed by CloseCommand and by a successful
        /// Submit. Dialog code reads its Handle, so it has to be set first.
        /// </summary>
        public WindowEx SellOffWindow;

        #region 属性字段

        public string Title { get; set; } = "Key_沽清".Localize("Full", "沽清");

        /// <summary>
        /// Holds the shared instance in a static field so that Current hands out one object. The
        /// constructor stays public, so other instances can still be created with new.
        /// </summary>
        private class InnerInstance
        {
            internal static ProductSellOffViewModel instance = new ProductSellOffViewModel();
        }
        /// <summary>
        /// Title starts from its initializer and is replaced only for the noodles-processing
        /// industry version. It is reused in the empty-list prompt, the wait message and the
        /// request remark.
        /// </summary>
        public ProductSellOffViewModel()
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.NoodlesProcessing)
            {
                Title = "Key_售罄".Localize("Full", "售罄");
            }
            RefreshSellOffProductUids();
        }
        public static ProductSellOffViewModel Current()
        {
            return InnerInstance.instance;
        }

        /// <summary>
        /// Created lazily by AddProduct and emptied, not replaced, by ClearCache. Property-change
        /// notification fires only when the whole collection is reassigned; row additions and
        /// removals are reported by the ObservableCollection itself.
        /// </summary>
        private ObservableCollection<SellOffItemViewModel> sellOffItemViewModels;

        public ObservableCollection<SellOffItemViewModel> SellOffItemViewModels
        {
            get { return sellOffItemViewModels; }
            set
            {
                sellOffItemViewModels = value;
                RaiseNotifyPropertyChanged("SellOffItemViewModels");
            }
        }

        /// <summary>
        /// Set by InitData and handed to the history window; it stays null until InitData has run.
        /// </summary>
        public IEnumerable<AutoSellOffItem> AutoSellOffs { get; set; }

        /// <summary>
        /// 是否获取自动沽清商品数据
        /// </summary>
        public bool IsWebLoopAutoSellOff
        {
            get;
            private set;
        }

        /// <summary>
        /// Caches the context flag in IsWebLoopAutoSellOff. When it is on, AutoSellOffs becomes an
        /// empty list instead of repository rows, and a null result from the repository also
        /// becomes an empty list.
        /// </summary>
        public void InitData()
        {
            SellOffViewModel.SellOffLogger.Debug("初始化数据".Localize());
            IsWebLoopAutoSellOff = PosClientContext.WebLoopAutoSellOff;
            if (IsWebLoopAutoSellOff)
            {
                AutoSellOffs = new List<AutoSellOffItem>();
            }
            else
            {
                var repos = Infrastructure.ObjectsContainer.GetObject<IAutoSellOffRepository>();
                AutoSellOffs = repos.GetAll() ?? new List<AutoSellOffItem>();
            }

            SellOffViewModel.SellOffLogger.Debug("自动沽清数据获取完成".Localize());
        }

        /// <summary>
        /// Leaves the collection instance in place so bindings keep pointing at it, and does
        /// nothing when the list was never created.
        /// </summary>
        public void ClearCache()
        {
            this.SellOffItemViewModels?.Clear();
            SellOffViewModel.SellOffLogger.Debug("清空沽清列表".Localize());
        }

        /// <summary>
        /// Merges the confirmed dialog result into the list. A single-product result updates or
        /// appends one row, while a multi-spec result is walked spec by spec. Expects
        /// SellOffItemViewModels to exist, which AddProduct ensures.
        /// </summary>
        private void SetQuantityInfo(SellOffItemDetailViewModel detailViewModel, Product p)
        {
            if (detailViewModel == null)
                return;

            if (detailViewModel.SingleSellOffItemDetailItem != null)
            {
                // Matching is by ProductUid, so confirming the same product twice updates its
                // quantities instead of adding a duplicate row. A new row is built from p and
                // numbered after the current last position.
                var existedItem = SellOffItemViewModels.FirstOrDefault(T => T.ProductUid == detailViewModel.SingleSellOffItemDetailItem.ProductUid);
                if (existedItem == null)
                {
                    var count = SellOffItemViewModels.Count();
                    SellOffItemViewModels.Add(new SellOffItemViewModel(p) { Index = count + 1, ParentViewModel = this, UpdateQuantity = detailViewModel.SingleSellOffItemDetailItem.UpdateQuantity, IsAutoSellOff = detailViewModel.SingleSellOffItemDetailItem.IsAutoSellOff, DailyPurchaseQuantity = detailViewModel.SingleSellOffItemDetailItem.DailyPurchaseQuantity });
                }
                else
                {
                    existedItem.UpdateQuantity = detailViewModel.SingleSellOffItemDetailItem.UpdateQuantity;
                    existedItem.IsAutoSellOff = detailViewModel.SingleSellOffItemDetailItem.IsAutoSellOff;
                    existedItem.DailyPurchaseQuantity = detailViewModel.SingleSellOffItemDetailItem.DailyPurchaseQuantity;
                }
                SellOffViewModel.SellOffLogger.Debug(string.Format("添加普通商品至沽清列表，商品uid：{0}".Localize(), detailViewModel.SingleSellOffItemDetailItem.ProductUid));
            }
            else if ((detailViewModel.SellOffItemDetailItems != null) && (detailViewModel.SellOffItemDetailItems.Count > 0))
            {
                // Indexes for new specs continue from the current count. With 3 rows and two newly
                // selected specs, those specs get Index 4 and 5.
                var count = SellOffItemViewModels.Count() + 1;
                foreach (var item in detailViewModel.SellOffItemDetailItems)
                {
                    var existedItem = SellOffItemViewModels.FirstOrDefault(T => T.ProductUid == item.ProductUid);
                    if (existedItem == null)
                    {
                        // Unselected specs that are not yet listed are skipped, while unselected
                        // specs already in the list are removed below.
                        if (item.IsSelect)
                        {
                            SellOffItemViewModels.Add(new SellOffItemViewModel(item.BelongProduct) { Index = count++, ParentViewModel = this, UpdateQuantity = item.UpdateQuantity, IsAutoSellOff = detailViewModel.IsAutoSellOff, DailyPurchaseQuantity = item.DailyPurchaseQuantity });
                        }
                    }
                    else
                    {
                        if (item.IsSelect)
                        {
                            existedItem.UpdateQuantity = item.UpdateQuantity;
                            existedItem.IsAutoSellOff = detailViewModel.IsAutoSellOff;
                            existedItem.DailyPurchaseQuantity = item.DailyPurchaseQuantity;
                        }
                        else
                        {
                            // Removing here leaves the other rows' Index values as they are; only
                            // RemoveItem rewrites them.
                            SellOffItemViewModels.Remove(existedItem);
                        }
                    }
                }
                SellOffViewModel.SellOffLogger.Debug("添加多规格商品至沽清列表".Localize());
            }
        }

        /// <summary>
        /// Opens the detail dialog for p and merges its confirmed result. A cancelled dialog, or a
        /// result marked IsRecover, leaves the list unchanged.
        /// </summary>
        public void AddProduct(Product p)
        {
            if (this.SellOffItemViewModels == null)
            {
                this.SellOffItemViewModels = new ObservableCollection<SellOffItemViewModel>();
            }
            SellOffViewModel.SellOffLogger.Debug("添加沽清商品".Localize());
            var detailViewModel = new SellOffItemDetailViewModel(this, p);
            WindowEx window = null;

            // Four dialog types are chosen by two flags. The Chinese-food setting picks the view
            // set, and IsShowSpec picks the multi-spec or the single-product form; all four share
            // the same detail view model.
            if (PosClientContext.IsChineseFood)
            {
                if (detailViewModel.IsShowSpec)
                {
                    window = new MultiSpecsProductWindow(detailViewModel);
                }
                else
                {
                    window = new DefaultProductWindow(detailViewModel);
                }
            }
            else
            {
                if (detailViewModel.IsShowSpec)
                {
                    window = new PeltaLin.ProductModule.Views.SellOff.ItemDetail.Catering.MultiSpecsProductWindow(detailViewModel);
                }
                else
                {
                    window = new PeltaLin.ProductModule.Views.SellOff.ItemDetail.Catering.DefaultProductWindow(detailViewModel);
                }
            }

            // Parents the dialog to SellOffWindow through its Handle, so SellOffWindow must
            // already be assigned.
            window.SetOwner(SellOffWindow.Handle);
            var result = window.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // A true dialog result with IsRecover set returns before merging, so nothing is
                // added or updated for that product.
                if (detailViewModel.IsRecover)
                {
                    return;
                }
                SetQuantityInfo(detailViewModel, p);
            }
        }

        /// <summary>
        /// Looks the row up by its product's uId and then renumbers every remaining row from 1.
        /// After removing the second of three rows, the other two hold Index 1 and 2. A uid that is
        /// not in the list is only logged.
        /// </summary>
        internal void RemoveItem(long productUid)
        {
            SellOffViewModel.SellOffLogger.Debug(string.Format("移除沽清商品，商品uid：{0}".Localize(), productUid));
            if ((SellOffItemViewModels != null) && SellOffItemViewModels.Any())
            {
                var sellOffItemViewModel = SellOffItemViewModels.FirstOrDefault(T => T.BelongProduct.uId == productUid);
                if (sellOffItemViewModel != null)
                {
                    SellOffItemViewModels.Remove(sellOffItemViewModel);
                    SellOffViewModel.SellOffLogger.Debug(string.Format("移除沽清商品成功，商品uid：{0}".Localize(), productUid));
                }else
                {
                    SellOffViewModel.SellOffLogger.Debug(string.Format("移除沽清商品异常，商品不存在沽清列表内，商品uid：{0}".Localize(), productUid));
                }
            }

            if ((SellOffItemViewModels != null) && SellOffItemViewModels.Any())
            {
                var index = 1;
                foreach (var item in SellOffItemViewModels)
                {
                    item.Index = index++;
                }
            }
        }

        #endregion 属性字段

        #region 关闭命令

        /// <summary>
        /// 关闭命令
        /// </summary>
        public IViewCommand CloseCommand
        {
            // Each read builds a new command. Running it empties the list, then closes
            // SellOffWindow with a false DialogResult.
            get
            {
                return new ActionCommand((object obj) =>
                {
                    ClearCache();
                    SellOffViewModel.SellOffLogger.Debug("退出沽清界面".Localize());
                    SellOffWindow.DialogResult = false;
                    SellOffWindow.Close();
                });
            }
        }

        #region 历史记录命令

        /// <summary>
        /// 历史记录命令
        /// </summary>
        public IViewCommand OpenHistoryDetailCommand
        {
            get
            {
                return new ActionCommand((object obj) =>
                {
                    DoOpenHistoryDetail(true);
                });
            }
        }
        #endregion

        #region 确认命令

        /// <summary>
        /// 确认命令
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand((object obj) =>
                {
                    Submit();
                });
            }
        }

        /// <summary>
        /// Refuses to run with no rows, then performs the whole submission inside
        /// WaitingWorkerThread.Lock under a wait message. The lambda's bool result decides whether
        /// the window closes with success or an error box appears. msg is filled through the out
        /// parameter inside the lambda and read after Lock returns.
        /// </summary>
        private void Submit()
        {
            if ((this.SellOffItemViewModels == null) || (!this.SellOffItemViewModels.Any()))
            {
                AppMessageBox.Show(string.Format("请先选择需要{0}的商品！".Localize(), Title), System.Windows.Forms.FormStartPosition.CenterScreen);
                SellOffViewModel.SellOffLogger.Debug("沽清异常：未添加沽清商品".Localize());
                return;
            }

            SellOffViewModel.SellOffLogger.Debug("开始提交沽清数据".Localize());

            string msg = "";

            if (WaitingWorkerThread.Lock(Title, "正在处理商品库存，请稍后...".Localize(), () =>
            {
                var productServices = Infrastructure.ObjectsContainer.GetObject<IProductServices>();
                EstimateProductStockRequestModel model = new EstimateProductStockRequestModel();
                model.estimateProductDto = new EstimateProductDto()
                {
                    uid = UIdGenerator.CreateNew(),
                    cashierUid = Cashier.Current.UId,
                    remark = $"{Title}{"库存".Localize()}",
                    dateTime = DateTime.Now
                };
                List<EstimateProduct> estimateProducts = new List<EstimateProduct>();
                List<AutoSellOffItem> autoSellOffs = new List<AutoSellOffItem>();
                List<long> noAutoSellOff = new List<long>();
                // Local auto sell-off records are handled only when both the flag cached by
                // InitData and the current context flag are off.
                var handleSysLocal = !IsWebLoopAutoSellOff && !PosClientContext.WebLoopAutoSellOff;
                foreach (var item in this.SellOffItemViewModels)
                {
                    if (handleSysLocal && item.IsAutoSellOff)
                    {
                        // Auto rows keep the daily purchase quantity and are stamped with the
                        // start of the next day. A submit at 15:30 gets midnight of the following
                        // date.
                        autoSellOffs.Add(new AutoSellOffItem() { ProductUid = item.ProductUid, Quantity = item.DailyPurchaseQuantity, UpdateDateTime = DateTime.Now.AddDays(1).Date });
                    }
                    else if (handleSysLocal && !noAutoSellOff.Contains(item.ProductUid))
                    {
                        // Non-auto uids are collected once each; on success they are deleted from
                        // the auto sell-off repository.
                        noAutoSellOff.Add(item.ProductUid);
                    }
                    // Every row, auto or not, goes into the request with its UpdateQuantity as the
                    // counted stock. A missing product or base unit sends unit uid 0.
                    estimateProducts.Add(new EstimateProduct() { productUid = item.ProductUid, takingStock = item.UpdateQuantity, takingStockUnitUid = item.BelongProduct?.baseUnit?.UId ?? 0 });
                }
                SellOffViewModel.SellOffLogger.Debug("沽清数据准备完成".Localize());
                model.estimateProductDto.estimateProducts = estimateProducts;

                // The repository, cate and log writes below run only when this call reports
                // success, so a failed call changes no local data.
                var isSuccess = productServices.EstimateProductStock(model, out msg);

                if (isSuccess)
                {
                   SellOffViewModel.SellOffLogger.Debug("沽清接口调用成功".Localize());
                    // The context flag is read again here, so records are written only if it is
                    // still off after the service call.
                    if (handleSysLocal && !PosClientContext.WebLoopAutoSellOff)
                    {
                        var repos = Infrastructure.ObjectsContainer.GetObject<IAutoSellOffRepository>();
                        if (autoSellOffs.Any())
                        {
                            repos.Add(autoSellOffs);
                            SellOffViewModel.SellOffLogger.Debug("添加自动沽清商品".Localize());
                        }

                        if (noAutoSellOff.Any())
                        {
                            repos.Delete(noAutoSellOff);
                            SellOffViewModel.SellOffLogger.Debug("删除自动沽清商品".Localize());
                        }
                    }

                    // When the new sell-off setting is on, each submitted product is written to
                    // the local cate table with the submitted quantity as its estimate stock.
                    if (PosClientContext.NewSellOff)
                    {
                        var cateRepos = Infrastructure.ObjectsContainer.GetObject<ICateRepository>();
                        cateRepos.UpdateSellOffInfo(estimateProducts.Select(T => new Cate() { ProductUId = T.productUid, SellSate = 1, EstimateStock = T.takingStock }));
                        SellOffViewModel.SellOffLogger.Debug("更新本地cate表数据".Localize());
                    }

                    #region 上传沽清日志数据
                    var logService = Infrastructure.ObjectsContainer.GetObject<ILogServices>();
                    var sellOffOperateLog = new SellOffOperateLog()
                    {
                        cashierUid = Cashier.Current.UId,
                        optType = 1,
                        optTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        clearSource = 2
                    };

                    // Submit reaches this point only with at least one row, so the log carries one
                    // entry per submitted product with its counted quantity.
                    if (estimateProducts != null && estimateProducts.Any())
                    {
                        var products = new List<SellOffProduct>();
                        foreach (var item in estimateProducts)
                        {
                            products.Add(new SellOffProduct()
                            {
                                productUid = item.productUid,
                                clearNum = item.takingStock
                            });
                        }
                        sellOffOperateLog.productList = products;
                    }
                    logService.UploadOperateForSellOffLogs(sellOffOperateLog);
                    SellOffViewModel.SellOffLogger.Debug("上传沽清操作明细数据".Localize());
                    #endregion
                }
                else
                {
                    SellOffViewModel.SellOffLogger.Debug("沽清接口调用失败".Localize());
                }

                // This value is returned to WaitingWorkerThread.Lock, and the if below branches on
                // Lock's result.
                return isSuccess;
            }))
            {
                // On success the list is cleared before closing, so the shared instance starts
                // empty the next time it is used.
                AppMessageBox.Show("商品操作成功！".Localize(), System.Windows.Forms.FormStartPosition.CenterScreen);
                SellOffViewModel.SellOffLogger.Debug("商品操作成功！".Localize());
                ClearCache();
                this.SellOffWindow.DialogResult = true;
                this.SellOffWindow.Close();
            }
            else
            {
                SellOffViewModel.SellOffLogger.Debug("商品操作失败！".Localize());
                // The service's message is appended when it gave one; otherwise a generic failure
                // box is shown.
                if (string.IsNullOrEmpty(msg))
                {
                    AppMessageBox.Show("商品操作失败！".Localize(), System.Windows.Forms.FormStartPosition.CenterScreen);
                }
                else
                {
                    AppMessageBox.Show("商品操作失败，失败原因：".Localize() + msg, System.Windows.Forms.FormStartPosition.CenterScreen);
                }
            }
        }

        #endregion

        #endregion 关闭命令

        /// <summary>
        /// 沽清商品uid
        /// </summary>
        public List<long> SellOffProductUids { get; set; }

        /// <summary>
        /// Reads the uids of the products the repository reports as sold off. The null-conditional
        /// chain leaves SellOffProductUids null when the repository returns null.
        /// </summary>
        public void RefreshSellOffProductUids()
        {
            var repos = Infrastructure.ObjectsContainer.GetObject<IProductRepository>();
            SellOffProductUids = repos.GetSellOffProductByCate()?.Select(T => T.uId)?.ToList();
            SellOffViewModel.SellOffLogger.Debug("未获取到沽清商品".Localize());
        }

        /// <summary>
        /// Reloads the sold-off products from the repository on each call. With isShowPop, the
        /// history window is owned by SellOffWindow; otherwise a passed-in owner is used, and with
        /// neither the window gets no owner.
        /// </summary>
        public void DoOpenHistoryDetail(bool isShowPop, BaseWindowOwner owner = null)
        {
            SellOffViewModel.SellOffLogger.Debug("准备打开沽清历史界面".Localize());
            List<Product> products = new List<Product>();
            var repos = Infrastructure.ObjectsContainer.GetObject<IProductRepository>();
            products = repos.GetSellOffProductByCate()?.ToList();
            if ((products != null) && products.Any())
            {
                // The third argument is true only when auto sell-off data comes from the local
                // repository rather than the web loop.
                var window = new SellOffHistoryWindow(new SellOffHistoryViewModel(products, AutoSellOffs, !IsWebLoopAutoSellOff));
                if (isShowPop)
                {
                    window.SetOwner(this.SellOffWindow);
                    window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                }
                else if (owner != null)
                {
                    window.SetOwner(owner);
                    window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                }
                SellOffViewModel.SellOffLogger.Debug("打开沽清历史界面".Localize());
                window.ShowDialog();
            }
            else
            {
                // With no products, a message box appears only in the popup case; otherwise the
                // call just logs and returns.
                if (isShowPop)
                {
                    AppMessageBox.Show("暂无沽清商品数据！".Localize(), System.Windows.Forms.FormStartPosition.CenterScreen);
                }
                SellOffViewModel.SellOffLogger.Debug("未获取到沽清商品".Localize());
            }
        }
    }
}
