/*
 * Sorts bill item rows into the package list or the default list while a print template is built.
 * When only package summaries are wanted, it swaps each row for a package model. It uses the
 * build's "PackageIds" cache to keep track of packages already seen. The instance and group name
 * are passed by reference, so the caller receives the replaced row and the group label along with
 * the chosen list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections.Generic;

namespace PosTouch.P
{
    internal class BillItemElementFilter : PackageElementFilter
    {
        protected override IEnumerable<ElementBase> OnFilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance, ref string groupName)
        {
            // The cast assumes the item list holds only BillItemTemp rows; any other type throws
            // InvalidCastException.
            var tit = (BillItemTemp)instance;
            if (!string.IsNullOrEmpty(tit.PackageUid))
            {
                if (IsOnlyPackageInfo)
                {
                    // The dictionary lives in the build args cache, so it is shared by every row
                    // of the same build. A package uid recorded here is treated as already
                    // printed.
                    var dic = args.GetCreateCacheValue<Dictionary<string, object>>("PackageIds");
                    if (dic.ContainsKey(tit.PackageUid))
                    {
                        // The package summary was already produced by an earlier row, so this
                        // row's instance is cleared instead of being printed again.
                        instance = null;
                    }
                    else
                    {
                        //如果是标准套餐则设置为【套餐信息】为标准套餐
                        if (tit.IsStandardPackage)
                        {
                            dic[tit.PackageUid] = tit.StandardPackage;
                            instance = new TicketStandardPackageModel(tit.StandardPackage);
                        }
                        else
                        {
                            dic[tit.PackageUid] = tit.Package;
                            instance = new TicketPackageModel(tit.Package);
                        }
                    }
                }
                // Rows with a package uid report the package group name, whatever
                // IsOnlyPackageInfo is.
                groupName = this.PackageName;
                return this.PackageList;
            }
            else
            {
                // groupName is left as the caller passed it for ordinary rows.
                return this.DefaultList;
            }
        }
    }
}
