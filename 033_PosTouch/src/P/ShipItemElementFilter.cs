/*
 * Routes each ship line into either the package list or the default list while a print template is
 * built. Lines with a positive package uid go to the package group. When only package info is
 * wanted, a per-build cache keeps just the first line of each package, converted into a package
 * summary model.
 */
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;

namespace PosTouch.P
{
    class ShipItemElementFilter : PackageElementFilter
    {

        protected override bool AllowPocketInfo
        {
            get { return true; }
        }
        protected override IEnumerable<ElementBase> OnFilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance, ref string groupName)
        {
            ShipItemTemp item = (ShipItemTemp)instance;
            if (item.Instance.PackageUid > 0)
            {
                if (IsOnlyPackageInfo)
                {
                    // The dictionary lives in the build's cache, so every line of this build
                    // shares it. For lines with package uid 5, 5, the first becomes a package
                    // model and the second gets a null instance.
                    var packageIds = args.GetCreateCacheValue<Dictionary<long, object>>("PackageIds");
                    if (packageIds.ContainsKey(item.Instance.PackageUid))
                    {
                        instance = null;
                    }
                    else
                    {
                        packageIds[item.Instance.PackageUid] = item.Instance.PackageCount;
                        instance = new SocketOrderPackageModel(item.Instance, item.Parent.SocketOrderPackageItems);
                    }
                }
                groupName = PackageName;
                return PackageList;
            }
            else
            {
                return DefaultList;
            }

        }
    }
}
