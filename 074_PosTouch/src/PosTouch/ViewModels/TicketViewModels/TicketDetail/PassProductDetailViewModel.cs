/*
 * Turns a pass product into display strings for its detail view. The constructor stores the
 * product and seeds Amount from its Price; Amount is the only property that raises change
 * notification. The other properties are recomputed on every read from CurrentPassProduct, and
 * ShowInfo also draws on GlobalProperty's combo group list, ProductManager and a pass-product item
 * repository, writing loaded items back onto the product.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.ViewModels.TicketViewModels.TicketDetail
{
    public class PassProductDetailViewModel : BaseWinFormViewModel<PassProductDetailViewModel>
    {
        /// <summary>
        /// passProduct must not be null, since its Price is read here and every property
        /// dereferences it.
        /// </summary>
        public PassProductDetailViewModel(PassProduct passProduct)
        {
            this.CurrentPassProduct = passProduct;
            this.Amount = CurrentPassProduct.Price;
        }

        public PassProduct CurrentPassProduct { get; set; }

        public string ShowInfo
        {           
            get
            {
                string result = "";
                // 多选+组合计次卡
                if (CurrentPassProduct.PassProductType == 1)
                {
                    // 在多选组合的基础上选择
                    if (GlobalProperty.CURRENTCOMBOGROPRODUCTLIST != null && GlobalProperty.CURRENTCOMBOGROPRODUCTLIST.Count > 0)
                    {
                        // Each matching combo overwrites result, so the last match wins; with no
                        // match the text stays empty and no usage line is added.
                        foreach (var cpro in GlobalProperty.CURRENTCOMBOGROPRODUCTLIST)
                        {
                            if (cpro.supplierUId == CurrentPassProduct.PromotionRuleUid)
                            {
                                Dictionary<long, string> allquantity = null;
                                var res = ProductManager.GetProductListByCombos(cpro.uId, out allquantity);
                                // Names are joined with "、" and the count comes from the first
                                // product's optionQuantity; for products A and B with
                                // optionQuantity 2 this gives "· A、B", a new line, then the
                                // localized text with 2.
                                result = "· " + string.Join("、", res.Select(o => o.name).ToArray()) + Environment.NewLine + LocalizeExtensions.Localize("· 以上项目任选") + res.FirstOrDefault()?.optionQuantity + LocalizeExtensions.Localize("个划卡一次，支持一单多选");
                            }
                        }
                    }
                }
                else
                {
                    // Items already on the product are used directly; otherwise they are loaded
                    // and stored on the product so later reads skip the query.
                    if (CurrentPassProduct.passProductItems != null && CurrentPassProduct.passProductItems.Any())
                        result = "· " + string.Join("、", CurrentPassProduct.passProductItems.Select(o => o.ProductName + "×" + o.Times).ToArray());
                    else
                    {
                        IPassProductItemRepository _iPassProductItemRepository = ObjectsContainer.GetObject<IPassProductItemRepository>(false);
                        CurrentPassProduct.passProductItems = _iPassProductItemRepository.GetPassProductByPassProductUid(CurrentPassProduct.Uid);
                        if (CurrentPassProduct.passProductItems != null && CurrentPassProduct.passProductItems.Any())
                            result = "· " + string.Join("、", CurrentPassProduct.passProductItems.Select(o => o.ProductName + "×" + o.Times).ToArray());
                        else
                        {
                            // Final fallback shows the single linked product name, or just "· "
                            // when it is not found.
                            var pro = ProductManager.GetProductByUId(CurrentPassProduct.Productuid);
                            result = "· " + pro?.name;
                        }
                    }
                    // Every non-type-1 product gets this line with a fixed choice of 1.
                    result = result + Environment.NewLine + LocalizeExtensions.Localize("· 以上项目任选1个划卡一次，支持一单多选");
                }
                return result;
            }
        }

        public string Description
        {
            get { return CurrentPassProduct.Description; }
        }

        public decimal amount;
        public decimal Amount
        {
            get { return this.amount; }
            set
            {
                this.amount = value;
                this.NotifyPropertyChanged(o => o.Amount);
            }
        }

        public string TimesInfo
        {
            get
            {
                // A TimeLimitable of 0 shows unlimited; otherwise Times is shown, for example 10
                // gives "10 次".
                return CurrentPassProduct.TimeLimitable == 0 ? LocalizeExtensions.Localize("不限次") : CurrentPassProduct.Times + LocalizeExtensions.Localize(" 次");
            }
        }

        public string UsageLimitiInfo
        {
            get {

                var usageLimitiInfo = string.Empty;

                // Types 0 to 3 are handled and any other value yields an empty string; a null
                // UsageLimitTimes is shown as 0.
                switch (CurrentPassProduct.UsageLimitType)
                {
                    case 0:
                        usageLimitiInfo = "不限制";
                        break;
                    case 1:
                        usageLimitiInfo = "每日限制使用" + (CurrentPassProduct.UsageLimitTimes ?? 0) + "次";
                        break;
                    case 2:
                        usageLimitiInfo = "每周限制使用" + (CurrentPassProduct.UsageLimitTimes ?? 0) + "次";
                        break;
                    case 3:
                        usageLimitiInfo = "每月限制使用" + (CurrentPassProduct.UsageLimitTimes ?? 0) + "次";
                        break;
                }


                return usageLimitiInfo;
            }
        }

        public string limitDateTimeInfo
        {

            get
            {
                var LimitDateTimeInfo = "";
                // Type 1 adds Durationindays to the current time on each read, and is empty
                // without it; type 2 needs both limit dates set, because .Value throws
                // InvalidOperationException on null; other types yield an empty string.
                switch (CurrentPassProduct.timeLimitType)
                {
                    case 0:
                        LimitDateTimeInfo = "永久";
                        break;
                    case 1:
                        if (CurrentPassProduct.Durationindays.HasValue)
                        {
                            LimitDateTimeInfo = "开卡至" + DateTime.Now.AddDays(CurrentPassProduct.Durationindays.Value).ToString("yyyy/MM/dd");
                        }
                        break;
                    case 2:
                        LimitDateTimeInfo = CurrentPassProduct.limitBeginDateTime.Value.ToString("yyyy/MM/dd") + "至" + CurrentPassProduct.limitEndDateTime.Value.ToString("yyyy/MM/dd");
                        break;
                }

                return LimitDateTimeInfo;
            }
        }
    }
}
