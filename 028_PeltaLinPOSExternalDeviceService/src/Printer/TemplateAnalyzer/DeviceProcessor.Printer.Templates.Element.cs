using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
	/// <summary>
	/// 整行元素
	/// </summary>
	public class RowElement : ElementListBase, IWholeRowElement
	{
		#region 方法

		/// <summary>
		/// 判断子元素是否有效
		/// </summary>
		/// <param name="item">子元素</param>
		/// <returns>返回子元素是否有效</returns>
		protected override bool AllowItem(ElementBase item)
		{
			//而整行元素需要重新选中一行
			if (item is IWholeRowElement) return false;
			return true;
		}

		/// <summary>
		/// 获取输出内容
		/// </summary>
		/// <param name="args">打印机绑定上下文对象</param>
		protected override void OnBuild(TemplateBuildArgs args)
		{
			// Each row ends with CRLF after its children, so the printer starts a new line.
			base.OnBuild(args);

			//换行
			args.Builder.Append("\r\n");
		}

		#endregion
	}

	/// <summary>
	/// "@"或"@n"占位标记元素
	/// </summary>
	public class PlaceholderElement : ElementListBase, IAllowAttributeElement
	{
		#region 字段
		
		/// <summary>
		/// 占位类型
		/// </summary>
		private PlaceholderType type;

		/// <summary>
		/// 所有属性集合
		/// </summary>
		private TemplateAttributeList attributeList = new TemplateAttributeList();

		#endregion
		#region 构造方法

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="type">占位类型</param>
		public PlaceholderElement(PlaceholderType type)
		{
			this.type = type;
		}

		#endregion
		#region 公共属性

		/// <summary>
		/// 占位类型
		/// </summary>
		public PlaceholderType Type
		{
			get { return type; }
		}
		#endregion
		#region IAllowAttributeElement 成员

		/// <summary>
		/// 所有属性集合
		/// </summary>
		public TemplateAttributeList AttributeList
		{
			get { return attributeList; }
		}
		#endregion

		#region ElementListBase 成员

		/// <summary>
		/// 判断子元素是否有效
		/// </summary>
		/// <param name="item">子元素</param>
		/// <returns>返回子元素是否有效</returns>
		protected override bool AllowItem(ElementBase item)
		{
			// A placeholder holds only inline text and field content.
			return (item is TextElement || item is FieldElement);
		}

		#endregion
	}

	/// <summary>
	/// 选择器元素
	/// </summary>
	public class SelectorElement : ElementListBase, IWholeRowElement
	{
		#region 字段

		/// <summary>
		/// 选择器名称
		/// </summary>
		private string name;
		#endregion
		#region 构造方法
		
		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="name">选择器名称</param>
		public SelectorElement(string name)
		{
			this.name = name;
		}

		#endregion

		#region 公共属性
		
		/// <summary>
		/// 选择器名称
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		#endregion
		#region ElementListBase 成员

		/// <summary>
		/// 判断子元素是否有效
		/// </summary>
		/// <param name="item">子元素</param>
		/// <returns>返回子元素是否有效</returns>
		protected override bool AllowItem(ElementBase item)
		{
			return (item is IWholeRowElement);
		}

		/// <summary>
		/// 获取输出内容
		/// </summary>
		/// <param name="args">打印机绑定上下文对象</param>
		protected override void OnBuild(TemplateBuildArgs args)
		{
			// The children are whole-row elements that handle their own line endings. No extra
			// line break is added here.
			foreach (ElementBase itemElement in this.Children) itemElement.Build(args);
		}

		#endregion
	}

	/// <summary>
	/// Table标记
	/// </summary>
	public class TableElement : ElementListBase, IWholeRowElement, IAllowAttributeElement
	{
		#region 字段

		/// <summary>
		/// 父级集合
		/// </summary>
		private TableElement parentTable;

		/// <summary>
		/// 列宽
		/// </summary>
		private int[] originColumnWidths;

		/// <summary>
		/// 列宽
		/// </summary>
		private int[] columnWidths;

		/// <summary>
		/// 所有属性集合
		/// </summary>
		private TemplateAttributeList attributeList = new TemplateAttributeList();
		#endregion
		#region 构造方法

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="parentTable">父表格</param>
		/// <param name="columnWidths">列宽集合</param>
		public TableElement(TableElement parentTable, int[] columnWidths)
		{
			this.parentTable = parentTable;
			// Both fields hold the same array until RecalcColumnWidths replaces columnWidths with
			// a copy. The original widths are never changed, so recalculation can be repeated.
			this.columnWidths = this.originColumnWidths = columnWidths;
		}
		#endregion

		#region 公共属性
		
		/// <summary>
		/// 父级集合
		/// </summary>
		public TableElement ParentTable
		{
			get { return parentTable; }
		}

		/// <summary>
		/// 列宽
		/// </summary>
		public int[] ColumnWidths
		{
			get { return columnWidths; }
		}
		#endregion

		#region 方法

		/// <summary>
		/// 重新计算列宽
		/// </summary>
		/// <param name="totalWidth">标签总宽度</param>
		public void RecalcColumnWidths(int totalWidth)
		{
			if (totalWidth > 0 && this.originColumnWidths != null) {
				int colCount = this.originColumnWidths.Length;
				int colIndex = -1;
				for (int i = 0; i < colCount; i++) {
					// -1 marks the column that fills the remaining width. Only the first such
					// column is filled.
					int LL = this.originColumnWidths[i];

					//仅支持最后一个宽度为-1的情况
					if (LL == -1) {
						colIndex = i;
						break;
					}
				}
				if (colIndex >= 0) {
					int LL = totalWidth;
					for (int i = 0; i < colCount; i++) {
						if (i == colIndex) continue;
						// For example, with total 48 and widths [10,-1,8], the middle column gets
						// 48-10-8 = 30. If the fixed columns exceed the total, the filler column
						// is set to 0.
						LL -= this.originColumnWidths[i];
					}
					if (LL < 0) LL = 0;

					int[] newColumnWidths = new int[colCount];
					Array.Copy(this.originColumnWidths, newColumnWidths, colCount);
					newColumnWidths[colIndex] = LL;

					this.columnWidths = newColumnWidths;
				} else this.columnWidths = this.originColumnWidths;
			}
		}
		#endregion
		#region IAllowAttributeElement 成员

		/// <summary>
		/// 所有属性集合
		/// </summary>
		public TemplateAttributeList AttributeList
		{
			get { return attributeList; }
		}

		#endregion
		#region ElementListBase 成员

		/// <summary>
		/// 判断子元素是否有效
		/// </summary>
		/// <param name="item">子元素</param>
		/// <returns>返回子元素是否有效</returns>
		protected override bool AllowItem(ElementBase item)
		{
			return (item is IWholeRowElement);
		}

		#endregion
	}

	/// <summary>
	/// 表格单元格标记
	/// </summary>
	public class TableCellElement : ElementListBase
	{

		#region 字段

		/// <summary>
		/// 所属的表
		/// </summary>
		private TableElement table;

		/// <summary>
		/// 下标
		/// </summary>
		private int index;

		#endregion
		#region 构造方法
		
		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="table">所属的表</param>
		/// <param name="index">下标</param>
		public TableCellElement(TableElement table, int index)
		{
			this.table = table;
			this.index = index;
		}

		
		#endregion

		#region 公共属性
		
		/// <summary>
		/// 所属的表
		/// </summary>
		public TableElement Table
		{
			get { return table; }
		}

		/// <summary>
		/// 下标
		/// </summary>
		public int Index
		{
			get { return index; }
		}

		/// <summary>
		/// 宽度
		/// </summary>
		public int Width
		{
			// Index must lie within the table's column count. Widths are read at access time, so
			// they follow the latest recalculation.
			get { return table.ColumnWidths[this.index]; }
		}

		#endregion
		#region ElementListBase 成员

		/// <summary>
		/// 判断子元素是否有效
		/// </summary>
		/// <param name="item">子元素</param>
		/// <returns>返回子元素是否有效</returns>
		protected override bool AllowItem(ElementBase item)
		{
			// Cells take only inline content. A whole-row element cannot be placed inside a cell.
			return !(item is IWholeRowElement);
		}

		#endregion
	}

	/// <summary>
	/// Block标记
	/// </summary>
	public class BlockElement : ElementListBase, IWholeRowElement, IAllowAttributeElement
	{
		#region IAllowAttributeElement 成员

		/// <summary>
		/// 所有属性集合
		/// </summary>
		public TemplateAttributeList AttributeList
		{
			get { return attributeList; }
		}
		/// <summary>
		/// 所有属性集合
		/// </summary>
		private TemplateAttributeList attributeList = new TemplateAttributeList();

		#endregion
		#region ElementListBase 成员

		/// <summary>
		/// 判断子元素是否有效
		/// </summary>
		/// <param name="item">子元素</param>
		/// <returns>返回子元素是否有效</returns>
		protected override bool AllowItem(ElementBase item)
		{
			return (item is IWholeRowElement);
		}

		#endregion
	}

	/// <summary>
	/// 模板解析异常
	/// </summary>
	public class TemplateParseException : Exception
	{
		#region 构造方法

		/// <summary>
		/// 构造方法
		/// </summary>
		public TemplateParseException()
		{ 
		}

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="message">异常信息</param>
		public TemplateParseException(string message) : base(message)
		{ 
		}

		#endregion
	}
}
