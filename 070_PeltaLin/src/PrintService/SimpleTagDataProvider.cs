using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.Comm.Serialize;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Core;
using PrintObject = PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintObject;

namespace PeltaLin.PrintService
{
    /// <summary>
    /// 简易打印
    /// </summary>
    class SimpleTagDataProvider : PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.ITextTemplatePrintDataProvider
        , IPrinterFilter, IPrintTaskDescription, IPrinterInfoProvider
    {
        /// <summary>
        /// Set by the constructor; LineCharCount and PrinterSize are both derived from it.
        /// </summary>
        private SimplePrintTicketSize printSize;

        private bool isDrivePrint;

        private string template;

        public SimpleTagDataProvider(bool isDrivePrint, SimplePrintTicketSize printSize, string template)
        {
            this.isDrivePrint = isDrivePrint;
            this.printSize = printSize;
            this.template = template;
        }

        /// <summary>
        /// Padding takes left, top, right, bottom, so this is 10 on the left and top and none on
        /// the right and bottom.
        /// </summary>
        public Padding Margin { get; private set; } = new Padding(10, 10, 0, 0);

        /// <summary>
        /// Never assigned in this class, so it stays at Size.Empty, 0 by 0.
        /// </summary>
        public Size PageSize { get; private set; }

        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get { return null; } }

        /// <summary>
        /// Accepts every printer offered, whatever the action and model.
        /// </summary>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, POSExternalDeviceServiceFramework.Printer.PrintAction action, object model)
        {
            return printers;
        }

        public CommonProperty GetCommonProperty(object model)
        {
            var property = new CommonProperty();
            // A model that is not a PrintObject, null included, yields a fresh empty
            // CommonProperty; a PrintObject yields its own CommonProperty, which may itself be
            // null.
            if (model != null && (model is PrintObject))
                property = (model as PrintObject).CommonProperty;

            return property;
        }

        public int? GetPrintQuantity(object model)
        {
            return null;
        }

        public List<string> GetSpecArrayRead()
        {
            return null;
        }

        public string GetTemplate()
        {
            return template;
        }

        // The ticket size is fixed by the constructor, so a client printer size is not used.
        public void SetClientPrinterSize(int? printSize)
        {
        }

