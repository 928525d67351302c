/*
 * Turns template attribute text into typed settings for printer template elements.
 * TemplateFieldArgs parses a "name:value;name" string into a case-insensitive dictionary and reads
 * entries back as strings, booleans or numbers. TemplateAttributeList keeps every raw key/value it
 * is given. For each SetValue it also looks the key up in a static handler table and, if a handler
 * exists, converts the value into a typed field such as alignment, font size, margins or
 * visibility checks. Every instance shares that table, which the static constructor fills once.
 * Setting the same key again, or another key that writes the same field, overwrites the earlier
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
	/// <summary>
	/// 字段参数
	/// </summary>
	public class TemplateFieldArgs : IEnumerable<KeyValuePair<string, string>>
	{
		#region 字段
		
		/// <summary>
		/// 所有参数
		/// </summary>
		private Dictionary<string, string> dicValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		
		#endregion

		#region 构造方法
		
		/// <summary>
		/// 构造方法
		/// </summary>
		private TemplateFieldArgs() 
		{
		}

		#endregion

		#region 方法

		/// <summary>
		/// 设置属性值
		/// </summary>
		/// <param name="key">属性名称</param>
		/// <param name="value">属性值</param>
		private void SetValue(string key, string value)
		{
			// A repeated name overwrites the earlier value. Because the dictionary ignores case,
			// "Width" and "width" are the same entry.
			dicValues[key] = value;
		}

		#endregion
		#region 静态方法

		/// <summary>
		/// 解析参数
		/// </summary>
		/// <param name="args">字段参数</param>
		/// <returns>返回参数集合</returns>
		internal static TemplateFieldArgs Parse(string args)
		{
			// Empty segments are dropped, so "a:1;;b" yields the two segments "a:1" and "b". Split
			// is called on args directly, so args must not be null.
			string[] vs = args.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			TemplateFieldArgs values = new TemplateFieldArgs();
			foreach (string v in vs) {
				//冒号分割参数名和参数值
				int index = v.IndexOf(':');

				//参数名和参数值
				string name, value;
				// A segment with no colon is a bare flag. "bold" becomes ("bold", "") and reads as
				// true in GetBooleanValue.
				if (index < 0) {
					//仅有参数名，不含参数值
					name = v;
					value = string.Empty;
				} else {
					// Only the first colon separates name from value, so "time:12:30" gives name
					// "time" and value "12:30". Neither part is trimmed.
					name = v.Substring(0, index);
					value = v.Substring(index + 1);
				}
				
				values.SetValue(name, value);
			}
			// Parse always returns a new instance. The shared Empty instance can never gain
			// entries, because SetValue is private.
			return values;
		}
		
		#endregion
		#region 公共属性

		/// <summary>
		/// 获取一个空的参数集合
		/// </summary>
		public static readonly TemplateFieldArgs Empty = new TemplateFieldArgs();

		#endregion
		#region IEnumerable<KeyValuePair<string,string>> 成员

		/// <summary>
		/// 是否存在某个参数
		/// </summary>
		/// <param name="key">字段参数名</param>
		/// <returns>是否存在指定的字段参数</returns>
		public bool HasValue(string key)
		{
			return dicValues.ContainsKey(key);
		}

		/// <summary>
		/// 获取字段参数的值
		/// </summary>
		/// <param name="key">字段参数名</param>
		/// <returns>返回字段参数值</returns>
		public string GetValue(string key)
		{
			string value;
			// Returns null only when the name is absent. A bare flag returns an empty string
			// instead.
			if (dicValues.TryGetValue(key, out value)) return value;
			return null;
		}

		/// <summary>
		/// 获取字段参数的布尔值
		/// </summary>
		/// <param name="key">字段参数名</param>
		/// <param name="defaultValue">默认值</param>
		/// <returns>返回字段参数值</returns>
		public bool GetBooleanValue(string key, bool defaultValue)
		{
			string value;
			// For a present key, an empty value counts as true, and "0" or "false" (any case)
			// count as false. Any other text is true, so "no" gives true. An absent key gives
			// defaultValue.
			if (dicValues.TryGetValue(key, out value)) return string.IsNullOrEmpty(value) || value != "0" && !string.Equals(value, "false", StringComparison.OrdinalIgnoreCase);
			return defaultValue;
		}

		/// <summary>
		/// 获取字段参数的整数
		/// </summary>
		/// <param name="key">字段参数名</param>
		/// <param name="defaultValue">默认值</param>
		/// <returns>返回字段参数值</returns>
		public int GetIntValue(string key, int defaultValue)
		{
			string value;
			int iValue;
			// An empty or non-integer value falls back to the default: "12" gives 12, while "abc"
			// or "" give defaultValue.
			if (dicValues.TryGetValue(key, out value) && !string.IsNullOrEmpty(value) && int.TryParse(value, out iValue)) return iValue;
			return defaultValue;
		}

		/// <summary>
		/// 获取字段参数的长整数
		/// </summary>
		/// <param name="key">字段参数名</param>
		/// <param name="defaultValue">默认值</param>
		/// <returns>返回字段参数值</returns>
		public long GetLongValue(string key, long defaultValue)
		{
			string value;
			long iValue;
			// Follows the same rule as GetIntValue, but covers the long range, so "3000000000"
			// parses here although it would overflow an int.
			if (dicValues.TryGetValue(key, out value) && !string.IsNullOrEmpty(value) && long.TryParse(value, out iValue)) return iValue;
			return defaultValue;
		}

		

		IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator()
		{
			// Yields the parsed pairs straight from the dictionary, so a foreach sees each name
			// once, holding its last value.
			return ((IEnumerable<KeyValuePair<string, string>>)this.dicValues).GetEnumerator();
		}

		#endregion

		#region IEnumerable 成员

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)this.dicValues).GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// 模板属性集合
	/// </summary>
	public class TemplateAttributeList : IEnumerable<KeyValuePair<string, string>>
	{
		#region 字段

		/// <summary>
		/// 所有属性值
		/// </summary>
		private Dictionary<string, string> dicValues = new Dictionary<string, string>();

		#endregion
		#region 属性

		/// <summary>
		/// 属性值委托
		/// </summary>
		/// <param name="attrs">属性集合</param>
		/// <param name="key">属性名</param>
		/// <param name="value">属性值</param>
		private delegate void ProcessAttributeCallback(TemplateAttributeList attrs, string key, string value);

		/// <summary>
		/// 处理属性列表
		/// </summary>
		private static Dictionary<string, ProcessAttributeCallback> dicProcess;

		/// <summary>
		/// 对齐属性
		/// </summary>
		private ElementAlign align;

		/// <summary>
		/// 字体大小属性
		/// </summary>
		private ElementFontSize fontSize;

		/// <summary>
		/// 字体大小属性
		/// </summary>
		private int fontSizeValue;

		/// <summary>
		/// 大小属性
		/// </summary>
		private Size size;

		/// <summary>
		/// 粗体属性
		/// </summary>
		private bool isBlod;

		/// <summary>
		/// 多色属性
		/// </summary>
		private bool isMultiColor;

		/// <summary>
		/// 反色属性
		/// </summary>
		private bool isBgColor;

		/// <summary>
		/// 增加前缀
		/// </summary>
		private string prefix;

		/// <summary>
		/// 增加后缀
		/// </summary>
		private string suffix;

		/// <summary>
		/// 判断字段
		/// </summary>
		private string[] checkFields;

		/// <summary>
		/// 判断集合字段
		/// </summary>
		private string[] checkListFields;

		/// <summary>
		/// 字段参数
		/// </summary>
		private TemplateFieldArgs fieldArgs;

		/// <summary>
		/// 行高
		/// </summary>
		private int lineHeight;

		/// <summary>
		/// 字体样式
		/// </summary>
		private string fontStyle;

		/// <summary>
		/// 字体粗细
		/// </summary>
		private string fontWeight;

		/// <summary>
		/// 字体名
		/// </summary>
		private string fontFamily;

		/// <summary>
		/// 内间距
		/// </summary>
		private int[] padding;

		/// <summary>
		/// 外边距
		/// </summary>
		private int[] margin;

		/// <summary>
		/// 边框线宽
		/// </summary>
		private int[] borders;

		/// <summary>
		/// 虚线边框标志
		/// </summary>
		private bool isDottedBorder;

		/// <summary>
		/// 过滤标记，多个标记之间通过逗号分隔
		/// </summary>
		private string[] filterTags;

		/// <summary>
		/// 撑满整行
		/// </summary>
		private bool isFullWidth;

		/// <summary>
		/// 伸缩比例
		/// </summary>
		private decimal? scalePercent;

		#endregion
		#region 静态构造方法

		/// <summary>
		/// 静态构造方法
		/// </summary>
		static TemplateAttributeList()
		{
			// Handler lookup ignores case, so "LineHeight" and "lineheight" both reach
			// ProcessLineHeight. The table is static and shared by all instances. The key "blod"
			// is matched exactly as spelled.
			dicProcess = new Dictionary<string, ProcessAttributeCallback>(StringComparer.OrdinalIgnoreCase);
			dicProcess["align"] = ProcessAlign;
			dicProcess["size"] = ProcessSize;
			// "font" and "fontSize" both write fontSizeValue, so whichever is set last wins.
			// "font" can also set the named fontSize enum instead.
			dicProcess["font"] = ProcessFont;
			dicProcess["blod"] = ProcessBlod;
			dicProcess["prefix"] = ProcessPrefix;
			dicProcess["suffix"] = ProcessSuffix;
			dicProcess["check"] = ProcessCheck;
			dicProcess["checkList"] = ProcessCheckList;
			dicProcess["args"] = ProcessFieldArgs;
			dicProcess["lineHeight"] = ProcessLineHeight;
			dicProcess["fontSize"] = ProcessFontSize;
			dicProcess["fontStyle"] = ProcessFontStyle;
			dicProcess["fontWeight"] = ProcessFontWeight;
			dicProcess["fontFamily"] = ProcessFontFamily;
			dicProcess["padding"] = ProcessPadding;
			dicProcess["margin"] = ProcessMargin;
			dicProcess["borderWeight"] = ProcessBorderWeight;
			dicProcess["borderStyle"] = ProcessBorderStyle;
			dicProcess["filterTag"] = ProcessFilterTag;
			dicProcess["isFullWidth"] = ProcessIsFullWidth;
			dicProcess["color"] = ProcessMultiColor;
			dicProcess["bgcolor"] = ProcessBackColor;
			dicProcess["scalePercent"] = ProcessScalePercent;
		}

		#endregion

		#region 静态方法

		private static bool EqualsString(string str1, string str2)
		{
			// Compares ordinally and ignores case. It also accepts nulls: two nulls are equal, and
			// null never equals a literal.
			return StringComparer.OrdinalIgnoreCase.Equals(str1, str2);
		}

		private static void ProcessAlign(TemplateAttributeList attrs, string key, string value)
		{
			// An unrecognised value leaves align as it was, which is its default enum value if
			// align was never set.
			if (EqualsString(value, "left")) attrs.align = ElementAlign.Left;
			else if (EqualsString(value, "center")) attrs.align = ElementAlign.Center;
			else if (EqualsString(value, "right")) attrs.align = ElementAlign.Right;
		}

		private static void ProcessSize(TemplateAttributeList attrs, string key, string value)
		{
			// Expects "width*height", for example "200*50" gives Size(200, 50). Any other number
			// of parts, or a non-integer part, leaves size unchanged.
			string[] vs = value.Split(new char[] { '*' });
			if (vs.Length == 2) {
				int width, height;
				if (int.TryParse(vs[0], out width) && int.TryParse(vs[1], out height)) attrs.size = new Size(width, height);
			}
		}

		private static void ProcessFont(TemplateAttributeList attrs, string key, string value)
		{
			int fsValue;
			// A number such as "24" goes to fontSizeValue and returns without touching the named
			// fontSize. Named sizes map to the enum, and any other text is ignored.
			if (int.TryParse(value, out fsValue)) {
				attrs.fontSizeValue = fsValue;
				return;
			}

			if (EqualsString(value, "normal")) attrs.fontSize = ElementFontSize.Normal;
			else if (EqualsString(value, "middle")) attrs.fontSize = ElementFontSize.Middle;
			else if (EqualsString(value, "large")) attrs.fontSize = ElementFontSize.Large;
			else if (EqualsString(value, "super")) attrs.fontSize = ElementFontSize.SuperLarge;
		}

		private static void ProcessBlod(TemplateAttributeList attrs, string key, string value)
		{
			// Only "true" (any case) enables bold. "1" or "yes" set it to false.
			attrs.isBlod = EqualsString(value, "true");
		}

		private static void ProcessPrefix(TemplateAttributeList attrs, string key, string value)
		{
			attrs.prefix = value;
		}

		private static void ProcessSuffix(TemplateAttributeList attrs, string key, string value)
		{
			attrs.suffix = value;
		}

		private static void ProcessCheck(TemplateAttributeList attrs, string key, string value)
		{
			// An empty value keeps any earlier list. A non-empty value replaces it completely.
			if (!string.IsNullOrEmpty(value)) {
				attrs.checkFields = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < attrs.checkFields.Length; i++) {
					string checkField = attrs.checkFields[i].Trim();

					int startTag = 0;
					int endTag = 0;
					if (checkField.StartsWith("#{")) startTag = 2;
					if (checkField.EndsWith("}")) endTag = 1;
					// Strips the "#{...}" wrapper: " #{Name} " is trimmed to "#{Name}", which has
					// startTag 2 and endTag 1, so Substring(2, 7-2-1) gives "Name".
					if (startTag > 0 || endTag > 0) checkField = checkField.Substring(startTag, checkField.Length - startTag - endTag);
					attrs.checkFields[i] = checkField;
				}
			}
		}

		private static void ProcessCheckList(TemplateAttributeList attrs, string key, string value)
		{
			if (!string.IsNullOrEmpty(value)) {
				attrs.checkListFields = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < attrs.checkListFields.Length; i++) {
					string checkField = attrs.checkListFields[i].Trim();

					int startTag = 0;
					int endTag = 0;
					if (checkField.StartsWith("#{")) startTag = 2;
					if (checkField.EndsWith("}")) endTag = 1;
					if (startTag > 0 || endTag > 0) {
						if (startTag + 1 == endTag) {
							checkField = string.Empty;
						} else {
							// For a fully wrapped entry, "#{Items}" becomes "Items", which is then
							// passed to TemplateFieldManager.GetListValue in CheckElementVisible.
							checkField = checkField.Substring(startTag, checkField.Length - startTag - endTag);
						}
					}
					attrs.checkListFields[i] = checkField;
				}
			}
		}

		private static void ProcessFieldArgs(TemplateAttributeList attrs, string key, string value)
		{
			// An empty value keeps the earlier fieldArgs. If "args" is never set, FieldArgs stays
			// null rather than TemplateFieldArgs.Empty.
			if (!string.IsNullOrEmpty(value)) attrs.fieldArgs = TemplateFieldArgs.Parse(value);
		}

		private static void ProcessLineHeight(TemplateAttributeList attrs, string key, string value)
		{
			int n;
			// Zero, negative or non-numeric values are ignored, so lineHeight stays 0.
			// HasStyleValue reads 0 as not set.
			if (int.TryParse(value, out n) && n > 0) attrs.lineHeight = n;
		}

		private static void ProcessFontSize(TemplateAttributeList attrs, string key, string value)
		{
			int n;
			if (int.TryParse(value, out n) && n > 0) attrs.fontSizeValue = n;
		}

		private static void ProcessFontStyle(TemplateAttributeList attrs, string key, string value)
		{
			attrs.fontStyle = value;
		}

		private static void ProcessFontWeight(TemplateAttributeList attrs, string key, string value)
		{
			attrs.fontWeight = value;
		}

		private static void ProcessFontFamily(TemplateAttributeList attrs, string key, string value)
		{
			attrs.fontFamily = value;
		}

		private static int[] ParseMargin(string value, int defaultValue)
		{
			// Splits on commas and spaces, so "5,10" and "5 10" parse the same way. At most four
			// entries are read, and a non-integer entry keeps defaultValue.
			string[] vs = value.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			int[] ms = new int[] { defaultValue, defaultValue, defaultValue, defaultValue };
			int len = ms.Length;
			if (len > vs.Length) len = vs.Length;
			for (int i = 0; i < len; i++) {
				int n;
				if (int.TryParse(vs[i], out n)) ms[i] = n;
			}
			if (len == 1) {
				// A single value fills all four slots, so "5" gives [5,5,5,5].
				ms[1] = ms[2] = ms[3] = ms[0] = ms[0];
			} else {
				// Otherwise slot 2 copies slot 0 and slot 3 copies slot 1, so "5,10" gives
				// [5,10,5,10]. An empty string takes this branch and returns all defaults.
				ms[2] = ms[0];
				ms[3] = ms[1];
			}
			return ms;
		}

		private static void ProcessPadding(TemplateAttributeList attrs, string key, string value)
		{
			attrs.padding = ParseMargin(value, 0);
		}

		private static void ProcessMargin(TemplateAttributeList attrs, string key, string value)
		{
			attrs.margin = ParseMargin(value, 0);
		}

		private static void ProcessBorderWeight(TemplateAttributeList attrs, string key, string value)
		{
			attrs.borders = ParseMargin(value, 0);
		}

		private static void ProcessBorderStyle(TemplateAttributeList attrs, string key, string value)
		{
			// Only "dot" (any case) sets the dotted flag. Any other value clears it.
			attrs.isDottedBorder = EqualsString(value, "dot");
		}

		private static void ProcessFilterTag(TemplateAttributeList attrs, string key, string value)
		{
			// Entries are neither trimmed nor filtered, so "a,,b" keeps an empty middle entry and
			// "a, b" keeps " b".
			attrs.filterTags = value.Split(new char[] { ',' });
		}

		private static void ProcessIsFullWidth(TemplateAttributeList attrs, string key, string value)
		{
			attrs.isFullWidth = EqualsString(value, "true");
		}

		private static void ProcessMultiColor(TemplateAttributeList attrs, string key, string value)
		{
			attrs.isMultiColor = EqualsString(value, "true");
		}

		private static void ProcessBackColor(TemplateAttributeList attrs, string key, string value)
		{
			attrs.isBgColor = EqualsString(value, "true");
		}

		private static void ProcessScalePercent(TemplateAttributeList attrs, string key, string value)
		{
			decimal n;
			// decimal.TryParse uses the current culture, so the decimal separator depends on the
			// host. Unparsable text leaves scalePercent unchanged.
			if (decimal.TryParse(value, out n)) attrs.scalePercent = n;
		}

		#endregion

		#region 方法

		/// <summary>
		/// 设置属性值
		/// </summary>
		/// <param name="key">属性名称</param>
		/// <param name="value">属性值</param>
		public void SetValue(string key, string value)
		{
			// The raw value is stored even for keys with no handler. This dictionary compares
			// case-sensitively, so "Align" and "align" are kept as separate raw entries even
			// though both update align.
			this.dicValues[key] = value;

			//按照属性设置附加值
			ProcessAttributeCallback callback;
			// Typed fields change only for keys in the handler table. Other keys are available
			// only through GetValue and TryGetValue.
			if (dicProcess.TryGetValue(key, out callback)) callback(this, key, value);
		}

		/// <summary>
		/// 获取属性值
		/// </summary>
		/// <param name="key">属性名称</param>
		/// <returns>返回属性值</returns>
		public string GetValue(string key)
		{
			string value;
			dicValues.TryGetValue(key, out value);
			// Returns null when the key is absent, because TryGetValue leaves the out value at its
			// default.
			return value;
		}

		public bool TryGetValue(string key, out string value)
		{
			return dicValues.TryGetValue(key, out value);
		}

		/// <summary>
		/// 检查输出值是否有效
		/// </summary>
		/// <param name="args">打印机绑定上下文对象</param>
		/// <returns>输出值是否有效</returns>
		public bool CheckElementVisible(TemplateBuildArgs args)
		{
			// Each group of checks is skipped when it is empty. When present, a group passes if
			// any one member passes. For "check:#{A},#{B}", the element stays visible if A or B
			// formats to non-empty text.
			bool visible = true;
			if (CheckFields != null && CheckFields.Length > 0) {
				visible = false;
				foreach (string checkField in CheckFields) {
					string formatResult = args.FormatFieldValue(checkField, null);
					if (!string.IsNullOrEmpty(formatResult)) {
						visible = true;
						break;
					}
				}
			}

			// The list checks run only if the field checks passed, so both groups must pass for
			// the element to be shown.
			if (visible) {
				if (CheckListFields != null && CheckListFields.Length > 0) {
					visible = false;
					foreach (string checkListField in CheckListFields) {
						// A null list fails only that entry. A non-null value that is not
						// IEnumerable would make this cast throw.
						IEnumerable list = (IEnumerable)TemplateFieldManager.GetListValue(args, checkListField);
						if (list != null) {
							int i = 0;
							// Only whether the list has at least one item matters, so the loop
							// stops after the first element.
							foreach (object item in list) {
								i++;
								if (i > 0) {
									break;
								}
							}
							if (i > 0) {
								visible = true;
								break;
							}
						}
					}
				}
			}

			return visible;
		}

		#endregion
		#region 公共属性

		/// <summary>
		/// 返回是否有效的样式
		/// </summary>
		public bool HasStyleValue
		{
			// True when any typed setting differs from its unset state. Prefix, suffix, checks,
			// args, filterTags and the dotted-border flag are not counted here.
			get { return this.align != ElementAlign.Left || this.size != Size.Empty || this.fontSize != ElementFontSize.Normal || this.isBlod || this.isMultiColor || this.isBgColor || this.lineHeight > 0 || !string.IsNullOrEmpty(this.fontStyle) || !string.IsNullOrEmpty(this.fontWeight) || !string.IsNullOrEmpty(this.fontFamily) || padding != null || margin != null || borders != null || this.fontSizeValue > 0 || isFullWidth || scalePercent != null; }
		}

		/// <summary>
		/// 对齐属性
		/// </summary>
		public ElementAlign Align
		{
			get { return align; }
		}

		/// <summary>
		/// 字体大小属性
		/// </summary>
		public ElementFontSize FontSize
		{
			get { return fontSize; }
		}

		/// <summary>
		/// 大小属性
		/// </summary>
		public Size Size
		{
			get { return size; }
		}

		/// <summary>
		/// 粗体属性
		/// </summary>
		public bool IsBlod
		{
			get { return isBlod; }
		}

		/// <summary>
		/// 多色属性
		/// </summary>
		public bool IsMultiColor
		{
			get { return isMultiColor; }
		}

		/// <summary>
		/// 反色属性
		/// </summary>
		public bool IsBgColor
		{
			get { return isBgColor; }
		}

		/// <summary>
		/// 行距属性
		/// </summary>
		public int LineHeight
		{
			get { return lineHeight; }
		}

		/// <summary>
		/// 增加前缀
		/// </summary>
		public string Prefix
		{
			get { return prefix; }
		}

		/// <summary>
		/// 增加后缀
		/// </summary>
		public string Suffix
		{
			get { return suffix; }
		}

		/// <summary>
		/// 判断字段
		/// </summary>
		public string[] CheckFields
		{
			// Holds names already stripped of "#{" and "}". It is null until a non-empty "check"
			// value is set.
			get { return checkFields; }
		}

		/// <summary>
		/// 判断集合字段
		/// </summary>
		public string[] CheckListFields
		{
			get { return checkListFields; }
		}

		/// <summary>
		/// 字段参数
		/// </summary>
		public TemplateFieldArgs FieldArgs
		{
			// Null unless a non-empty "args" attribute was set.
			get { return fieldArgs; }
		}

		/// <summary>
		/// 字体样式
		/// </summary>
		public string FontStyle
		{
			get { return fontStyle; }
		}

		/// <summary>
		/// 字体粗细
		/// </summary>
		public string FontWeight
		{
			get { return fontWeight; }
		}

		/// <summary>
		/// 字体名
		/// </summary>
		public string FontFamily
		{
			get { return fontFamily; }
		}

		/// <summary>
		/// 内间距
		/// </summary>
		public int[] Padding
		{
			// Null until "padding" is set. After that it always has four entries built by
			// ParseMargin.
			get { return padding; }
		}

		/// <summary>
		/// 外边距
		/// </summary>
		public int[] Margin
		{
			get { return margin; }
		}

		/// <summary>
		/// 边框线宽
		/// </summary>
		public int[] Borders
		{
			get { return borders; }
		}

		/// <summary>
		/// 字体大小属性
		/// </summary>
		public int FontSizeValue
		{
			get
			{
				// Returns -1 for "not set", so callers can tell a real size apart from zero or
				// negative input, which is never stored.
				if (fontSizeValue > 0) return fontSizeValue;
				return -1;
			}
		}

		/// <summary>
		/// 过滤配置，多个配置之间使用逗号分隔
		/// </summary>
		public string[] FilterTags
		{
			// Null until "filterTag" is set. Entries are kept exactly as split, including empty
			// ones.
			get { return filterTags; }
		}

		/// <summary>
		/// 撑满整行
		/// </summary>
		public bool IsFullWidth
		{
			get { return isFullWidth; }
		}

		/// <summary>
		/// 伸缩比例
		/// </summary>
		public decimal? ScalePercent
		{
			// Null when unset or when the value could not be parsed.
			get { return scalePercent; }
		}

		#endregion
		#region IEnumerable<KeyValuePair<string,string>> 成员

		IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator()
		{
			// Yields the raw key/value pairs, including keys that have no handler, under the case
			// the caller used.
			return ((IEnumerable<KeyValuePair<string, string>>)this.dicValues).GetEnumerator();
		}

		#endregion

		#region IEnumerable 成员

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Exposes the same raw dictionary for non-generic enumeration, with items typed as
			// KeyValuePair<string, string>.
			return ((IEnumerable)this.dicValues).GetEnumerator();
		}

		#endregion
	}
}
