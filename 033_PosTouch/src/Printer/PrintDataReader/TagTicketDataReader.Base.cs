/*
 * Supplies the shared behaviour that the tag and ticket print framework calls on a reader: printer
 * filtering, template and template-type lookup, common properties, banner rows and QR content
 * rewriting. Subclasses supply the template text, the common properties and the paper size. Filter
 * hands off to OnFilterAdapters, which keeps the ticket, barcode, XPS and GDI adapter types and
 * passes them to GetPrintAdapters. There, a BaseTemp model narrows the printers by restaurant area
 * and order source. Several interface members do nothing: Read, ReadCollection and
 * GetSpecArrayRead return null, and Pretreatment returns the template unchanged.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using PosTouch.P;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PosTouch.Printer.PrintDataReader
{
    /// <summary>
    /// 标准打印模板生成器 数据源通用特性读取方法
    /// </summary>
    public abstract partial class TagTicketDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription, IPrinterInfoProvider
	{
		/// <summary>
		/// -1 marks the value as not yet loaded. LastEmptyLine replaces it with the setting on
		/// first read, so later reads are served from this field, unless the stored setting is
		/// itself -1.
		/// </summary>
		private int lastEmptyLine = -1;

		/// <summary>
		/// Padding takes left, top, right and bottom, so the default is 10 left and 10 top with no
		/// right or bottom margin.
		/// </summary>
		public Padding Margin { get; private set; } = new Padding(10, 10, 0, 0);

		/// <summary>
		/// 标签或小票的大小
		/// </summary>
		public Size PageSize { get; private set; }

		public PaddingWithGraphicsUnit MarginWithGraphicsUnit
		{
			get
			{
				// No unit-aware margin is offered, so callers receive null here.
				return null;
			}
		}

		/// <summary>
		/// 终端上打印机尺寸 58  80  110
		/// </summary>
		public static int? ClientPrinterSize { get; set; }

        /// <summary>
        /// 手动赋值
        /// </summary>
        /// <param name="printSize"></param>
        public void SetClientPrinterSize(int? printSize)
        {
            // ClientPrinterSize is static, so calling this on one reader changes the size seen by
            // every reader.
            ClientPrinterSize = printSize;
        }
		/// <summary>
		/// 过滤打印机
		/// </summary>
		/// <param name="printers"></param>
		/// <param name="action"></param>
		/// <param name="model"></param>
		/// <returns></returns>
		public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
		{
			return OnFilterAdapters(printers, action, model);
		}

		/// <summary>
		/// 获取公共属性
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public CommonProperty GetCommonProperty(object model)
		{
			var property = new CommonProperty();
			// A fresh CommonProperty is created on each call and filled by the subclass before it
			// is returned.
			OnInitCommonProperty(property, model);
			return property;
		}

		/// <summary>
		/// 初始化公共属性
		/// </summary>
		/// <param name="commonProperty"></param>
		/// <param name="model"></param>
		protected abstract void OnInitCommonProperty(CommonProperty commonProperty, object model);

		/// <summary>
		/// 获取打印份数，打印模板没有的属性情况下调用
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public int? GetPrintQuantity(object model) { return null; }

		/// <summary>
		/// 设置打印总份数
		/// </summary>
		/// <param name="categoryCount"></param>
		/// <param name="printPageSum"></param>
		public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
		{
		}

		public List<string> GetSpecArrayRead() { return null; }

		/// <summary>
		/// 获取模板
		/// </summary>
		/// <returns></returns>
		public string GetTemplate()
		{
			return OnGetTemplate();
		}

		/// <summary>
		/// 获取模板  read()的模板使用
		/// </summary>
		/// <returns></returns>
		protected abstract string OnGetTemplate();

		/// <summary>
		/// 获取模板信息
		/// </summary>
		/// <returns></returns>
		public TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printers)
		{
			// This is a runtime type test on the adapter object, not a PrintAdapterType
			// comparison. The flag is true only when no adapter is an XpsPrinter.
			var hasPrintKit = !printers.Any(adapter => adapter is XpsPrinter);

			// The negation passes true when an XPS adapter is present, which selects the drive
			// template.
			var templateProcessorType = OnGetTemplateProcessorType(!hasPrintKit);
			return new TemplateInfo()
			{
				LabelPrintingTemplateType = templateProcessorType,
			};
		}

		public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
		{
			// The template passes through untouched.
			return tpl;
		}

		public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
		{
			return null;
		}

		public IEnumerable ReadCollection(object model, string collectionName)
		{
			return null;
		}

		public static Type GetTypeFromName(string typeName)
		{
			return PrinterRetryUtils.GetTypeFromName(typeName);
		}

		/// <summary>
		/// 是否正常驱动打印模式
		/// </summary>
		public static bool IsNormalDrivePrint => ObjectsContainer
			.GetObject<ISystemSettingRepository>()
			.EqualsValue(SystemSettingKey.IsDrivePrint, "1");

		/// <summary>
		/// By default this reads the system setting again on every access, because
		/// IsNormalDrivePrint queries the repository each time.
		/// </summary>
		protected virtual bool IsDrivePrint => IsNormalDrivePrint;

		/// <summary>
		/// 过滤打印机
		/// </summary>
		/// <param name="printers"></param>
		/// <returns></returns>
		protected virtual IEnumerable<IPrintAdapter> OnFilterAdapters(IEnumerable<IPrintAdapter> printers, PrintAction action, object model)
		{
			// If printers is null, printAdapters is null too, and the method returns null rather
			// than an empty sequence.
			var printAdapters = printers?.Where(
				T => T.PrintAdapterType == PrintAdapterType.NetTicketPrinter
				 || T.PrintAdapterType == PrintAdapterType.USBTicketPrinter
				 || T.PrintAdapterType == PrintAdapterType.XpsPrinter
				 || T.PrintAdapterType == PrintAdapterType.NetBarcodePrinter
				 || T.PrintAdapterType == PrintAdapterType.USBBarcodePrinter
				 || T.PrintAdapterType == PrintAdapterType.GDIPrinter
				 || T.PrintAdapterType == PrintAdapterType.TicketGDIPrinter);

			IEnumerable<IPrintAdapter> result = null;
			if (printAdapters != null && printAdapters.Any())
			{
				// Reached only when at least one adapter of an accepted type remains.
				result = GetPrintAdapters(printAdapters, model);
			}

			return result;
		}

		/// <summary>
		/// 是否开启自动开钱箱
		/// </summary>
		public bool IsAutoOpenCashBox { get; set; }

		/// <summary>
		/// Builds the print list in two passes. The first keeps non-total printers that pass the
		/// area and order-source rules. The second appends total printers as fallbacks. For
		/// example, with an order in area 3, a network ticket printer limited to area 5 and a total
		/// network printer: the first is skipped, the second is held back, and because no network
		/// ticket printer survived, the total one is added.
		/// </summary>
		internal IEnumerable<IPrintAdapter> GetPrintAdapters(IEnumerable<IPrintAdapter> printers, object model)
		{
			var printAdapters = new List<IPrintAdapter>();
			if (printers != null && printers.Any())
			{
				// When the model is not a BaseTemp, temp is null. The area checks then never
				// match, and the order source falls back to POS, so no printer is skipped by those
				// rules.
				var temp = model as BaseTemp;

				foreach (var printer in printers)
				{
					if (printer == null) continue;
					if (printer.Settings != null)
					{
						// The cash-box flag is written before the total-printer check, so skipped
						// printers also receive it.
						printer.Settings.AutoOpenCashBox = IsAutoOpenCashBox;
					}
					// Total printers are held back here and are only considered by the fallback
					// steps after the loop.
					if (printer.Settings?.IsTotalPrinter ?? false)
					{
						continue;
					}
					var orderSourceTemp = temp?.GetOrderSource() ?? OrderSourceTemp.POS;

					if (printer.PrintAdapterType == PrintAdapterType.NetTicketPrinter)
					{
						// An area above 0 requires a configured network printer entry whose area
						// list is empty or contains that area. A null settings list makes Any
						// yield null, which is not true, so the printer is skipped.
						if (temp?.RestaurantAreaUid > 0 && (printer.Settings?.NetPrinters?.Any(o => o.RestaurantAreaUids?.Any() != true || o.RestaurantAreaUids.Any(p => p == temp?.RestaurantAreaUid)) != true))
						{
							continue;
						}

						// Non-POS orders need an entry whose OrderSources is null or contains the
						// source's integer value. POS orders skip this check.
						if (orderSourceTemp != OrderSourceTemp.POS && (printer.Settings?.NetPrinters?.Any(o => o.OrderSources == null || o.OrderSources.Any(p => p == (int)orderSourceTemp)) != true))
						{
							continue;
						}
					}
					else if (printer.PrintAdapterType == PrintAdapterType.XpsPrinter)
					{
						if (temp?.RestaurantAreaUid > 0 && (printer.Settings?.XpsPrinters?.Any(o => o.RestaurantAreaUids?.Any() != true || o.RestaurantAreaUids.Any(p => p == temp?.RestaurantAreaUid)) != true))
						{
							continue;
						}

						if (orderSourceTemp != OrderSourceTemp.POS && (printer.Settings?.XpsPrinters?.Any(o => o.OrderSources == null || o.OrderSources.Any(p => p == (int)orderSourceTemp)) != true))
						{
							continue;
						}
					}
					else if (printer.PrintAdapterType == PrintAdapterType.USBTicketPrinter)
					{
						if (temp?.RestaurantAreaUid > 0 && (printer.Settings?.UsbPrinters?.Any(o => o.RestaurantAreaUids?.Any() != true || o.RestaurantAreaUids.Any(p => p == temp?.RestaurantAreaUid)) != true))
						{
							continue;
						}

						if (orderSourceTemp != OrderSourceTemp.POS && (printer.Settings?.UsbPrinters?.Any(o => o.OrderSources == null || o.OrderSources.Any(p => p == (int)orderSourceTemp)) != true))
						{
							continue;
						}
					}

					printAdapters.Add(printer);
				}

				// Total printers of a type are added only when no ordinary printer of that type
				// passed the filters.
				if (printAdapters?.Any(o => o.PrintAdapterType == PrintAdapterType.NetTicketPrinter) != true)
				{
					printAdapters.AddRange(printers.Where(o => o.PrintAdapterType == PrintAdapterType.NetTicketPrinter && (o.Settings?.IsTotalPrinter ?? false)));
				}

				if (printAdapters?.Any(o => o.PrintAdapterType == PrintAdapterType.XpsPrinter) != true)
				{
					printAdapters.AddRange(printers.Where(o => o.PrintAdapterType == PrintAdapterType.XpsPrinter && (o.Settings?.IsTotalPrinter ?? false)));
				}

				if (printAdapters?.Any(o => o.PrintAdapterType == PrintAdapterType.USBTicketPrinter) != true)
				{
					printAdapters.AddRange(printers.Where(o => o.PrintAdapterType == PrintAdapterType.USBTicketPrinter && (o.Settings?.IsTotalPrinter ?? false)));
				}

				// Other adapter types that passed the loop are already listed, so Contains leaves
				// them out. What this adds are the total printers of those types, which the loop
				// held back.
				printAdapters.AddRange(printers.Where(o => o.PrintAdapterType != PrintAdapterType.NetTicketPrinter && o.PrintAdapterType != PrintAdapterType.XpsPrinter && o.PrintAdapterType != PrintAdapterType.USBTicketPrinter && !printAdapters.Contains(o)));
            }

			return printAdapters;
		}

		/// <summary>
		/// 获取当前的模板处理类型
		/// </summary>
		/// <param name="isDriveAdapter"></param>
		/// <returns></returns>
		protected virtual TemplateProcessorType OnGetTemplateProcessorType(bool isDriveAdapter)
		{
			// Text template by default; the drive template is used only when the caller reports a
			// driven adapter.
			var tempType = TemplateProcessorType.TagTextTemplate;
			if (isDriveAdapter)
			{
				tempType = TemplateProcessorType.TagDriveTemplate;
			}

			return tempType;
		}

        /// <summary>
        /// 处理模板
        /// </summary>
        /// <param name="model"></param>
        /// <param name="template"></param>
        protected virtual void OnCheckTemplate(object model, ref string template)
		{
		}

		/// <summary>
		/// 主数据行之前添加补打单标记
		/// </summary>
		/// <param name="args"></param>
		/// <param name="model"></param>
		/// <param name="rows"></param>
		public virtual void BeforeParseRows(TemplateBuildArgs args, object model, IList<TemplateRow> rows)
		{
            // Models that are not BaseTemp get no banner rows.
            var temp = model as BaseTemp;
            if (temp != null)
            {
                //补打单
                if (temp.IsRetryPrint)
                {
                    // The reprint banner is appended first. When the order is also a reservation,
                    // both banners appear in this order.
                    var templateRow = new TemplateRow();
                    templateRow.Cells.Add(new TextCell("【补打单】") { Align = CellAlign.Center, FontSizeMode = FontSizeMode.DoubleTallWide });
                    rows.Add(templateRow);
                }

                //预约单
                if (temp.IsReservation)
                {
                    var templateRow = new TemplateRow();
                    templateRow.Cells.Add(new TextCell("【预约单】") { Align = CellAlign.Center, FontSizeMode = FontSizeMode.DoubleTallWide });
                    rows.Add(templateRow);
                }
            }
        }

        public void AfterParseRow(TemplateBuildArgs args, object model, IList<TemplateRow> rows)
		{

		}

		/// <summary>
		/// 按区域域名替换二维码内容中的地址
		/// </summary>
		/// <param name="qrcContent"></param>
		public void CheckQrcContent(ref string qrcContent)
		{
			// Null or empty content is left unchanged.
			if (string.IsNullOrEmpty(qrcContent))
			{
				return;
			}

			var content = qrcContent.Trim();
			// Only content using the custom scheme is rewritten. The comparison ignores case, and
			// the trimmed copy is what is tested.
			if (!content.StartsWith("peltalin://", StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			// The search starts after the scheme's two slashes, so index finds the slash that ends
			// the host.
			var index = content.IndexOf('/', "peltalin://".Length);
			if (index < 0)
			{
				return;
			}

			var prefix = content.Substring(0, index + 1);
			// TryParseUri may replace prefix through the ref parameter. The content is rebuilt
			// only when it succeeds and leaves a non-empty prefix.
			if (AreaDomainMap.TryParseUri(ref prefix) && !string.IsNullOrEmpty(prefix))
			{
				// Ensures exactly one slash joins the new prefix and the remainder.
				if (prefix[prefix.Length - 1] != '/')
				{
					prefix += "/";
				}
				qrcContent = prefix + content.Substring(index + 1);
			}
		}

		/// <summary>
		/// 是否有终端打印机配置了该打印类型
		/// </summary>
		/// <param name="printTemplateType"></param>
		/// <returns></returns>
		public static bool IsHasClientPrint(PrintTemplateType printTemplateType)
		{
			// Returns false when the repository yields null or no printers.
			var clientPrinters = ObjectsContainer.GetObject<IClientPrinterRepository>().GetAll();
			if (clientPrinters == null || !clientPrinters.Any())
			{
				return false;
			}

			// A printer matches when any of its rules has the numeric client type derived from the
			// template type.
			return clientPrinters.Any(T => T.clientPrintTypeRule != null
				&& T.clientPrintTypeRule.Any(O => O.clientPrintType == GetClientPrintType(printTemplateType)));
		}

		/// <summary>
		/// 是否有新版打印模板
		/// </summary>
		/// <param name="printTemplateType"></param>
		/// <param name="useType"></param>
		/// <returns></returns>
		public static bool IsClientPrintHasNewTemplate(PrintTemplateType printTemplateType, PrintUseType? useType = null)
		{
			var templates = ObjectsContainer.GetObject<IUserOptionRepository>().GetNewTicketTemplates(printTemplateType, useType);
			// A null result from the repository is treated the same as no templates.
			return templates != null && templates.Any();
		}

		private static PrintTemplateType GetPrintTemplateType(int clientPrintType)
		{
			// Codes 0 to 6 are cast directly. Any other code maps to the enum's default value.
			if (clientPrintType >= 0 && clientPrintType <= 6)
			{
				return (PrintTemplateType)clientPrintType;
			}

			return default(PrintTemplateType);
		}

		private static int GetClientPrintType(PrintTemplateType printTemplateType)
		{
			var value = (int)printTemplateType;
			// Template types outside 0 to 6 map to client type 0.
			if (value >= 0 && value <= 6)
			{
				return value;
			}

			return 0;
		}

		/// <summary>
		/// Accepts both small size codes and millimetre widths in one switch. For example, 1 and 80
		/// both reach Ticket80, through the case label and the default respectively.
		/// </summary>
		public static PrintTemplateSize GetPrintTemplateSize(int size)
		{
			switch (size)
			{
				case 0: case 58: return PrintTemplateSize.Ticket58;
				case 1: return PrintTemplateSize.Ticket80;
				case 2: case 110: return PrintTemplateSize.Ticket110;
				// Size codes 0 to 2 and the widths 58 and 110 are matched; anything else falls back to 80 mm.
				default: return PrintTemplateSize.Ticket80;
			}
		}
	}
}
