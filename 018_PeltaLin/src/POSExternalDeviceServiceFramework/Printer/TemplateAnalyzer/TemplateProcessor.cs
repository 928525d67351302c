/*
 * Turns a text template into a print document by substitution. Pretreatment fills the raw
 * template, ReplaceItems expands each #item block once per collection element, and
 * RepalceProperties replaces #{name} placeholders with values from the reader. TemplateFormatter
 * then turns the filled text into an element tree and rows. Values outside a caption are wrapped
 * in @p#1#…#1#p@ markers, which are stripped, along with other marker tokens, from the copy stored
 * as CurrentTemplate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
	public class TemplateProcessor : ITemplateProcessor
	{
		/// <summary>
		/// 模板未经模型替换
		/// </summary>
		protected string inputTemplate;

		/// <summary>
		/// 模板已经经模型替换后
		/// </summary>
		protected string currentTemplate;

		public PeltalinPrintDocument GetPeltalinPrintDocument(Comm.IPrintAdapter adapter, object model, Data.ITextTemplatePrintDataProvider reader)
		{
			//获取模型替换之前的模板
			inputTemplate = reader.GetTemplate();

			//后置处理
			currentTemplate = reader.Pretreatment(model, inputTemplate, null);


			//替换集合模型
			currentTemplate = ReplaceItems(model, reader);

			// Items are expanded first, so placeholders inside an #item block are already filled
			// from each element and are never read against the outer model.
			currentTemplate = RepalceProperties(model, reader, currentTemplate);

			var formatter = new Formatters.TemplateFormatter();

			//获取树形模型
			Rows.TemplateElement element = new Rows.TemplateElement { Template = currentTemplate };

			formatter.Format(element);
			//获取行集合模型
			IEnumerable<Rows.TemplateRow> rows = formatter.RowFormat(element, false);

			var document = Rows.PeltalinPrintDocument.Create(reader, model);

			//设置模板本身
			document.CurrentTemplate = Regex.Replace(currentTemplate, @"(\[\[|\[%|%\]|\]\]|@p#1#|#1#p@|-[\S]+?\<[^?>]+\>)", "");
            document.InputTemplate = inputTemplate;

			//设置行模型
			document.Rows = rows;

			//设置树形模型
			document.Node = element;

			return document;
		}

		/// <summary>
		/// Null or empty input returns null; otherwise each element yields one document, in order,
		/// and each call overwrites the shared template fields.
		/// </summary>
		public IEnumerable<PeltalinPrintDocument> GetPeltalinPrintDocuments(Comm.IPrintAdapter adapter, IEnumerable<TemplatePrintModelStruct> modelStructs, Data.ITextTemplatePrintDataProvider reader)
		{
			if (modelStructs != null && modelStructs.Count() > 0)
			{
				List<PeltalinPrintDocument> list = new List<PeltalinPrintDocument>();

				foreach (var o in modelStructs)
				{
					list.Add(GetPeltalinPrintDocument(adapter, o, reader));
				}

				return list;
			}

			return null;
		}

		/// <summary>
		/// Reads the currentTemplate field, so it must run after Pretreatment has assigned it.
		/// </summary>
		protected virtual string ReplaceItems(object model, Data.ITextTemplatePrintDataProvider reader)
		{
			return ReplaceItems(currentTemplate, model, reader);
		}

		public virtual string ReplaceItems(string tpl, object model, Data.ITextTemplatePrintDataProvider reader)
		{
			// Matches '#item' or '#item-Name', a body starting with whitespace, and the nearest
			// closing '#item' preceded by whitespace. Example: '#item-Dishes\n#{Name}\n#item'
			// gives itemName 'Dishes' and body '\n#{Name}'. A null collection removes the block;
			// otherwise each non-null element renders the body once, followed by a newline.
			string itemPattern = @"(?'Open'([\s]?)#item((-(?<itemName>.+?))?))(?<itemContentTpl>\s[\s\S]+?)(?'-Open'[\s]#item([\s]?))(?(Open)(?!))";
			RegexOptions itemOptions = RegexOptions.Multiline;
			Regex regex = new Regex(itemPattern, itemOptions);

			string currentTemplate = regex.Replace(tpl, match =>
			{
				Group itemContentTplOfMatch = match.Groups[regex.GroupNumberFromName("itemContentTpl")];
				//每一行模型模版
				var itemContentTpl = itemContentTplOfMatch.Success ? itemContentTplOfMatch.Value : "";

				Group itemNameOfMatch = match.Groups[regex.GroupNumberFromName("itemName")];
				var itemName = itemNameOfMatch.Success ? itemNameOfMatch.Value : "";

				//获取集合模型
				IEnumerable items = reader.ReadCollection(model, itemName);
				if (items != null)
				{
					StringBuilder stringBuilder = new StringBuilder();
					foreach (var item in items)
					{
						if (item != null)
						{
							//item后置处理
							string tempTpl = reader.Pretreatment(item, itemContentTpl, model, items);

							stringBuilder.Append(RepalceProperties(item, reader, tempTpl, model, items) + "\n");
						}
					}

					return stringBuilder.ToString();
				}
				return "";
			});

			return currentTemplate;

		}

		public virtual string RepalceProperties(
			object model,
			Data.ITextTemplatePrintDataProvider reader,
			string tpl,
			object source = null,
			IEnumerable sourceCollection = null)
		{
			//遍历模型-替换属性值
			string propertyPattern = @"((\[\?)(?<caption>.*?))?(#{)(?<propertyName>.*?(([:：](?<format>.+?))?))(})((?<endWake>.*?)\?\])?";
			RegexOptions propertyOptions = RegexOptions.Multiline;
			Regex regex = new Regex(propertyPattern, propertyOptions);

			string currentTemplate = regex.Replace(tpl, match =>
			{
				Group propertyNameGroupMatch = match.Groups[regex.GroupNumberFromName("propertyName")];

				var propertyName = propertyNameGroupMatch.Success ? propertyNameGroupMatch.Value : string.Empty;

				Group formatValue = match.Groups[regex.GroupNumberFromName("format")];

				var format = formatValue.Success ? formatValue.Value : null;

				string value = reader.Read(model, propertyName, format, source, sourceCollection) ?? string.Empty;

				Group caption = match.Groups[regex.GroupNumberFromName("caption")];

				// In caption form, the whole segment disappears when the value is empty or a
				// listed zero or placeholder such as '0.00' or '无'; otherwise only the brackets
				// are dropped. Example: '[?Tip: #{Fee}?]' with value '5' becomes 'Tip: 5'.
				if (caption.Success)
				{
					string[] emptyArray = new string[] { "￥0", "￥0.0", "￥0.00", "¥0", "¥0.0", "¥0.00", "¥ 0", "¥ 0.0", "¥ 0.00", "0元", "0.0元", "0.00元", "0 元", "0.0 元", "0.00 元", "0", "0.0", "0.00", "0.000", "无", "null", "none", "default", "缺省" };

					if (string.IsNullOrEmpty(value) || emptyArray.Contains(value))
					{
						return string.Empty;
					}

					Group endWake = match.Groups[regex.GroupNumberFromName("endWake")];

					var end = endWake.Success ? endWake.Value : string.Empty;

					return caption.Value + value + end;
				}
				else
				{
					if (string.IsNullOrWhiteSpace(value))
					{
						return value;
					}

					return "@p#1#" + value + "#1#p@";
				}
			});
			return currentTemplate;
		}
	}
}
