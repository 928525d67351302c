/*
 * Container node that holds an ordered list of child elements. Each subclass decides through
 * AllowItem which kinds of child it accepts. Children gives a lazily created read-only view of
 * that same list. ForeachChildren and AnyChildren walk the whole subtree depth-first. OnBuild
 * builds the direct children in insertion order, and nested containers recurse through their own
 * Build.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public abstract class ElementListBase : ElementBase
    {
        protected abstract bool AllowItem(ElementBase item);

        public void AddItem(ElementBase item) {
            // A rejected item is dropped without any error, and its Parent stays unchanged. Only
            // accepted items are linked back to this container.
            if (AllowItem(item)) {
                children.Add(item);
                item.Parent = this;
            } 
        }
        /// <summary>
        /// Returns null when the list is empty.
        /// </summary>
        internal ElementBase LastItem {
            get {
                if (children.Count > 0) {
                    return children[children.Count - 1];
                }
                return null;
            }
        }

        public ReadOnlyCollection<ElementBase> Children {
            get {
                var child = readOnlyChildren;
                if (child == null) {
                    // CompareExchange stores a wrapper only if none is stored yet, so concurrent
                    // callers all end up with the same instance. The wrapper is a view over the
                    // live list, so items added later still show through it.
                    Interlocked.CompareExchange(ref readOnlyChildren, children.AsReadOnly(), null);
                    child = readOnlyChildren;
                }
                return child;
            }
        }
        /// <summary>
        /// Visits in pre-order: each child comes before its own descendants. For a root holding row
        /// R with text T, followed by feed F, the order is R, T, F.
        /// </summary>
        static void QueryChildren(Action<ElementBase> action, ElementListBase list) {
            foreach (var child in list.Children) {
                action(child);
                var childList = child as ElementListBase;
                if (childList != null) {
                    QueryChildren(action, childList);
                }
            }
        }
        public void ForeachChildren(Action<ElementBase> action) {
            if (action == null) {
                throw new ArgumentNullException("action");
            }
            QueryChildren(action, this);
        }
        /// <summary>
        /// Stops at the first match, including a match found deep inside a nested container.
        /// Returns false for an empty subtree.
        /// </summary>
        static bool AnyChildren(Func<ElementBase, bool> func, ElementListBase list) {
            bool has = false;
            foreach (var child in list.Children) {
                if (func(child)) {
                    has = true;
                    break;
                }
                var childList = child as ElementListBase;
                if (childList != null && AnyChildren(func, childList)) {
                    has = true;
                    break;
                }
            }
            return has;
        }
        public bool AnyChildren(Func<ElementBase, bool> func) {
            if (func == null) {
                throw new ArgumentNullException("func");
            }
            return AnyChildren(func, this);
        }
        protected override void OnBuild(TemplateBuildArgs args) {
            foreach (var element in children) {
                element.Build(args);
            }
        }

        private List<ElementBase> children = new List<ElementBase>();
        private ReadOnlyCollection<ElementBase> readOnlyChildren;
    }
}
