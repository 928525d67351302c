/*
 * Carries the state of one build pass from TemplateTagParser.Build down through the element tree:
 * the output builder, the print adapter, the root data object and an optional build proxy. It
 * keeps two stacks. The route of data objects starts with the root instance, and its last entry is
 * the object fields are read from. The element stack tracks which template element is being built.
 * Field values resolve against the top of the route and fall back to the root object. A lazily
 * created, case-insensitive cache lets elements share values during the pass, and BeforeBuild and
 * EndBuild bracket each element when a proxy is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateBuildArgs : EventArgs
    {
        private ITemplateResultBuilder builder;
        private IPrintAdapter printer;
        private object instance;
        /// <summary>
        /// Stack of data objects being walked. The constructor seeds index 0 with the root
        /// instance, and the last entry is what CurrentInstance returns.
        /// </summary>
        private List<object> route;
        /// <summary>
        /// Read-only wrapper over route, made on the first read of Route and reused afterwards.
        /// </summary>
        private ReadOnlyCollection<object> readOnlyRoute;
        private TemplateTagParser parser;
        private ElementBase currentElement;

        private ITemplateElementBuildProxy buildProxy;
        /// <summary>
        /// Per-build key/value store, created by the first SetCacheValue. While it is null, every
        /// getter treats it as empty.
        /// </summary>
        private Dictionary<string, object> cache;

        /// <summary>用来存储被覆盖的元素的列表</summary>
        private List<ElementBase> oldElementList;

        public TemplateBuildArgs(TemplateTagParser parser, IPrintAdapter printer, object instance, ITemplateResultBuilder builder, ITemplateElementBuildProxy buildProxy)
        {
            this.parser = parser;
            this.printer = printer;
            this.builder = builder;
            this.instance = instance;
            // Seeding the route with the root object keeps CurrentInstance and Route from ever
            // being empty, and PopRoute refuses to remove this entry.
            this.route = new List<object>();
            this.route.Add(this.instance);
            this.buildProxy = buildProxy;
        }

        internal void PushRoute(object child)
        {
            route.Add(child);
        }

        internal object PopRoute()
        {
            // A count of 1 means only the seeded root remains; popping it would leave
            // CurrentInstance with nothing to read.
            if (route.Count <= 1)
                throw new InvalidOperationException("PopRoute的调用次数请与PushRoute的调用次数匹配.");
            object value = route[route.Count - 1];
            route.RemoveAt(route.Count - 1);
            return value;
        }

        /// <summary>
        /// Makes elem the CurrentElement and saves the previous one in oldElementList so
        /// PopCurrentElement can restore it. A null current element is not saved.
        /// </summary>
        public void PushCurrentElement(ElementBase elem)
        {
            if (currentElement != null)
            {
                if (oldElementList == null)
                    oldElementList = new List<ElementBase>();
                oldElementList.Add(currentElement);
            }
            currentElement = elem;
        }

        /// <summary>
        /// Returns the element being popped and restores the most recently saved one, or null if
        /// none is saved. When CurrentElement is already null nothing is restored, so saved
        /// elements stay where they are until a non-null element is pushed and popped.
        /// </summary>
        public ElementBase PopCurrentElement()
        {
            ElementBase oldElem = currentElement;
            if (currentElement != null)
            {
                if (oldElementList != null && oldElementList.Count > 0)
                {
                    int ix = oldElementList.Count - 1;
                    currentElement = oldElementList[ix];
                    oldElementList.RemoveAt(ix);
                    return oldElem;
                }
                else
                {
                    currentElement = null;
                }
            }
            return oldElem;
        }

        public void PopCurrentElement(ElementBase check)
        {
            // A null check skips the comparison. Otherwise the element on top must be the one
            // given, or a plain Exception is thrown before anything is popped.
            if (check != null && currentElement != check)
                throw new Exception("当前推出的元素，与推入的元素不一致。");
            PopCurrentElement();
        }

        public TemplateTagParser Parser
        {
            get { return this.parser; }
            internal set { this.parser = value; }
        }

        public IPrintAdapter Printer
        {
            get { return this.printer; }
        }

        /// <summary>构建模板使用的对象实例</summary>
        public object Instance
        {
            get { return this.instance; }
        }

        public object ParentInstance
        {
            // With only the root on the route there is no parent, so null is returned. After one
            // PushRoute the root becomes the parent.
            get { return (this.route.Count >= 2) ? this.route[this.route.Count - 2] : null; }
        }

        public object CurrentInstance
        {
            get { return this.route[this.route.Count - 1]; }
            // Replaces the top of the route in place without changing its depth. With only the
            // root on the route this replaces that entry too, while Instance keeps returning the
            // object given to the constructor.
            internal set { this.route[this.route.Count - 1] = value; }
        }

        public System.Collections.IEnumerable CurrentCollection { get; internal set; }

        public int CurrentCollectionIndex { get; internal set; }

        public object PreviousInstance { get; internal set; }

        public ReadOnlyCollection<object> Route
        {
            get
            {
                // AsReadOnly wraps the live list, so the cached wrapper shows later pushes and
                // pops.
                ReadOnlyCollection<object> readOnlyRoute = this.readOnlyRoute;
                if (readOnlyRoute == null && this.route != null)
                    this.readOnlyRoute = readOnlyRoute = this.route.AsReadOnly();
                return readOnlyRoute;
            }
        }

        public ITemplateResultBuilder Builder
        {
            get { return this.builder; }
        }

        public ITemplateElementBuildProxy BuildProxy
        {
            get { return this.buildProxy; }
        }

        /// <summary>输出一个文本到构建器中</summary>
        /// <param name="message"></param>
        public void Append(string message)
        {
            // Null messages are dropped instead of being passed to the builder.
            if (message != null)
                this.builder.Append(message.ToString());
        }

        public ElementBase CurrentElement
        {
            get { return this.currentElement; }
        }

        public TemplateFieldAttribute GetFieldAttr(string field)
        {
            return TemplateFieldManager.GetFieldAttr(this, field);
        }

        /// <summary>
        /// Resolves a field in this order. A FieldElement's own name and format override the
        /// arguments. An ITemplateInstance on top of the route then formats the field itself.
        /// Otherwise a TemplateFieldAttribute registered for the current object's type reads and
        /// formats the value.
        /// </summary>
        private string InnerFormatFieldValue(FieldElement fieldElem, string field, string format)
        {
            if (fieldElem != null)
            {
                field = fieldElem.Name;
                format = fieldElem.Format;
            }

            ITemplateInstance inst = this.CurrentInstance as ITemplateInstance;
            if (inst != null)
                return inst.FormatFieldValue(this, field, format);

            TemplateFieldAttribute tfa = TemplateFieldManager.GetFieldAttr(this.CurrentInstance.GetType(), field);
            if (tfa == null)
            {
                // No attribute exists for the field, so the current object and then the root
                // object (if different) are asked as ITemplateFieldSource. If neither answers, the
                // field prints as an empty string.
                object value = this.CurrentInstance;
                ITemplateFieldSource source = value as ITemplateFieldSource;
                string str;
                if (source != null && source.TryGetFieldValue(this, field, out str))
                    return str;
                if (value != this.Instance)
                {
                    source = this.Instance as ITemplateFieldSource;
                    if (source != null && source.TryGetFieldValue(this, field, out str))
                        return str;
                }
                return string.Empty;
            }

            else
            {
                // fieldElem is null here when the field was named by string through
                // FormatFieldValue(field, format).
                object value = tfa.GetValue(this, fieldElem);
                return tfa.FormatValue(value, format);
            }
        }

        public string FormatFieldValue(string field, string format)
        {
            if (field == null)
                throw new ArgumentNullException("field");
            return this.InnerFormatFieldValue(null, field, format);
        }

        public string FormatFieldValue(FieldElement fieldElem)
        {
            if (fieldElem == null)
                throw new ArgumentNullException("fieldElem");
            return this.InnerFormatFieldValue(fieldElem, null, null);
        }

        public string FormatTextValue(TextElement textElem)
        {
            string val = textElem.Value;
            // Only the root instance, not the current route object, can rewrite static text, and
            // it edits val in place through ref.
            ITemplateTextConverter TTC = this.instance as ITemplateTextConverter;
            if (TTC != null)
                TTC.FormatTextValue(this, ref val);
            return val;
        }

        public object GetListValue(string field)
        {
            return TemplateFieldManager.GetListValue(this, field);
        }

        public ITemplateElementFilter GetListFilter(string field)
        {
            return TemplateFieldManager.GetListFilter(this, field);
        }

        public object GetCacheValue(string key)
        {
            object value;
            if (this.cache != null && this.cache.TryGetValue(key, out value))
                return value;
            else
                return null;
        }

        public T GetCacheValue<T>(string key, T defaultValue)
        {
            object value;
            if (this.cache != null && this.cache.TryGetValue(key, out value))
                return (T)value;
            else
                return defaultValue;
        }

        public object GetCreateCacheValue(string key, Type type)
        {
            object value;
            if (this.cache != null && this.cache.TryGetValue(key, out value))
                return value;
            // A missing key gets a new instance made by Activator.CreateInstance. The instance is
            // stored, so later calls with the same key return the same object.
            value = Activator.CreateInstance(type);
            this.SetCacheValue(key, value);
            return value;
        }

        public T GetCreateCacheValue<T>(string key)
        {
            object value;
            if (this.cache != null && this.cache.TryGetValue(key, out value))
                return (T)value;
            value = Activator.CreateInstance(typeof(T));
            this.SetCacheValue(key, value);
            return (T)value;
        }

        public T GetCacheValue<T>(string key)
        {
            return this.GetCacheValue<T>(key, default(T));
        }

        public void SetCacheValue(string key, object value)
        {
            if (this.cache == null)
                this.cache = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            this.cache[key] = value;
        }

        public bool RemoveCacheValue(string key)
        {
            // Returns false both when the key is absent and when nothing was ever cached.
            return this.cache != null && this.cache.Remove(key);
        }

        internal bool BeforeBuild()
        {
            // Without a proxy every element is built; with one, the result of its
            // BeforeBuildElement decides.
            return this.buildProxy == null || this.buildProxy.BeforeBuildElement(this);
        }

        internal void EndBuild()
        {
            if (this.buildProxy != null)
                this.buildProxy.AfterBuildElement(this);
        }
    }
}
