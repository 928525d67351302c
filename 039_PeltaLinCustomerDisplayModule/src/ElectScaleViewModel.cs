/*
 * Drives the customer-facing scale panel, which has four labelled rows: weight, tare, unit price
 * and subtotal. The rows start as "-" and are overwritten as scale readings and ticket-item
 * details arrive. SetResult fills the first two rows and the weight status flags from a scale
 * reading. ResetTicketItem_Info sets the price row's title and the price and subtotal values, and
 * starts loading the product picture through the parent view model. ClearTicketItem_Info puts the
 * price rows back to "-". Every entry point returns early unless the parent exists and its
 * IsScreenShowElectScale is true, and rows are addressed by position, so indexes 0 to 3 must match
 * the order the constructor adds them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using System.Windows;
using PosTouch;
using System.IO;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.CustomerDisplayModule
{
    /// <summary>
    /// 客显秤菜品小票
    /// </summary>
    public class ElectScaleViewModel : Bindable
    {
        /// <summary>
        /// Module key passed to Localize for every title string shown in the rows.
        /// </summary>
        private const string LocalizeModule = "PeltaLin.CustomerDisplayModule";

        /// <summary>
        /// Owner that supplies the IsScreenShowElectScale switch and the picture-loading members;
        /// if it is null, every update method returns before touching anything.
        /// </summary>
        CustomerDisplayViewModel ParentViewModel;

        public ElectScaleViewModel(CustomerDisplayViewModel parentViewModel)
        {
            this.ParentViewModel = parentViewModel;
            // Capacity 4 matches the row count, and the Count == 4 checks in the update methods
            // depend on exactly these four rows existing.
            ScreenElectScaleDatas = new List<CustomerDisplayRightItemModel>(4);
            // Row 0: gross weight, written by SetResult.
            ScreenElectScaleDatas.Add(new CustomerDisplayRightItemModel
            {
                Title = "重量（kg）".Localize(LocalizeModule),
                Data = "-",
                IsVisible = true,
            });
            // Row 1: filled from the reading's NetWeight by SetResult; ResetNetWeightIsVisible
            // shows or hides it.
            ScreenElectScaleDatas.Add(new CustomerDisplayRightItemModel
            {
                Title = "皮重（kg）".Localize(LocalizeModule),
                Data = "-",
                IsVisible = true,
            });
            // Row 2: unit price, whose title ResetTicketItem_Info swaps according to the product's
            // unit.
            ScreenElectScaleDatas.Add(new CustomerDisplayRightItemModel
            {
                Title = "单价（元）".Localize(LocalizeModule),
                Data = "-",
                IsVisible = true,
            });
            // Row 3: subtotal.
            ScreenElectScaleDatas.Add(new CustomerDisplayRightItemModel
            {
                Title = "小计（元）".Localize(LocalizeModule),
                Data = "-",
                IsVisible = true,
            });
        }

        //电子秤菜品信息
        public List<CustomerDisplayRightItemModel> ScreenElectScaleDatas { get; set; }

        //零重量
        private bool isZeroWeight;
        /// <summary>
        /// Set by SetResult, true only when the reading is not net and the gross weight is exactly
        /// 0.
        /// </summary>
        public bool IsZeroWeight
        {
            get
            {
                return isZeroWeight;
            }
            set
            {
                this.RaiseNotifyPropertyChanged<bool>(ref isZeroWeight, value, nameof(IsZeroWeight));
            }
        }

        //是净重
        private bool isNetWeight;
        /// <summary>
        /// True when the scale reports net mode or any positive net weight.
        /// </summary>
        public bool IsNetWeight
        {
            get
            {
                return isNetWeight;
            }
            set
            {
                this.RaiseNotifyPropertyChanged<bool>(ref isNetWeight, value, nameof(IsNetWeight));
            }
        }

        //重量稳定
        private bool isStable;
        public bool IsStable
        {
            get
            {
                return isStable;
            }
            set
            {
                this.RaiseNotifyPropertyChanged<bool>(ref isStable, value, nameof(IsStable));
            }
        }

        //电子秤返回结果 
        public void SetResult(ElectrionicScaleModuleChangeArgs scaleModuleChangeArgs)
        {
            if (ParentViewModel?.IsScreenShowElectScale != true)
            {
                return;
            }
            var result = scaleModuleChangeArgs.ElectronicScaleResult;
            // A failed reading leaves the previous values and flags on screen.
            if (!result.IsSuccess)
            {
                return;
            }
            // Example: IsNetWeight false but NetWeight 0.250 still counts as net; a null NetWeight
            // counts as 0.
            IsNetWeight = result.IsNetWeight || result.NetWeight.GetValueOrDefault() > 0;
            IsStable = result.IsStable;
            // Rows are written only when all four exist.
            if (ScreenElectScaleDatas?.Count == 4)
            {
                // Three fixed decimals, so 1.2 becomes "1.200".
                ScreenElectScaleDatas[0].Data = result.Weight.ToString("0.000");
                ScreenElectScaleDatas[1].Data = (result.NetWeight ?? 0M).ToString("0.000");
            }
            // Computed after IsNetWeight is updated, so it uses this reading; a Weight of 0 with
            // NetWeight 0.1 is not treated as zero weight.
            IsZeroWeight = !IsNetWeight && result.Weight == 0;
        }

        //重置菜品皮重信息
        internal void ResetNetWeightIsVisible(bool isVisible)
        {
            if (ParentViewModel?.IsScreenShowElectScale != true)
            {
                return;
            }
            // Only row 1 is touched, so two rows are enough here.
            if (ScreenElectScaleDatas?.Count > 1)
            {
                ScreenElectScaleDatas[1].IsVisible = isVisible;
            }
        }

        /// <summary>
        /// 重置单价小计信息
        /// </summary>
        /// <param name="product"></param>
        /// <param name="discountedAmount"></param>
        /// <param name="subtotal"></param>
        internal void ResetTicketItem_Info(Product product, decimal? discountedAmount, decimal? subtotal)
        {
            if (ParentViewModel?.IsScreenShowElectScale != true)
            {
                return;
            }
            if (ScreenElectScaleDatas?.Count != 4)
            {
                return;
            }
            // A null product keeps the current title and picture, and only the values below are
            // updated.
            if (product != null)
            {
                // With no base unit, weighed products get the per-kg label and others the plain
                // label; with a base unit such as "box", that name is inserted into the title.
                if (string.IsNullOrEmpty(product.baseUnitName))
                {
                    if (ObjectsContainer.GetObject<IProductRepository>().IsWeighProduct(product.uId))
                    {
                        ScreenElectScaleDatas[2].Title = string.Format("单价 (元/kg）".Localize(LocalizeModule));
                    }
                    else
                    {
                        ScreenElectScaleDatas[2].Title = string.Format("单价 (元）".Localize(LocalizeModule));
                    }
                }
                else
                {
                    ScreenElectScaleDatas[2].Title = string.Format("单价 (元/{0})".Localize(LocalizeModule), product?.baseUnitName);
                }

                RefreshProductImg(product);
            }
            if (discountedAmount.HasValue)
            {
                // The "0.##" format drops trailing zeros, so 12.50 shows "12.5" and 12 shows "12";
                // a null amount leaves the row unchanged.
                ScreenElectScaleDatas[2].Data = discountedAmount.Value.ToString("0.##");
            }
            if (subtotal.HasValue)
            {
                ScreenElectScaleDatas[3].Data = subtotal.Value.ToString("0.##");
            }
        }

        /// <summary>
        /// 刷新菜品图片
        /// </summary>
        /// <param name="product"></param>
        private void RefreshProductImg(Product product)
        {
            if (product == null)
            {
                return;
            }
            //不显示菜品图片
            var no_item_pic = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue((SystemSettingKey)118, PosClientContext.IndustryVersion == IndustryVersion.Catering ? "1" : "0");
            // The setting defaults to "1" for the catering industry version and "0" otherwise; "1"
            // turns pictures off.
            if (no_item_pic == "1")
            {
                // Starts a request with a null path before hiding the picture area; the returned
                // value is not used on this path.
                ParentViewModel.BeginProductImageRequest(null);
                ParentViewModel.IsShowProductPic = false;
                return;
            }

            ParentViewModel.IsShowProductPic = true;

            var picPath = product?.path;
            // The request is started before any file check, and its returned version is passed
            // with each DownloadPictureImage call below to tag the load with this request.
            var requestVersion = ParentViewModel.BeginProductImageRequest(picPath);
            if (!string.IsNullOrEmpty(picPath))
            {
                // The stored path is appended directly to ApplicationPath, so it must be relative
                // to the application folder.
                string sourcePicPath = PosClientContext.ApplicationPath + picPath;
                string folder = Path.GetDirectoryName(sourcePicPath);
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                {
                    // The folder is created so the download has somewhere to write the file.
                    Directory.CreateDirectory(folder);
                }
                //异步下载菜品图片
                if (!File.Exists(sourcePicPath))
                {
                    // The download runs on a background task, so this method returns without
                    // waiting for the picture.
                    Task.Factory.StartNew(() =>
                    {
                        bool isSynced = false;
                        try
                        {
                            // An exception is logged and treated as not synced; the picture is
                            // loaded only if the download reports success and the file now exists.
                            isSynced = FirstSyncManager.DownPic(picPath, sourcePicPath);
                        }
                        catch (Exception ex)
                        {
                            LoggerFactory.GetLogger().ErrorAsync("ElectScaleViewModel.RefreshProductImg.Ex:", ex);
                        }
                        if (isSynced && File.Exists(sourcePicPath))
                        {
                            ParentViewModel.DownloadPictureImage(picPath, requestVersion);
                        }
                    });
                }
                else
                {
                    ParentViewModel.DownloadPictureImage(picPath, requestVersion);
                }
            }
            else
            {
                // With no picture path, the missing picture is flagged while IsShowProductPic
                // stays true.
                ParentViewModel.IsProductPicNull = true;
            }
        }


        /// <summary>
        /// Restores the plain price title and sets price and subtotal to "-"; the weight rows and
        /// flags are left as they are.
        /// </summary>
        internal void ClearTicketItem_Info()
        {
            if (ParentViewModel?.IsScreenShowElectScale != true)
            {
                return;
            }
            if (ScreenElectScaleDatas?.Count != 4)
            {
                return;
            }
            ScreenElectScaleDatas[2].Title = string.Format("单价 (元）".Localize(LocalizeModule));
            ScreenElectScaleDatas[2].Data = "-";
            ScreenElectScaleDatas[3].Data = "-";
        }
    }

    /// <summary>
    /// 客显秤菜品模型
    /// </summary>
    public class CustomerDisplayRightItemModel : Bindable
    {
        private string title;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                this.RaiseNotifyPropertyChanged<string>(ref title, value, nameof(Title));
            }
        }

        private string data;
        public string Data
        {
            get
            {
                return data;
            }
            set
            {
                this.RaiseNotifyPropertyChanged<string>(ref data, value, nameof(Data));
            }
        }


        private bool isVisible;
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                this.RaiseNotifyPropertyChanged<bool>(ref isVisible, value, nameof(IsVisible));
            }
        }
    }
}
