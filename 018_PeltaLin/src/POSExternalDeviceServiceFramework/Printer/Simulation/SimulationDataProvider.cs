/*
 * Feeds simulated data to the line-text template engine. It acts as data provider, as a printer
 * filter that lets every printer through, and as a source of task description. The model is
 * expected to be an IDictionary<string, object> such as SimulationData.TicketDatas. Read formats
 * one field, ReadCollection returns a row collection, and Pretreatment hands the template to a
 * delegate stored under SimulationData.PretreatmentKey. Models that are not dictionaries, missing
 * keys and values of the wrong type give the template unchanged, an empty string or an empty array
 * instead of an exception.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Simulation
{
    class SimulationDataProvider : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription
    {
        string template;
        public SimulationDataProvider(string template)
        {
            this.template = template;
        }

        #region IXpsPrintDataProvider 成员

        /// <summary>
        /// Plain settable value with no default assigned here.
        /// </summary>
        public Size PageSize { get; set; }

        public Padding Margin { get; set; }

        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; set; }

        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            // No filtering: the input comes back unchanged, including null.
            return printers;
        }

        public CommonProperty GetCommonProperty(object model)
        {
            // Fixed placeholder labels, whatever the model holds.
            return new CommonProperty() { Description = "仿真测试", DeviceName = "仿真测试设备", OrderSN = "仿真测试设备", TableInfo = "仿真测试设备" };
        }

        public string GetTemplate()
        {
            return template;
        }

        public TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printers)
        {
            // Always selects the line-text processor, whatever printers are passed in.
            return new TemplateInfo() { LabelPrintingTemplateType = TemplateProcessorType.LineTextTemplate };
        }

        public virtual string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            IDictionary<string, object> data = model as IDictionary<string, object>;
            if (data == null)
                return tpl;
            object objHandle;
            if (!data.TryGetValue(SimulationData.PretreatmentKey, out objHandle))
                return tpl;
            // The stored value must be a PretreatmentHandle; a delegate of any other type fails
            // the as-cast and the template is returned unchanged.
            var handle = objHandle as PretreatmentHandle;
            if (handle == null)
                return tpl;
            return handle(model, tpl, source, sourceCollection);
        }

        /// <summary>
        /// 获取单个变量值
        /// </summary>
        /// <param name="field">变量</param>
        /// <param name="format">格式化</param>
        /// <param name="source">数据上下文</param>
        /// <returns></returns>
        public virtual string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
        {
            IDictionary<string, object> data = model as IDictionary<string, object>;

            if (data == null)
                return string.Empty;

            object value;
            // A missing key and a null value both give an empty string, so a template cannot tell
            // them apart.
            if (!data.TryGetValue(field, out value) || value == null)
                return string.Empty;

            // Example: 10.00M with format "F1" gives "10.0", and with a null format gives "10.00".
            // Strings such as the stored times are not IFormattable and come back as stored.
            var formattable = value as IFormattable;
            if (formattable != null)
                return formattable.ToString(format, CultureInfo.CurrentCulture);

            return value.ToString();
        }

        /// <summary>
        /// 获取变量集合
        /// </summary>
        /// <param name="model">数据</param>
        /// <param name="collectionName">表名</param>
        /// <returns>结果集合</returns>
        public virtual IEnumerable ReadCollection(object model, string collectionName)
        {
            IDictionary<string, object> data = model as IDictionary<string, object>;
            if (data == null)
                return new object[0];

            object value;
            if (!data.TryGetValue(collectionName, out value))
                return new object[0];

            // A string value also passes this check, and its characters are then enumerated as the
            // collection.
            IEnumerable enumerable = value as IEnumerable;

            if (enumerable == null)
                return new object[0];
            return enumerable;
        }

        public int? GetPrintQuantity(object model)
        {
            // Null makes callers fall back to one print per model, as
            // MultipleColumnTextTemplateTaskCreator does.
            return null;
        }

        public List<string> GetSpecArrayRead()
        {
            return new List<string>();
        }

        /// <summary>
        /// Ignores the totals it is told about.
        /// </summary>
        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {

        }

        #endregion
    }
}
