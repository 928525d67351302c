/*
 * An abstract template filter that sorts an item-list element's children into a default row list
 * and a package row list, and caches both until it is handed a different parent. FilterElements
 * first runs CheckInit, which rebuilds the cache only when the parent changes, and then passes
 * control to the subclass's OnFilterElements, which chooses the cached list to render. Subclasses
 * read the lists, the package name and the summary-only flag through protected properties. They
 * can extend the lists in AfterInited, which runs after each rebuild and before the new parent is
 * recorded.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Objects;

namespace PosTouch.P
{
    abstract class PackageElementFilter : ITemplateElementFilter
    {
        /// <summary>
        /// The parent the cached lists were built from. CheckInit compares the incoming parent with
        /// it using != and rebuilds only when they differ.
        /// </summary>
        private ItemListElement parent;
        /// <summary>
        /// Stays null when the parent has no RowElement children.
        /// </summary>
        private List<ElementBase> defaultList;
        /// <summary>
        /// Stays null when the parent has no nested item list named "套餐" or "套餐汇总".
        /// </summary>
        private List<ElementBase> packageList;
        /// <summary>
        /// This field and packageName are not reset on a rebuild, so a parent without a package
        /// list keeps the previous parent's values.
        /// </summary>
        private bool onlyPackageInfo;
        private string packageName;

        /// <summary>
        /// Builds a row that holds one Any placeholder wrapping a field element with the given name
        /// and a null second argument.
        /// </summary>
        private static RowElement CreateRowElement(string fieldName)
        {
            RowElement row = new RowElement();
            PlaceholderElement placeholder = new PlaceholderElement(PlaceholderType.Any);
            FieldElement field = new FieldElement(fieldName, null);

            placeholder.AddItem(field);
            row.AddItem(placeholder);

            return row;
        }

        /// <summary>
        /// AllowPocketInfo is false unless a subclass overrides it. When it is true, a "口袋信息" row
        /// is placed at the head of the list.
        /// </summary>
        private void AppendPocketElement(List<ElementBase> list)
        {
            if (AllowPocketInfo)
            {
                RowElement pocketRow = CreateRowElement("口袋信息");
                list.Add(pocketRow);
            }
        }

        private void CheckInit(ItemListElement parent)
        {
            if (this.parent != parent)
            {
                defaultList = null;
                packageList = null;

                foreach (var child in parent.Children)
                {

                    if (child is RowElement)
                    {
                        // The first row child creates the list and puts the optional pocket row
                        // and a "套餐信息" row ahead of every real row. With pocket info on, children
                        // [Row A, 套餐{Row P}, Row B] give defaultList [pocket, 套餐信息, A, B] and
                        // packageList [pocket, P].
                        if (defaultList == null)
                        {
                            defaultList = new List<ElementBase>();

                            AppendPocketElement(defaultList);

                            RowElement packageInfo = CreateRowElement("套餐信息");
                            defaultList.Add(packageInfo);
                        }

                        defaultList.Add(child);
                    }
                    else if (child is ItemListElement)
                    {
                        ItemListElement itemList = (ItemListElement)child;

                        // Nested item lists with any other name are dropped, and only RowElement
                        // children of a matching list are copied.
                        if (itemList.Name == "套餐" || itemList.Name == "套餐汇总")
                        {
                            if (packageList == null)
                            {
                                packageList = new List<ElementBase>();
                                AppendPocketElement(packageList);
                            }

                            foreach (var packageChild in itemList.Children)
                            {
                                if (packageChild is RowElement)
                                {
                                    packageList.Add(packageChild);
                                }
                            }

                            // When both names are present, the later list sets the name and the
                            // flag, while the rows of both accumulate in packageList.
                            packageName = itemList.Name;
                            onlyPackageInfo = packageName == "套餐汇总";
                        }
                    }
                }

                // Runs before the parent is recorded, so if AfterInited throws, the next call
                // rebuilds again.
                AfterInited();

                this.parent = parent;
            }
        }

        public IEnumerable<ElementBase> FilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance, ref string groupName)
        {
            CheckInit(parent);
            return OnFilterElements(args, parent, ref instance, ref groupName);
        }

        protected abstract IEnumerable<ElementBase> OnFilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance, ref string groupName);

        /// <summary>
        /// Callers that go through the interface lose whatever group name the subclass sets.
        /// </summary>
        IEnumerable<ElementBase> ITemplateElementFilter.FilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance)
        {
            string groupName = null;
            return FilterElements(args, parent, ref instance, ref groupName);
        }

        protected virtual void AfterInited()
        {

        }

        protected virtual bool AllowPocketInfo { get { return false; } }

        /// <summary>
        /// These properties return the cached list instances themselves, so anything a subclass
        /// adds in AfterInited stays in the cache until the next rebuild.
        /// </summary>
        protected List<ElementBase> DefaultList { get { return defaultList; } }
        protected List<ElementBase> PackageList { get { return packageList; } }
        protected bool IsOnlyPackageInfo { get { return onlyPackageInfo; } }
        protected string PackageName { get { return packageName; } }
    }
}
