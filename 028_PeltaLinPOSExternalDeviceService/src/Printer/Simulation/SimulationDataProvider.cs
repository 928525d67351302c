/*
 * Gives the print pipeline a fixed template and a dictionary-based model for simulation tests.
 * Read and ReadCollection look up values in an IDictionary<string, object> model such as
 * SimulationData.TicketDatas. Pretreatment hands off to a PretreatmentHandle stored in that model.
 * The filter, quantity and description members return pass-through or placeholder results.
 * Non-dictionary models and missing keys give empty results instead of exceptions.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Simulation
{
    /// <summary>
    /// 仿真测试数据集合
    /// </summary>
    class SimulationDataProvider : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription
    {
        /// <summary>
        /// 打印模板
        /// </summary>
        private string template;

        /// <summary>
        /// 仿真测试数据集合
        /// </summary>
        /// <param name="template"></param>
        public SimulationDataProvider(string template)
        {
            // The template is stored as given, and GetTemplate returns it unchanged, null
            // included.
            this.template = template;
        }
        /// <summary>
        /// 打印尺寸
        /// </summary>
        public Size PageSize { get; set; }
        /// <summary>
        /// 页边距
        /// </summary>
        public Padding Margin { get; set; }
        /// <summary>
        /// 页边距
        /// </summary>
        public PaddingWithGraphicsUnit MarginWithGraphicsUnit { get; set; }
        /// <summary>
        /// 打印机过滤
        /// </summary>
        /// <param name="printers"></param>
        /// <param name="action"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
        {
            // No filtering: every printer passed in is returned, in the same order.
            return printers;
        }

        /// <summary>
        /// 获取通用字段
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public CommonProperty GetCommonProperty(object model)
        {
            // Fixed placeholder text; the model is ignored.
            return new CommonProperty { Description = "仿真测试", DeviceName = "仿真测试设备", OrderSN = "仿真测试设备", TableInfo = "仿真测试设备" };
        }

        /// <summary>
        /// 获取模板文本
        /// </summary>
        /// <returns></returns>
        public string GetTemplate()
        {
            return this.template;
        }

        /// <summary>
        /// 获取模板信息
        /// </summary>
        /// <returns></returns>
        public TemplateInfo GetTemplateInfo()
        {
            // Only the line-text template processor is set; the other TemplateInfo members keep
            // their defaults.
            return new TemplateInfo
            {
                LabelPrintingTemplateType = TemplateProcessorType.LineTextTemplate,
                
            };
        }


        /// <summary>
        /// 预处理接口
        /// </summary>
        /// <param name="tpl"></param>
        /// <param name="model"></param>
        /// <param name="source">外层<see cref="TextCell"/>，或内层<see cref="TextCellType.Counter"/>元素配置的预处理自定义对象</param>
        /// <param name="sourceCollection">外层<see cref="TextCell"/>，或内层<see cref="TextCellType.Counter"/>元素对应数据集</param>
        /// <returns></returns>
        public virtual string Pretreatment(object model, string tpl, object source = null, System.Collections.IEnumerable sourceCollection = null)
        {
            // Any model that is not a string-keyed dictionary leaves the template unchanged.
            if (!(model is IDictionary<string, object> dict))
            {
                return tpl;
            }
            // The handle is looked up under SimulationData.PretreatmentKey. If the entry is
            // missing, or holds something other than a PretreatmentHandle, tpl is returned
            // unchanged.
            if (!dict.TryGetValue(SimulationData.PretreatmentKey, out var pretreatment))
            {
                return tpl;
            }
            if (!(pretreatment is PretreatmentHandle pretreatmentHandle))
            {
                return tpl;
            }
            // The handle gets the same arguments, and its result replaces the template text.
            return pretreatmentHandle(model, tpl, source, sourceCollection);
        }

        /// <summary>
        /// 获取模型相关值
        /// </summary>
        /// <param name="model">数据对象,可以是字典Dictionary&lt;string, objec&gt;,也可以是你自定义的实例</param>
        /// <param name="field">字段名称</param>
        /// <param name="format">格式化</param>
        /// <param name="source">外层<see cref="TextCell"/>，或内层<see cref="TextCellType.Counter"/>元素对应数据集中的项值</param>
        /// <param name="sourceCollection">外层<see cref="TextCell"/>，或内层<see cref="TextCellType.Counter"/>元素对应数据集</param>
        /// <returns></returns>
        public virtual string Read(object model, string field, string format = null, object source = null, System.Collections.IEnumerable sourceCollection = null)
        {
            //model为字典json对象
            if (!(model is IDictionary<string, object> dict))
            {
                // A non-dictionary model, a missing field and a null value all read as an empty
                // string, never null.
                return string.Empty;
            }
            if (!dict.TryGetValue(field, out var fieldValue) || fieldValue == null)
            {
                return string.Empty;
            }
            //格式化日期、数字等类似的类型
            if (fieldValue is IFormattable formattable)
            {
                // Numbers and dates follow the template's format in the current culture; for
                // example, decimal 8 with "0.00" gives "8.00". A null format gives the type's
                // default text.
                return formattable.ToString(format, CultureInfo.CurrentCulture);
            }
            // Strings and other values that are not IFormattable ignore the format.
            return fieldValue.ToString();
        }

        /// <summary>
        /// 获取一个数据集合
        /// </summary>
        /// <param name="model">数据对象,可以是字典Dictionary&lt;string, objec&gt;,也可以是你自定义的实例</param>
        /// <param name="collectionName">集合名字</param>
        /// <returns></returns>
        public virtual System.Collections.IEnumerable ReadCollection(object model, string collectionName)
        {
            //model为字典json对象
            if (!(model is IDictionary<string, object> dict))
            {
                // Returns a new empty array rather than null, so callers can enumerate the result
                // without a null check.
                return new object[0];
            }
            if (!dict.TryGetValue(collectionName, out var collectionValue))
            {
                return new object[0];
            }
            // A string value is itself IEnumerable, so a text field named here comes back as its
            // characters, not as an empty set.
            if (!(collectionValue is System.Collections.IEnumerable enumerable))
            {
                return new object[0];
            }
            return enumerable;
        }

        /// <summary>
        /// 当前打印指令的打印份数，如：打印两张<br/> 
        /// 如果打印份数大于1时，本方法只会调用一次，返回值为打印份数
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int? GetPrintQuantity(object model)
        {
            // Null means the model gives no print quantity.
            return null;
        }

        /// <inheritdoc/>
        public List<string> GetSpecArrayRead()
        {
            // A new empty list is created on every call.
            return new List<string>();
        }

        /// <inheritdoc/>
        public void SetPrintTotalQuantity(int categoryCount, int printPageSum) { }
    }
}
