/*
 * Chooses the element list for a kitchen item row. Items whose proxy has a PackageModel use the
 * package list and group name; all other items use the default list. In package-only mode, a
 * "PackageIds" cache on args keeps only the first item for each PackageUid. That item is swapped
 * for a KictchenPackageModel, whose cart name comes from the item and falls back to the package's,
 * and later items with the same PackageUid are set to null.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.Printer.PrintDataReader.KitchenTicket;
using PosTouch.P;
using System.Collections.Generic;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    class KitchenItemElementFilter : PackageElementFilter
    {
        protected override bool AllowPocketInfo { get { return true; } }
        protected override IEnumerable<ElementBase> OnFilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance, ref string groupName)
        {
            var itemProxy = (KictchenTicketPrintItemModelProxy)instance;
            if (itemProxy.PackageModel != null)
            {
                if (IsOnlyPackageInfo)
                {
                    ///仅处理明细行的信息时加入缓存记录打印过的套餐，确保最终只显示套餐ID相同的第一个。
                    var pkgDic = args.GetCreateCacheValue<Dictionary<string, object>>("PackageIds");
                    if (pkgDic.ContainsKey(itemProxy.PackageModel.PackageUid))
                    {
                        instance = null;
                    }
                    else
                    {
                        pkgDic[itemProxy.PackageModel.PackageUid] = itemProxy.PackageModel;
                        instance = new KictchenPackageModel(itemProxy.PackageModel, itemProxy.Model.CartName ?? itemProxy.PackageModel?.CartName);
                    }
                }
                groupName = PackageName;
                return PackageList;
            }
            return DefaultList;
        }

    }
}
