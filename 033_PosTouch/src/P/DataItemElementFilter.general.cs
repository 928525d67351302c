/*
 * Sorts each item row of a ticket template into either the default element list or the package
 * element list. In package-only mode it also collapses all items of one package into a single
 * package model. AfterInited runs once to extend the default list. OnFilterElements then runs per
 * item, sharing a "PackageIds" dictionary cached in the build arguments. That cache lets later
 * items of an already-seen package be recognised across calls within the same build.
 */
#pragma warning disable 1591
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Objects;

namespace PosTouch.P
{
    internal class DataItemElementFilter : PackageElementFilter
    {
        protected override bool AllowPocketInfo
        {
            get { return true; }
        }

        protected override void AfterInited()
        {
            base.AfterInited();
            // The tare-weight row is appended only for this trade edition, after the base setup
            // has built DefaultList; a template with no direct row gets none.
            if (SecondIndustryVersion.SydaVo == PeltaLin.Domain.Objects.PosClientContext.SecondIndustryVersion && DefaultList != null)
            {
                RowElement row = new RowElement();
                TextElement text = new TextElement("    去包装重量:");
                FieldElement field = new FieldElement("去包装重量", null);
                PlaceholderElement placeHolder = new PlaceholderElement(PlaceholderType.Block);

                placeHolder.AddItem(text);
                placeHolder.AddItem(field);

                row.AddItem(placeHolder);
                DefaultList.Add(row);
            }
        }

        /// <summary>
        /// The instance must be a DataItemTemp, or the cast throws; a null or empty PackageUid
        /// sends the row to DefaultList unchanged.
        /// </summary>
        protected override IEnumerable<ElementBase> OnFilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance, ref string groupName)
        {
            DataItemTemp item = (DataItemTemp)instance;

            if (!string.IsNullOrEmpty(item.PackageUid))
            {
                if (IsOnlyPackageInfo)
                {
                    // GetCreateCacheValue returns the dictionary shared by every item in this
                    // build, so membership reflects packages already emitted by earlier rows.
                    Dictionary<string, object> packageIds = args.GetCreateCacheValue<Dictionary<string, object>>("PackageIds");
                    if (packageIds.ContainsKey(item.PackageUid))
                    {
                        // A repeated package gets a null instance, so only the first item of each
                        // package carries the package model.
                        instance = null;
                    }
                    else if (item.IsStandardPackage)
                    {
                        // Standard packages are recorded and wrapped from StandardPackage, others
                        // from Package; both are keyed by the same PackageUid.
                        packageIds[item.PackageUid] = item.StandardPackage;
                        instance = new TicketStandardPackageModel(item.StandardPackage);
                    }
                    else
                    {
                        packageIds[item.PackageUid] = item.Package;
                        instance = new TicketPackageModel(item.Package);
                    }
                }
                // Package-bound items go to PackageList under PackageName whether or not
                // IsOnlyPackageInfo is set; only the instance replacement depends on it.
                groupName = PackageName;
                return this.PackageList;
            }
            return DefaultList;
        }
    }
    
}
#pragma warning restore 1591
