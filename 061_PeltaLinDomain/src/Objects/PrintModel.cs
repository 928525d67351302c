/*
 * Turns a parsed print template plus a source object into a detached PrintModel tree, and lets
 * that tree be fed back to the template engine as its data source. FromTemplate runs a template
 * build whose text output IgnoreResultBuilder throws away, while ModelBuildProxy listens to the
 * engine's callbacks. The proxy records each field's formatted text and turns every pushed list
 * into an array of PrintObject items. When the model is rendered later, PrintModel and
 * PrintObjectBase answer field and list lookups from the recorded values. PrintModelElementFilter
 * then picks which child elements of a list to render for each item by its groupName.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public static class PrintModelBuilder
    {
        /// <summary>
        /// Output sink for the template build whose text is discarded; the build is run only for
        /// the proxy callbacks it triggers.
        /// </summary>
        private sealed class IgnoreResultBuilder : ITemplateResultBuilder
        {
            #region ITemplateResultBuilder Members

            public void Append(string data)
            {
                // do nothing!
            }

            #endregion
        }

        /// <summary>
        /// Keeps a stack of contexts with the root context at index 0. Field values always go to
        /// the topmost context, so a field inside a list lands on that list's current item and a
        /// field outside any list lands on the model root.
        /// </summary>
        private class ModelBuildProxy : ITemplateElementBuildProxy
        {
            private interface IModelContext
            {
                void SetFieldValue(string fieldName, string value, PrintObject[] listValue);
            }

            /// <summary>
            /// Wraps the single PrintModel that becomes the result. It has no items, so every field
            /// it receives, including finished lists, becomes a top-level field.
            /// </summary>
            private class RootContext : IModelContext
            {
                private ObjectBuilder rootBuilder;

                public RootContext()
                {
                    rootBuilder = new ObjectBuilder(new PrintModel());
                }

                #region IModelContext Members

                public void SetFieldValue(string fieldName, string value, PrintObject[] listValue)
                {
                    rootBuilder.SetFieldValue(fieldName, value, listValue);
                }

                #endregion

                public PrintModel Build()
                {
                    return (PrintModel)rootBuilder.Build();
                }
            }

            /// <summary>
            /// Collects the items of one template list. Fields go into a builder that is created
            /// lazily on first use and closed into the list by ResetCurrent, so an item that
            /// receives neither a field nor a group name is never added.
            /// </summary>
            private class ListContext : IModelContext
            {
                private string name;
                private List<PrintObject> list;
                private ObjectBuilder currentBuilder;

                public ListContext(string name)
                {
                    this.name = name;

                    list = new List<PrintObject>();
                }

                public string Name
                {
                    get
                    {
                        return name;
                    }
                }

                private void CheckCurrent()
                {
                    if (currentBuilder == null)
                        currentBuilder = new ObjectBuilder(new PrintObject());
                }

                /// <summary>
                /// Called when the engine moves to the next instance and from Build. With no open
                /// builder it does nothing, so a call before the first item adds nothing.
                /// </summary>
                public void ResetCurrent()
                {
                    if (currentBuilder != null)
                    {
                        PrintObject po = (PrintObject)currentBuilder.Build();
                        list.Add(po);

                        currentBuilder = null;
                    }
                }

                #region IModelContext Members

                public void SetFieldValue(string fieldName, string value, PrintObject[] listValue)
                {
                    CheckCurrent();
                    currentBuilder.SetFieldValue(fieldName, value, listValue);
                }

                public void SetCurrentGroupName(string groupName)
                {
                    CheckCurrent();
                    currentBuilder.SetCurrentGroupName(groupName);
                }

                #endregion

                /// <summary>
                /// Flushes the last open item before returning; otherwise the final instance of the
                /// list would be lost. Example: fields a and b, an instance change, then a and b
                /// again give two PrintObjects.
                /// </summary>
                public PrintObject[] Build()
                {
                    ResetCurrent();
                    return list.ToArray();
                }
            }

            /// <summary>
            /// Collects fields in arrival order and writes them to the wrapped instance only in
            /// Build. Repeated names are all kept in the array, and later lookups resolve them to
            /// the last one.
            /// </summary>
            private class ObjectBuilder
            {
                private readonly PrintObjectBase instance;
                private List<PrintFieldValue> currentFields;

                public ObjectBuilder(PrintObjectBase instance)
                {
                    this.instance = instance;

                    currentFields = new List<PrintFieldValue>();
                }

                public void SetFieldValue(string fieldName, string value, PrintObject[] listValue)
                {
                    currentFields.Add(new PrintFieldValue
                    {
                        field = fieldName,
                        value = value,
                        listValue = listValue
                    });
                }

                public void SetCurrentGroupName(string groupName)
                {
                    // Only list items carry a group name; on the root PrintModel the call is
                    // ignored.
                    PrintObject po = instance as PrintObject;
                    if (po != null)
                        po.groupName = groupName;
                }

                public PrintObjectBase Build()
                {
                    instance.fields = currentFields.ToArray();

                    return instance;
                }
            }

            private RootContext root;
            private List<IModelContext> contextList = new List<IModelContext>();

            public ModelBuildProxy(object rootSource)
            {
                root = new RootContext();
                contextList = new List<IModelContext> { root };
            }

            /// <summary>
            /// Top of the stack; it is never empty because PopContext leaves the root in place.
            /// </summary>
            private IModelContext CurrentContext
            {
                get
                {
                    return contextList[contextList.Count - 1];
                }
            }

            private void PushContext(string groupName)
            {
                contextList.Add(new ListContext(groupName));
            }

            /// <summary>
            /// Removes the top list context and stores its built items as a field named after the
            /// list, with a null value, on the context now on top. That context is the enclosing
            /// list's current item or the root. The Count &gt; 1 guard keeps the root, so an extra
            /// pop is ignored.
            /// </summary>
            private void PopContext()
            {
                if (contextList.Count > 1)
                {
                    IModelContext ctxt = contextList[contextList.Count - 1];
                    contextList.RemoveAt(contextList.Count - 1);
                    ListContext l = ctxt as ListContext;
                    if (l != null)
                        CurrentContext.SetFieldValue(l.Name, null, l.Build());
                }
            }

            #region ITemplateElementBuildProxy Members

            public void AfterBuildElement(TemplateBuildArgs args)
            {
                // do nothing!
            }

            /// <summary>
            /// Records the text the engine formats for each FieldElement into the current context;
            /// other elements are not recorded. Both branches return true.
            /// </summary>
            public bool BeforeBuildElement(TemplateBuildArgs args)
            {
                FieldElement field = args.CurrentElement as FieldElement;
                if (field != null)
                {
                    CurrentContext.SetFieldValue(field.Name, args.FormatFieldValue(field), null);

                    return true;
                }
                else
                    return true;
            }

            /// <summary>
            /// Closes the current item of the innermost list and, if a group name is given, starts
            /// the next item tagged with it. Outside a list this is ignored.
            /// </summary>
            public void OnChangeInstance(TemplateBuildArgs args, string groupName)
            {
                ListContext ctxt = CurrentContext as ListContext;
                if (ctxt != null)
                {
                    ctxt.ResetCurrent();
                    if (groupName != null)
                        ctxt.SetCurrentGroupName(groupName);
                }
            }

            public void OnPopInstance(TemplateBuildArgs args, object oldInstance)
            {
                PopContext();
            }

            /// <summary>
            /// Each list the engine enters opens a new ListContext named listName, which the
            /// matching OnPopInstance closes.
            /// </summary>
            public void OnPushInstance(TemplateBuildArgs args, string listName)
            {
                PushContext(listName);
            }

            #endregion

            public PrintModel Build()
            {
                return root.Build();
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null or empty template or a null source. Parse must
        /// run before Build, and printer is passed to the engine as given, null included. The
        /// returned model holds formatted strings, not the source objects.
        /// </summary>
        public static PrintModel FromTemplate(string template, object source, IPrintAdapter printer = null)
        {
            if (string.IsNullOrEmpty(template))
                throw new ArgumentNullException("template");

            if (source == null)
                throw new ArgumentNullException("source");

            TemplateTagParser parser = new TemplateTagParser();
            parser.Parse(template);

            ModelBuildProxy proxy = new ModelBuildProxy(source);

            parser.Build(printer,
                source,
                new IgnoreResultBuilder(),
                proxy);

            // Only lists closed through OnPopInstance have been attached to the root by this
            // point.
            return proxy.Build();
        }
    }

    /// <summary>
    /// Root of a built model. It re-implements ITemplateInstance, so engine calls through that
    /// interface on a PrintModel use the explicit members below rather than those of
    /// PrintObjectBase.
    /// </summary>
    public class PrintModel : PrintObjectBase, ITemplateInstance
    {
        /// <summary>
        /// A missing field, or one holding a list, yields an empty string, because list fields
        /// store a null value.
        /// </summary>
        string ITemplateInstance.GetFieldValue(TemplateBuildArgs args, string field)
        {
            PrintFieldValue f = GetFieldValue(field);
            if (f == null || f.value == null)
                return string.Empty;
            else
                return f.value.ToString();
        }

        public string imageUrlTemplate { get; set; }

        /// <summary>
        /// Like the explicit GetListValue below, but it expands only items that have a non-empty
        /// group name, have children, and whose group is not a named section of the current list
        /// element.
        /// </summary>
        protected override System.Collections.IEnumerable OnGetListValue(TemplateBuildArgs args, string field)
        {
            if (field == null)
                field = string.Empty;
            PrintFieldValue pf = GetFieldValue(field);
            if (pf == null)
                return null;

            PrintObject[] list = pf.listValue;
            if (list == null || list.Length == 0)
                return list;

            ItemListElement ele = args.CurrentElement as ItemListElement;
            if (ele == null)
                return list;

            Dictionary<string, ItemListElement> groups = new Dictionary<string, ItemListElement>();
            foreach (ElementBase e in ele.Children)
            {
                ItemListElement p = e as ItemListElement;
                if (p != null)
                    groups[p.Name] = p;
            }

            List<PrintObject> groupedList = null;
            for (int i = 0; i < list.Length; i++)
            {
                PrintObject po = list[i];
                // Example: with sections "drink" and "food" under the element, an item grouped
                // "set" with children expands, while an item grouped "drink" stays for the filter
                // to render.
                bool expand = !string.IsNullOrEmpty(po.groupName) && po.children != null && !groups.ContainsKey(po.groupName);
                if (expand)
                {
                    if (groupedList == null)
                        groupedList = new List<PrintObject>(list.Take(i));

                    for (int j = 0; j < po.children.Length; j++)
                    {
                        PrintObject child = po.children[j];
                        if (j == 0)
                        {
                            PrintObject bookmark = new PrintObject();
                            child.CopyTo(bookmark);

                            // Parent fields come first and the child's follow, so on a name clash
                            // the lookup returns the child's value.
                            List<PrintFieldValue> fields = new List<PrintFieldValue>(po.fields);
                            fields.AddRange(bookmark.fields);
                            bookmark.fields = fields.ToArray();

                            child = bookmark;
                        }
                        groupedList.Add(child);
                    }
                }
                else if (groupedList != null)
                    groupedList.Add(po);
            }

            if (groupedList != null)
                return groupedList;
            return list;
        }

        /// <summary>
        /// Returns the list stored under field, replacing any item that has children by those
        /// children when the item has no group name or its group is not a named ItemListElement
        /// under the current element. Items with a matching section stay, and the filter later
        /// renders them with that section.
        /// </summary>
        System.Collections.IEnumerable ITemplateInstance.GetListValue(TemplateBuildArgs args, string field)
        {
            if (field == null)
                field = string.Empty;
            PrintFieldValue pf = GetFieldValue(field);
            if (pf != null)
            {
                PrintObject[] list = pf.listValue;
                if (list != null && list.Length > 0)
                {
                    ItemListElement ele = args.CurrentElement as ItemListElement;
                    if (ele != null)
                    {
                        // Section names are matched case-sensitively here, while
                        // PrintModelElementFilter matches them ignoring case.
                        Dictionary<string, ItemListElement> groups = new Dictionary<string, ItemListElement>();
                        foreach (ElementBase e in ele.Children)
                        {
                            ItemListElement p = e as ItemListElement;
                            if (p != null)
                                groups[p.Name] = p;
                        }

                        int count = list.Length;
                        List<PrintObject> groupedList = null;
                        for (int i = 0; i < count; i++)
                        {
                            PrintObject po = list[i];
                            bool replaced = false;
                            if (po.children != null && (string.IsNullOrEmpty(po.groupName) || !groups.ContainsKey(po.groupName)))
                            {
                                if (groupedList == null)
                                {
                                    groupedList = new List<PrintObject>();
                                    for (int j = 0; j < i; j++)
                                        groupedList.Add(list[j]);
                                }

                                int childrenCount = po.children.Length;
                                for (int j = 0; j < childrenCount; j++)
                                {
                                    PrintObject child = po.children[j];
                                    // The first child is replaced by a copy whose fields are the
                                    // parent's followed by the child's, so the parent's fields
                                    // print with the first child without changing the stored
                                    // child. Lookups keep the last duplicate, so the child wins a
                                    // clash: parent table=5 with child name=Tea, table=7 reads
                                    // back as table 7 and name Tea.
                                    if (j == 0)
                                    {
                                        PrintObject bookmark = new PrintObject();
                                        child.CopyTo(bookmark);

                                        List<PrintFieldValue> fields = new List<PrintFieldValue>();
                                        if (po.fields != null && po.fields.Length > 0)
                                            fields.AddRange(po.fields);
                                        if (bookmark.fields != null && bookmark.fields.Length > 0)
                                            fields.AddRange(bookmark.fields);
                                        // The fields are replaced after CopyTo cleared the lookup
                                        // cache and before any lookup, so the cache is built from
                                        // the merged array.
                                        bookmark.fields = fields.ToArray();

                                        child = bookmark;
                                    }
                                    groupedList.Add(child);
                                }
                                replaced = true;
                            }

                            if (groupedList != null && !replaced)
                                groupedList.Add(po);
                        }

                        if (groupedList != null)
                            return groupedList;
                    }
                }
                // Reached with the original array when the list is empty, the current element is
                // not an ItemListElement, or nothing was expanded. A missing field returns null.
                return list;
            }
            else
                return null;
        }

        /// <summary>
        /// A fresh filter per call, so its per-parent cache lasts only for the list being rendered.
        /// </summary>
        ITemplateElementFilter ITemplateInstance.GetListFilter(TemplateBuildArgs args, string field)
        {
            return new PrintModelElementFilter();
        }
    }

    /// <summary>
    /// Holds an object's recorded fields and serves them to the engine through overridable hooks.
    /// </summary>
    public class PrintObjectBase : ITemplateInstance
    {
        private Dictionary<string, PrintFieldValue> dicFields;

        public PrintFieldValue[] fields { get; set; }

        /// <summary>
        /// Builds a case-insensitive name lookup on the first call and reuses it afterwards. A null
        /// name, stored or requested, counts as the empty string, and a repeated name resolves to
        /// its last entry. With no fields it returns null without building the cache.
        /// </summary>
        public PrintFieldValue GetFieldValue(string field)
        {
            if (fields == null || fields.Length == 0)
                return null;

            if (dicFields == null)
            {
                Dictionary<string, PrintFieldValue> dic = new Dictionary<string, PrintFieldValue>(StringComparer.OrdinalIgnoreCase);
                foreach (PrintFieldValue field2 in fields)
                {
                    string key = field2.field;
                    if (key == null)
                        key = string.Empty;
                    dic[key] = field2;
                }
                dicFields = dic;
            }

            if (field == null)
                field = string.Empty;

            PrintFieldValue pf;
            dicFields.TryGetValue(field, out pf);
            return pf;
        }

        /// <summary>
        /// Shares the same fields array with other rather than copying it, and clears other's
        /// cached lookup so that it is rebuilt from that array.
        /// </summary>
        public virtual void CopyTo(PrintObjectBase other)
        {
            other.fields = this.fields;
            other.dicFields = null;
        }

        /// <summary>
        /// Missing fields and null values, which include list fields, render as an empty string.
        /// </summary>
        protected virtual string OnFormatFieldValue(TemplateBuildArgs args,string field)
        {
            PrintFieldValue f = GetFieldValue(field);
            if (f == null || f.value == null)
                return string.Empty;
            else
                return f.value.ToString();
        }


        protected virtual System.Collections.IEnumerable OnGetListValue(TemplateBuildArgs args, string field)
        {
            PrintFieldValue pf = GetFieldValue(field);
            if (pf != null)
                return pf.listValue;
            else
                return null;
        }


        protected virtual ITemplateElementFilter OnGetListFilter(TemplateBuildArgs args, string field)
        {
            return new PrintModelElementFilter();
        }

        #region ITemplateInstance Members

        string ITemplateInstance.GetFieldValue(TemplateBuildArgs args, string field)
        {
            return OnFormatFieldValue(args, field);
        }

        System.Collections.IEnumerable ITemplateInstance.GetListValue(TemplateBuildArgs args, string field)
        {
            return OnGetListValue(args, field);
        }

        ITemplateElementFilter ITemplateInstance.GetListFilter(TemplateBuildArgs args, string field)
        {
            return OnGetListFilter(args, field);
        }

        #endregion
    }

    /// <summary>
    /// A list item. groupName selects which named section of the list element renders it, and
    /// children are items that PrintModel's list lookup can splice in place of this one.
    /// </summary>
    public class PrintObject : PrintObjectBase
    {
        public string groupName { get; set; }
        public PrintObject[] children { get; set; }

        /// <summary>
        /// Copies the group name and the children reference as well as the shared fields.
        /// </summary>
        public override void CopyTo(PrintObjectBase other)
        {
            base.CopyTo(other);

            PrintObject po = other as PrintObject;
            if (po != null)
            {
                po.groupName = groupName;
                po.children = children;
            }
        }
    }

    /// <summary>
    /// Carries either a formatted scalar in value or nested items in listValue; the builder sets
    /// the other one to null.
    /// </summary>
    public class PrintFieldValue
    {
        public string field { get; set; }
        public object value { get; set; }
        public PrintObject[] listValue { get; set; }
    }

    /// <summary>
    /// Chooses which child elements of a list element render each item: the item's group section
    /// when one matches, otherwise the default elements.
    /// </summary>
    internal class PrintModelElementFilter : ITemplateElementFilter
    {
        private ItemListElement parent;
        private List<ElementBase> defaultElementList;
        private Dictionary<string, List<ElementBase>> dicElementList;

        /// <summary>
        /// Rebuilds its cache only when a different parent element is passed. Direct RowElement
        /// children and the children of unnamed ItemListElements form the default set. Named
        /// ItemListElements give per-name sets, merged when a name repeats and matched ignoring
        /// case. Other element kinds are skipped.
        /// </summary>
        private void CheckInited(ItemListElement p)
        {
            if (this.parent != p)
            {
                defaultElementList = new List<ElementBase>();
                dicElementList = new Dictionary<string, List<ElementBase>>(StringComparer.OrdinalIgnoreCase);

                foreach (ElementBase e in p.Children)
                {
                    if (e is RowElement)
                        defaultElementList.Add(e);
                    else if (e is ItemListElement)
                    {
                        ItemListElement e2 = (ItemListElement)e;
                        if (string.IsNullOrEmpty(e2.Name))
                            defaultElementList.AddRange(e2.Children);
                        else
                        {
                            List<ElementBase> l;
                            if (!dicElementList.TryGetValue(e2.Name, out l))
                                dicElementList[e2.Name] = l = new List<ElementBase>();
                            l.AddRange(e2.Children);
                        }
                    }
                }
                this.parent = p;
            }
        }

        #region ITemplateElementFilter Members

        /// <summary>
        /// instance is left as it is. An item without a group name, or whose group has no section,
        /// gets the default set.
        /// </summary>
        public IEnumerable<ElementBase> FilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance)
        {
            CheckInited(parent);
            PrintObject bookmark = instance as PrintObject;
            List<ElementBase> l;
            if( bookmark != null && !string.IsNullOrEmpty( bookmark.groupName) && dicElementList.TryGetValue(bookmark.groupName, out l))
                return l;
            else
                return defaultElementList;
        }

        #endregion
    }
}
