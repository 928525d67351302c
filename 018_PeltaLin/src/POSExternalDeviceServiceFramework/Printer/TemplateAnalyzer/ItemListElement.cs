/*
 * Repeating block that renders its content once for each item of a collection looked up by Name.
 * For each item, OnBuild sets the args' current collection, index, instance and previous instance.
 * It then picks the children to build: a matching selector's children first, otherwise what the
 * list filter from TemplateFieldManager returns, otherwise its own Children. The outer collection,
 * index and previous instance are saved beforehand and restored afterwards, so lists can nest.
 */
using System.Collections;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 列表
    /// </summary>
    public class ItemListElement : ElementListBase, IWholeRowElement,IAllowSelectors,IAllowAttributeElement
    {
        private int level;
        private string name;

        private TemplateAttributeList attributeList;
        private List<SelectorElement> selectors=new List<SelectorElement>();

        public ItemListElement(int level, string name,TemplateAttributeList attributeList) {
            this.level = level;
            this.name = name;
            // A null attribute list is replaced with an empty one, so AttributeList is never null.
            if (attributeList == null) {
                attributeList = new TemplateAttributeList();
            }
            this.attributeList = attributeList;
        }
        /// <summary>
        /// 获取列表的层级数，如第一个列表为1，列表里的列表为2
        /// </summary>
        public int Level {
            get { return level; }
        }
        public string Name {
            get { return name; }
        }

        public void AddSelectorElement(SelectorElement elem) {
            if (selectors == null) {
                selectors = new List<SelectorElement>();
            }
            selectors.Add(elem);
        }
        /// <summary>
        /// The first selector, in the order added, whose Name the source reports as a selector
        /// wins. Returns null when none matches.
        /// </summary>
        public SelectorElement MatchSelector(ISelectorSource source) {
            if (selectors != null) {
                foreach (var elem in selectors) {
                    if (source.IsSelector(elem.Name)) {
                        return elem;
                    }
                }
            }
            return null;
        }

        public List<SelectorElement> Selectors {
            get { return selectors; }
        }

        public TemplateAttributeList AttributeList {
            get { return attributeList; }
        }

        /// <summary>
        /// Only whole-row elements, such as rows, tables and nested lists, can go directly inside a
        /// list.
        /// </summary>
        protected override bool AllowItem(ElementBase item) {
            return item is IWholeRowElement;
        }

        protected override void OnBuild(TemplateBuildArgs args) {
            // When the lookup yields nothing, or a value that is not IEnumerable, the whole block
            // renders nothing.
            var list = args.GetListValue(name) as IEnumerable;
            if (list != null) {
                // The outer state is saved here so a list nested inside another list can hand back
                // the enclosing iteration's values.
                var preSourceCollection = args.CurrentCollection;
                args.CurrentCollection = list;

                int preIndex = args.CurrentCollectionIndex;
                // Starting at -1 makes the first item's index 0. With three items, the indices are
                // 0, 1 and 2.
                args.CurrentCollectionIndex = -1;

                object preInstance = args.PreviousInstance;

                args.PreviousInstance = null;

                var listFilter = TemplateFieldManager.GetListFilter(args, Name);

                // This null route is matched by the PopRoute after the loop.
                args.PushRoute(null);
                foreach (var item in list) {
                    args.CurrentCollectionIndex++;
                    // For the first item, PreviousInstance takes whatever CurrentInstance held on
                    // entry. For later items, it takes the item before.
                    args.PreviousInstance = args.CurrentInstance;
                    object newSource=item;
                    args.CurrentInstance = newSource;

                    IEnumerable<ElementBase> children=null;
                    //属于多态列表加载
                    var sourceSelector = newSource as ISelectorSource;
                    // A selector match takes priority, and in that case the list filter is not
                    // consulted for this item.
                    if (sourceSelector != null) {
                        var selector = MatchSelector(sourceSelector);
                        if (selector != null) {
                            children = selector.Children;
                        }
                    }
                    if (children == null) {
                        if (listFilter != null) {
                            // The filter can replace the item through newSource. If it returns
                            // null, the list's own Children are used.
                            children = listFilter.FilterElements(args, this, ref newSource);
                        }
                        if (children == null) {
                            children = Children;
                        }
                    }
                    // A null item, or one the filter nulled out, is skipped without building
                    // anything, but it still took an index.
                    if (newSource != null) {
                        args.CurrentInstance = newSource;
                        foreach (var element in children) {
                            element.Build(args);
                        }
                    }
                }
                args.PopRoute();

                // CurrentInstance is not restored here; only the previous instance, index and
                // collection are.
                args.PreviousInstance = preInstance;

                args.CurrentCollectionIndex = preIndex;
                args.CurrentCollection = preSourceCollection;
            }
        }
    }
}
