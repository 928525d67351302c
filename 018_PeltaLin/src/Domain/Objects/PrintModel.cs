/*
 * Supplies print data to the template analyzer as trees of named field values and decides which
 * template rows render each list item. PrintObjectBase answers field and list lookups from its
 * fields array. PrintModel, the root, also regroups list items by their group strategies and by
 * the named item lists present in the current template element. PrintModelElementFilter then
 * receives each item and returns the template elements registered under the item's groupName, or
 * else the default rows. The groupName written during regrouping is the state that links these two
 * steps.
 */
namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
    
    /// <summary>
    /// Re-declares ITemplateInstance, so interface calls on a PrintModel reach the explicit members
    /// below rather than the base versions; both of its list paths go through DoGetListValue.
    /// </summary>
    public class PrintModel:PrintObjectBase,ITemplateInstance
    {
        public string imageUrlTemplate { get; set; }
        protected override System.Collections.IEnumerable OnGetListValue(PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateBuildArgs args, string field)
        {
            return DoGetListValue(args, field);
        }

        /// <summary>
        /// Ignores format and returns the field's value as text, or an empty string when the field
        /// or its value is missing.
        /// </summary>
        string ITemplateInstance.FormatFieldValue(TemplateBuildArgs args, string field, string format)
        {
            var value = GetFieldValue(field);
            return value != null && value.value != null ? value.value.ToString() : string.Empty;
        }
        /// <summary>
        /// Returns the first strategy whose group name matches a named item list of the current
        /// template element. If none matches, it falls back to the first strategy marked
        /// enableIfNotExist, and otherwise returns null. Example: strategies [A with
        /// enableIfNotExist, B] against a template holding only a list named B return B, because a
        /// match wins even after a fallback was seen; with neither list present they return A.
        /// </summary>
        private PrintGroupStrategy FilterGroupStrategy(Dictionary<string, ItemListElement> dicGroupElems,PrintGroupStrategy[] strategies)
        {
            if (strategies == null || strategies.Length == 0)
                return null;
            PrintGroupStrategy notExist = null;
            foreach(var st in strategies)
            {
                if (dicGroupElems.ContainsKey(st.groupName))
                    return st;
                if (notExist == null && st.enableIfNotExist)
                    notExist = st;
            }
            return notExist;
        }
        /// <summary>
        /// Returns the list stored under field. The list is regrouped when the current element is
        /// an item list and some child carries strategies; otherwise the stored array is returned
        /// as is, and null comes back when the field is absent. Example: children [P, Q, R] where Q
        /// expands into group G with children [x, y], and the template has a list named G, yield
        /// [P, x', y, R]. Here x' is a copy of x with Q's fields ahead of its own, and x' and y are
        /// tagged G.
        /// </summary>
        private System.Collections.IEnumerable DoGetListValue(TemplateBuildArgs args, string field)
        {
            if (field == null)
                field = string.Empty;
            var value = GetFieldValue(field);
            if (value != null)
            {                
                var children = value.listValue;
                if(children!=null && children.Length>0)
                {
                    var elem = args.CurrentElement as ItemListElement;
                    if(elem!=null)//filter children
                    {
                        // Maps each named child item list to itself; a later list with the same
                        // name replaces an earlier one, and matching here is case-sensitive.
                        var dicGroup = new Dictionary<string, ItemListElement>();
                        foreach(var obj in elem.Children)
                        {
                            var e = obj as ItemListElement;
                            if (e != null && e.Name != null)
                                dicGroup[e.Name] = e;
                        }
                        int length = children.Length;
                        // Stays null until the first child with strategies appears, so a list
                        // without grouping is returned as the original array with no copying.
                        List<PrintObject> groupped = null;
                        for(int i=0;i<length;i++)
                        {
                            var child=children[i];
                            if(child.groupStrategies!=null && child.groupStrategies.Length>0)
                            {
                                // The children already passed are copied in first, so the output
                                // keeps the original order.
                                if (groupped == null)
                                {
                                    groupped = new List<PrintObject>();
                                    for (int j = 0; j < i; j++)
                                        groupped.Add(children[j]);
                                }
                                var strategy = FilterGroupStrategy(dicGroup, child.groupStrategies);
                                // A child whose strategies yield no strategy is left out of the
                                // output entirely.
                                if(strategy!=null)
                                {
                                    if(strategy.isExpandChildren)
                                    {
                                        // An expanding child is replaced in place by its own
                                        // children; with no children it contributes nothing.
                                        for (int k = 0, kmax = child.children != null ? child.children.Length : 0; k < kmax;k++)
                                        {
                                            var realChild = child.children[k];
                                            // Only the first expanded child is copied, so the
                                            // parent's fields are merged into that copy without
                                            // altering the shared child. Because field lookup
                                            // keeps the last entry per name, the child's own field
                                            // wins over a parent field of the same name.
                                            if (k == 0)
                                            {
                                                var nchild = new PrintObject();
                                                realChild.CopyTo(nchild);
                                                var xfields = new List<PrintFieldValue>();
                                                if (child.fields != null && child.fields.Length > 0)
                                                    xfields.AddRange(child.fields);
                                                if (nchild.fields != null && nchild.fields.Length > 0)
                                                    xfields.AddRange(nchild.fields);
                                                nchild.fields = xfields.ToArray();
                                                realChild = nchild;
                                            }
                                            // Later expanded children, and non-expanded children
                                            // in the branch below, are tagged in place, so the
                                            // group name is written onto the objects held in the
                                            // source list.
                                            realChild.groupName = strategy.groupName;
                                            groupped.Add(realChild);
                                        }
                                    }
                                    else
                                    {
                                        child.groupName = strategy.groupName;
                                        groupped.Add(child);
                                    }
                                }
                            }
                            else
                            {
                                // Once regrouping has started, children without strategies pass
                                // through unchanged; earlier ones are back-filled when the list is
                                // created.
                                if (groupped != null)
                                    groupped.Add(child);
                            }
                        }
                        if (groupped != null)
                            return groupped;
                    }
                }
                // Also reached when the current element is not an item list, in which case no
                // grouping is applied.
                return children;
            }
            return null;
        }

        System.Collections.IEnumerable ITemplateInstance.GetListValue(TemplateBuildArgs args, string field)
        {
            return DoGetListValue(args, field);
        }
        ITemplateElementFilter ITemplateInstance.GetListFilter(TemplateBuildArgs args, string field)
        {
            return new PrintModelElementFilter();
        }
    }

    /// <summary>
    /// Base for printable objects: it implements ITemplateInstance explicitly and forwards each
    /// call to a protected virtual hook that subclasses override.
    /// </summary>
    public class PrintObjectBase:ITemplateInstance
    {
        /// <summary>
        /// Case-insensitive lookup cache over fields, built on the first GetFieldValue call and
        /// cleared on the receiving object by CopyTo.
        /// </summary>
        private Dictionary<string, PrintFieldValue> dicFields = null;
        public PrintFieldValue[] fields { get; set; }
        /// <summary>
        /// Returns null when there are no fields or no match; a null field name is looked up as the
        /// empty string, which matches fields whose own name is null.
        /// </summary>
        public PrintFieldValue GetFieldValue(string field)
        {
            if (fields == null||fields.Length==0)
                return null;
            if (dicFields == null)
            {
                var dic = new Dictionary<string, PrintFieldValue>(StringComparer.OrdinalIgnoreCase);
                // When two fields share a name ignoring case, the later one overwrites the
                // earlier, so the last one wins.
                foreach (var f in fields)
                {
                    var key = f.field;
                    if (key == null)
                        key = string.Empty;
                    dic[key] = f;
                }
                dicFields=dic;
            }
            if (field == null)
                field = string.Empty;
            PrintFieldValue value;
            dicFields.TryGetValue(field, out value);

            return value as PrintFieldValue;
        }

        /// <summary>
        /// Shares the same fields array reference rather than copying its elements, and resets the
        /// target's cache so its next lookup rebuilds from that array.
        /// </summary>
        public virtual void CopyTo(PrintObjectBase other)
        {
            other.fields = this.fields;
            other.dicFields = null;
        }

        protected virtual string OnFormatFieldValue(TemplateBuildArgs args, string field, string format)
        {
            var value = GetFieldValue(field);
            return value != null && value.value != null ? value.value.ToString() : string.Empty;
        }

        /// <summary>
        /// A plain list lookup with no grouping: it returns the field's listValue as stored, or
        /// null when the field is missing.
        /// </summary>
        protected virtual System.Collections.IEnumerable OnGetListValue(TemplateBuildArgs args, string field)
        {
            var value = GetFieldValue(field);
            if (value != null)
                return value.listValue as PrintObject[];
            return null;
        }
        protected virtual ITemplateElementFilter OnGetListFilter(TemplateBuildArgs args, string field)
        {
            return new PrintModelElementFilter();
        }

        string ITemplateInstance.FormatFieldValue(TemplateBuildArgs args, string field, string format)
        {
            return OnFormatFieldValue(args,field,format);
        }

        System.Collections.IEnumerable ITemplateInstance.GetListValue(TemplateBuildArgs args, string field)
        {
            return OnGetListValue(args, field);
        }

        ITemplateElementFilter ITemplateInstance.GetListFilter(TemplateBuildArgs args, string field)
        {
            return OnGetListFilter(args,field);
        }
    }
    /// <summary>
    /// An item in the print tree. Its groupName selects template rows in PrintModelElementFilter,
    /// its groupStrategies drive regrouping in PrintModel, and its children are spliced in when a
    /// strategy expands it.
    /// </summary>
    public class PrintObject : PrintObjectBase
    {
        public string groupName {get;set;}
        public PrintGroupStrategy[] groupStrategies { get; set; }
        public PrintObject[] children { get; set; }

        /// <summary>
        /// Copies groupName and the children array reference onto another PrintObject;
        /// groupStrategies are not copied, so a copy made during expansion carries no strategies.
        /// </summary>
        public override void CopyTo(PrintObjectBase other)
        {
            base.CopyTo(other);
            var po=other as PrintObject;
            if(po!=null)
            {
                po.groupName = this.groupName;
                po.children=this.children;
            }
        }
    }
    /// <summary>
    /// isExpandChildren replaces the item with its children; enableIfNotExist lets the strategy
    /// apply even when the template has no list with its groupName.
    /// </summary>
    public class PrintGroupStrategy
    {
        public string groupName { get; set; }
        public bool isExpandChildren { get; set; }
        public bool enableIfNotExist { get; set; }
    }

    /// <summary>
    /// value holds a scalar used for formatting, while listValue holds nested items used for list
    /// lookups.
    /// </summary>
    public class PrintFieldValue
    {
        public string field { get; set; }
        public object value { get; set; }
        public PrintObject[] listValue { get; set; }
    }

    /// <summary>
    /// Chooses template elements for each list item, caching how one parent element's children are
    /// split between calls.
    /// </summary>
    internal class PrintModelElementFilter:ITemplateElementFilter
    {
        private ItemListElement parent = null;
        private List<ElementBase> defaultElementList = null;
        private Dictionary<string, List<ElementBase>> dicElementList = null;
        
        /// <summary>
        /// Rebuilds the caches only when given a different parent than last time. Row elements and
        /// the children of unnamed item lists form the default set. Children of named item lists
        /// are collected per name, ignoring case, and same-named lists are concatenated. Other
        /// element kinds are ignored.
        /// </summary>
        private void CheckInited(ItemListElement p)
        {
            if(parent!=p)
            {
                defaultElementList = new List<ElementBase>();
                dicElementList = new Dictionary<string, List<ElementBase>>(StringComparer.OrdinalIgnoreCase);
                foreach(var child in p.Children)
                {
                    if (child is RowElement)
                        defaultElementList.Add(child);
                    else if(child is ItemListElement)
                    {
                        var itemList = (ItemListElement)child;
                        if(string.IsNullOrEmpty(itemList.Name))
                            defaultElementList.AddRange(itemList.Children);
                        else
                        {
                            List<ElementBase> item;
                            if(!dicElementList.TryGetValue(itemList.Name,out item))
                                dicElementList[itemList.Name]=item=new List<ElementBase>();
                            item.AddRange(itemList.Children);
                        }
                    }
                }
                parent = p;
            }
        }

        /// <summary>
        /// Returns the elements of the named list that matches the item's groupName. It falls back
        /// to the default set when the item is not a PrintObject, has no group, or its group has no
        /// list, as happens with a strategy chosen through enableIfNotExist.
        /// </summary>
        public IEnumerable<ElementBase> FilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance)
        {
            CheckInited(parent);
            var obj=instance as PrintObject;
            if(obj!=null&& !string.IsNullOrEmpty(obj.groupName))
            {
                List<ElementBase> elements;
                if (dicElementList.TryGetValue(obj.groupName, out elements))
                    return elements;
            }
            return defaultElementList;
        }
    }
}