        /// <summary>
        /// Declares the tag-text template processor whichever printers are passed.
        /// </summary>
        public TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printers)
        {
            return new TemplateInfo() { LabelPrintingTemplateType = TemplateProcessorType.TagTextTemplate };
        }

        /// <summary>
        /// Pretreatment, Read and ReadCollection all return null, so this provider supplies no
        /// field data of its own.
        /// </summary>
        public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            return null;
        }

        public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
        {
            return null;
        }

        public IEnumerable ReadCollection(object model, string collectionName)
        {
            return null;
        }

        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {
        }

        int IPrinterInfoProvider.LineCharCount
        {
            get
            {
                // Characters per line by width: 58 gives 32, 80 gives 48 and 110 gives 64; any
                // other size gives -1.
                switch (printSize)
                {
                    case SimplePrintTicketSize.Ticket58:
                        return 32;
                    case SimplePrintTicketSize.Ticket80:
                        return 48;
                    case SimplePrintTicketSize.Ticket110:
                        return 64;
                    default:
                        return -1;
                }
            }
        }

        int IPrinterInfoProvider.PrinterSize
        {
            get
            {
                // Gives the nominal width 58, 80 or 110 for the matching size and 0 for any other
                // value.
                switch (printSize)
                {
                    case SimplePrintTicketSize.Ticket58:
                        return 58;
                    case SimplePrintTicketSize.Ticket80:
                        return 80;
                    case SimplePrintTicketSize.Ticket110:
                        return 110;
                    default:
                        return 0;
                }
            }
        }

        int IPrinterInfoProvider.LastEmptyLine
        {
            get
            {
                return 0;
            }
        }

        void IPrinterInfoProvider.AfterParseRow(TemplateBuildArgs args, object model, IList<TemplateRow> rows)
        {
        }

        void IPrinterInfoProvider.BeforeParseRows(TemplateBuildArgs args, object model, IList<TemplateRow> rows)
        {
        }

        void IPrinterInfoProvider.CheckQrcContent(ref string qrcContent)
        {
            if (!string.IsNullOrEmpty(qrcContent))
            {
                string peltalinUri = qrcContent.Trim();
                if (peltalinUri.StartsWith("peltalin://", StringComparison.OrdinalIgnoreCase))
                {
                    var index = peltalinUri.IndexOf('/', "peltalin://".Length);
                    if (index >= 0)
                    {
                        var uri = peltalinUri.Substring(0, index + 1);
                        // The key keeps its trailing slash because AreaDomainMap stores its keys
                        // that way; an unknown segment or an empty replacement leaves qrcContent
                        // unchanged.
                        if (AreaDomainMap.TryParseUri(ref uri) && !string.IsNullOrEmpty(uri))
                        {
                            // Adds a slash only if the host lacks one, so host H with tail "a/b"
                            // gives H/a/b, and so does H/ with the same tail.
                            if (uri[uri.Length - 1] != '/') uri += "/";

                            qrcContent = uri + peltalinUri.Substring(index + 1);
                        }
                    }
                }
            }
        }

        void IPrinterInfoProvider.CheckTemplate(object model, ref string template)
        {
        }

        object IPrinterInfoProvider.DeserializeModel(string content)
        {
            // Uses the same shared type list as SerializeModel, so the registered proxy types are
            // available when reading.
            JsonSerializeOptions options = new JsonSerializeOptions();
            options.AdditionTypes = TypeList;

            return JsonSerializer.Deserialize(content, options);
        }

        string IPrinterInfoProvider.GetPrinterImagePath(string imageName)
        {
            // A missing image record gives null rather than an exception.
            var printerImage = PrinterImageService.GetPrinterImage(imageName);
            return printerImage != null ? printerImage.imagePath : null;
        }

        string IPrinterInfoProvider.GetTypeName(Type type)
        {
            // Joins the full type name and the short assembly name with a comma, leaving out
            // version, culture and public key token.
            return type.FullName + "," + type.Assembly.GetName().Name;
        }

        void IPrinterInfoProvider.ReportUsed()
        {
        }

        /// <summary>
        /// Cache behind TypeList; it stays null until the first read builds it.
        /// </summary>
        static SafeDefinedTypeList DefaultTypeList;
        static SafeDefinedTypeList TypeList
        {
            get
            {
                // Reads the field into a local, builds the list only when it is null and then
                // stores it, so later reads reuse the same instance.
                var result = DefaultTypeList;
                if (result == null)
                {
                    result = new SafeDefinedTypeList();
                    // Registers six proxy types: PrintObject, its collection property, and the
                    // string, int, decimal and DateTime property variants.
                    result.AddTypes(typeof(PrintObjectProxy), typeof(PrintCollectionsPropertyProxy));
                    result.AddTypes(typeof(PrintStringPropertyProxy), typeof(PrintIntPropertyProxy), typeof(PrintDecimalPropertyProxy), typeof(PrintDateTimePropertyProxy));
                    DefaultTypeList = result;
                }
                return result;
            }
        }


        string IPrinterInfoProvider.SerializeModel(object model)
        {
            JsonSerializeOptions options = new JsonSerializeOptions();
            options.AdditionTypes = TypeList;
            // Asks the serializer to write class type information, together with the shared type
            // list.
            options.Flags = JsonSerializeFlag.WriteClassType;

            return JsonSerializer.Serialize(model, options);
        }

    }


    /// <summary>
    /// Maps PrintObject to the JSON name "PrintObject". Properties is passed to GetProperties and
    /// SetProperties by name and is carried separately as an array.
    /// </summary>
    [JsonSerializable("PrintObject", RealType = typeof(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintObject))]
    class PrintObjectProxy : IJsonObjectProxy, IJsonObject
    {
        private PrintObject instance;

        /// <summary>
        /// The setter casts, so assigning anything other than a PrintObject or null throws
        /// InvalidCastException.
        /// </summary>
        public object Instance { get { return instance; } set { instance = (PrintObject)value; } }

        public Type GetPropType(IJsonObjectInfo info, string name)
        {
            // Tells the serializer to read Properties as PrintProperty[], the same type that
            // GetPropValues writes and SetPropValues casts back.
            if (string.Equals(name, "Properties", StringComparison.OrdinalIgnoreCase)) return typeof(PrintProperty[]);
            return null;
        }

        public void GetPropValues(IJsonObjectInfo info)
        {
            info.GetProperties(instance, "Properties");
            // Properties is written as an array snapshot taken with ToArray.
            info.AddValue("Properties", instance.Properties.ToArray());
        }

        public void SetPropValues(IJsonObjectInfo info)
        {
            // Creates the target when none was assigned, so deserialization can start from an
            // empty proxy.
            if (instance == null) instance = new PrintObject();
            info.SetProperties(instance, "Properties");
            // The as-cast gives null when the stored value is not a PrintProperty[]; the items are
            // copied into a fresh List that replaces Properties.
            var okValue = info.GetValue("Properties") as PrintProperty[];
            var collection = new List<PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProperty>();
            foreach (var okItem in okValue) collection.Add(okItem);
            instance.Properties = collection;
        }
    }


    /// <summary>
    /// Follows the PrintObjectProxy pattern for PrintCollectionsProperty, with Value carried as
    /// PrintObject[].
    /// </summary>
    [JsonSerializable("PrintCollectionsProperty", RealType = typeof(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintCollectionsProperty))]
    class PrintCollectionsPropertyProxy : IJsonObjectProxy, IJsonObject
    {
        private PrintCollectionsProperty instance;

        public object Instance { get { return instance; } set { instance = (PrintCollectionsProperty)value; } }

        public Type GetPropType(IJsonObjectInfo info, string name)
        {
            if (string.Equals(name, "Value", StringComparison.OrdinalIgnoreCase)) return typeof(PrintObject[]);
            return null;
        }

        public void GetPropValues(IJsonObjectInfo info)
        {
            info.GetProperties(instance, "Value");
            var collection = new List<PrintObject>();
            // Each element is cast with as, so an element that is not a PrintObject is written as
            // a null entry instead of failing.
            foreach (var o in instance.Value) collection.Add(o as PrintObject);
            info.AddValue("Value", collection.ToArray());
        }

        public void SetPropValues(IJsonObjectInfo info)
        {
            if (instance == null) instance = new PrintCollectionsProperty();
            info.SetProperties(instance, "Value");
            var okValue = info.GetValue("Value") as PrintObject[];
            var collection = new List<PrintObject>();
            foreach (var okItem in okValue) collection.Add(okItem);
            instance.Value = collection;
        }
    }

    /// <summary>
    /// Shared base for the typed property proxies: Value is read as T, and the whole instance goes
    /// through GetProperties and SetProperties with no member named separately.
    /// </summary>
    class PrintPropertyProxy<T> : IJsonObjectProxy, IJsonObject
    {
        private PrintProperty<T> instance;

        public object Instance { get { return instance; } set { instance = (PrintProperty<T>)value; } }

        public Type GetPropType(IJsonObjectInfo info, string name)
        {
            if (string.Equals(name, "Value", StringComparison.OrdinalIgnoreCase)) return typeof(T);
            return null;
        }

        public void GetPropValues(IJsonObjectInfo info)
        {
            info.GetProperties(instance);
        }

        public void SetPropValues(IJsonObjectInfo info)
        {
            if (instance == null) instance = new PrintProperty<T>();
            info.SetProperties(instance);
        }
    }



    /// <summary>
    /// Each closed subclass binds one PrintProperty&lt;T&gt; to its own JSON name; TypeList
    /// registers these four.
    /// </summary>
    [JsonSerializable("PrintStringProperty", RealType = typeof(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProperty<string>))]
    class PrintStringPropertyProxy : PrintPropertyProxy<string> { }

    [JsonSerializable("PrintIntProperty", RealType = typeof(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProperty<int>))]
    class PrintIntPropertyProxy : PrintPropertyProxy<int> { }

    [JsonSerializable("PrintDecimalProperty", RealType = typeof(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProperty<decimal>))]
    class PrintDecimalPropertyProxy : PrintPropertyProxy<decimal> { }

    [JsonSerializable("PrintDateTimeProperty", RealType = typeof(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProperty<DateTime>))]
    class PrintDateTimePropertyProxy : PrintPropertyProxy<DateTime> { }


    static class AreaDomainMap
    {
        delegate string GetDomainCallback(string uri);

        static readonly Dictionary<string, GetDomainCallback> dic;

        static AreaDomainMap()
        {
            dic = new Dictionary<string, GetDomainCallback>(StringComparer.OrdinalIgnoreCase);
            // Each of the first two callbacks is reached from two keys, so five keys lead to three
            // lookups.
            dic["peltalin://userBeta/"] = new GetDomainCallback(GetWeidianHost);
            dic["peltalin://云端/"] = new GetDomainCallback(GetWeidianHost);

            dic["peltalin://weidian/"] = new GetDomainCallback(GetUserBetaHost);
            dic["peltalin://微店/"] = new GetDomainCallback(GetUserBetaHost);

            dic["peltalin://zdwlapi/"] = new GetDomainCallback(GetZdwlapiHost);
        }

        public static bool TryParseUri(ref string uri)
        {
            GetDomainCallback v;
            // On a hit the ref argument is replaced by the callback's result and true is returned;
            // on a miss it is left as passed.
            if (dic.TryGetValue(uri, out v))
            {
                uri = v(uri);
                return true;
            }
            return false;
        }

        static string GetWeidianHost(string uri)
        {
            var svr = InstanceFactory.Current.GetInstance<IAreaDomainServices>();
            // Uses only the first domain that DispatchAreaDomains returns for "/newUserbase/".
            var storeUserBasedInfoUrl = svr.DispatchAreaDomains("/newUserbase/").FirstOrDefault();
            return storeUserBasedInfoUrl.ToString();
        }

        static string GetUserBetaHost(string uri)
        {
            var svr = InstanceFactory.Current.GetInstance<IAreaDomainServices>();
            // Returns the store web domain as given, and CheckQrcContent then decides whether a
            // slash is appended.
            var url = svr.GetStoreWebSizeFullDomain();
            return url;
        }

        static string GetZdwlapiHost(string uri)
        {
            var svr = InstanceFactory.Current.GetInstance<IAreaDomainServices>();
            var url = svr.DispatchAreaDomains("/zdwlapi/").FirstOrDefault();
            return url.ToString();
        }
    }
}
