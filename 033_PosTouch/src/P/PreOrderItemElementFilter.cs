/*
 * Decides, while a pre-order ticket's item list is split for printing, whether each item goes to
 * the package sublist or the default list. Items with a package uid go to the package list. When
 * IsOnlyPackageInfo is set, the first item of each package has its instance swapped for a package
 * print model, and its uid is recorded in a cache kept on the build arguments. Later items of the
 * same package have their instance nulled, so the package prints once per build.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;

namespace PosTouch.P
{
    /// <summary>
    /// 预点单下单数据源分割,套餐打印需要在元素开始多做一个工作，需要打印套餐详细
    /// </summary>
    class PreOrderItemElementFilter : PackageElementFilter
    {
        //修改打印,此处先统计套餐信息
        protected override IEnumerable<ElementBase> OnFilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance, ref string groupName)
        {
            var model = ((PreOrderItemTemp) instance);
            if (!string.IsNullOrEmpty(model.PackageUid))
            {
                if (IsOnlyPackageInfo)
                {
                    // The "PackageIds" dictionary lives on args, so it is shared by every item
                    // processed in the same template build and keyed by PackageUid.
                    var caches = args.GetCreateCacheValue<Dictionary<string, object>>("PackageIds");
                    if (caches.ContainsKey(model.PackageUid))
                    {
                        instance = null; //此句一定要加，否则会多打印一次套餐项目
                    }
                    else
                    {
                        // A standard package takes priority: if StandardPackage is set the
                        // standard package model is used, and Package is ignored for this item.
                        if (model.IsStandardPackage)
                        {
                            caches[model.PackageUid] = model.StandardPackage;
                            instance = new TicketStandardPackageModel(model.StandardPackage, null);
                        }
                        else
                        {
                            caches[model.PackageUid] = model.Package;
                            instance = new TicketPackageModel(model.Package);
                        }
                    }
                }
                // Package items are routed to the package list under PackageName whether or not
                // their instance was replaced or nulled above.
                groupName = PackageName;
                return PackageList;
            }
            return DefaultList;
        }
    }
}
