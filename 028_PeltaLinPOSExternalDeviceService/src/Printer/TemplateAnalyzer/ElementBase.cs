/*
 * Defines the element tree a printer template is parsed into and the recursive build that writes
 * it out. Each element's Build pushes itself on the shared TemplateBuildArgs and asks BeforeBuild;
 * if allowed, the subclass appends its output. List elements build their children in order. Leaf
 * elements append literal text, formatted field values, divider lines or line breaks.
 * ItemListElement repeats its children once per item of a named collection, swapping the
 * current-item state on the args and restoring it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;


namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
	//可见元素的基类
	public abstract class ElementBase
	{
		private ElementListBase parent;		//父元素
		private int index;
		private int lastIndex;

		//生成行，通知子类生成一次行操作
		public void Build( TemplateBuildArgs args )
		{
			// The element stays on the args stack for its whole build, so nested children see it
			// as an ancestor; the matching pop runs whether or not BeforeBuild lets the build go
			// ahead.
			args.PushCurrentElement( this );		//当前元素入栈
			// When BeforeBuild returns false, neither OnBuild nor EndBuild is called, so the
			// element and its whole subtree produce nothing.
			if( args.BeforeBuild() )
			{
				this.OnBuild(args);	//通知子类生成行
				args.EndBuild();
			}
			args.PopCurrentElement( this );
		}

		protected abstract void OnBuild( TemplateBuildArgs args );	//生成行，由子类完成。

		//父节点
		public ElementListBase Parent
		{
			get { return parent; }
			internal set { parent = value; }
		}
	}


	//包含子元素的元素列表的基类
	public abstract class ElementListBase : ElementBase
	{
		#region 成员

		private List<ElementBase> children = new List<ElementBase>();	//子元素
		private ReadOnlyCollection<ElementBase> readOnlyChildren;

		#endregion



		//允许子元素类型
		protected abstract bool AllowItem( ElementBase item );


		//添加子元素
		public void AddItem( ElementBase item )
		{
			// Items the subclass rejects are dropped silently, with no exception and their Parent
			// left unchanged.
			if( this.AllowItem( item ) )
			{
				this.children.Add( item );
				item.Parent = this;
			}
		}

		internal ElementBase LastItem
		{
			get
			{
				// Returns null for an empty list instead of throwing.
				return children.Count > 0 ? children[children.Count - 1] : null;
			}
		}

		//子元素
		public ReadOnlyCollection<ElementBase> Children
		{
			get
			{
				var ret = readOnlyChildren;
				if( ret == null )
				{
					// The wrapper is created lazily, and CompareExchange stores it only if no
					// other thread got there first, so all callers share one instance. It is a
					// live view over children, so items added later still show up.
					Interlocked.CompareExchange<ReadOnlyCollection<ElementBase>>( ref readOnlyChildren, this.children.AsReadOnly(), null );
					ret = readOnlyChildren;
				}
				return ret;
			}
		}

		/// <summary>
		/// Visits depth first in pre-order, passing each child to action before its own
		/// descendants; for example, Root[List[A], B] gives List, A, B. The starting list itself is
		/// not passed.
		/// </summary>
		static void QueryChildren( Action<ElementBase> action, ElementListBase list )
		{
			foreach( ElementBase child in list.Children )
			{
				action( child );
				ElementListBase childList = child as ElementListBase;
				if( childList != null )
				{
					QueryChildren( action, childList );
				}
			}
		}

		//遍历所有子元素
		public void ForeachChildren( Action<ElementBase> action )
		{
			if( action == null ) throw new ArgumentNullException( "action" );
			QueryChildren( action, this );
		}


		//递归检查所有子元素是否满足指定的条件
		static bool AnyChildren( Func<ElementBase, bool> func, ElementListBase list )
		{
			// Uses the same pre-order walk as QueryChildren but stops at the first match; an empty
			// tree gives false.
			bool ret = false;
			foreach( ElementBase child in list.Children )
			{
				if( func( child ) )
				{
					ret = true;
					break;
				}
				ElementListBase childList = child as ElementListBase;
				if( childList != null && AnyChildren( func, childList ) )
				{
					ret = true;
					break;
				}
			}
			return ret;
		}

		//检查所有子元素是否满足指定的条件
		public bool AnyChildren( Func<ElementBase, bool> func )
		{
			if( func == null ) throw new ArgumentNullException( "func" );
			return AnyChildren( func, this );
		}


		protected override void OnBuild( TemplateBuildArgs args )
		{
			// Children build in insertion order, each through Build, so every child gets its own
			// push, BeforeBuild check and pop.
			foreach( ElementBase child in children )
			{
				child.Build( args );
			}
		}
	}


	//文本元素
	public class TextElement : ElementBase
	{
		private string value;
		
		public TextElement( string value )
		{
			this.value = value;
		}

		internal void Append( string str )
		{
			// String concatenation treats a null value as empty, so appending to a null-valued
			// element yields just str.
			this.value += str;
		}

		//文本值
		public string Value
		{
			get { return value; }
		}

		protected override void OnBuild( TemplateBuildArgs args )
		{
			args.Append( value );
		}
	}




	//字段元素
	public class FieldElement : ElementBase, IAllowAttributeElement
	{
		private string name;	//属性名
		private string format;
		private TemplateAttributeList attributeList;

		public FieldElement( string name, string format )
		{
			this.name = name;
			this.format = format;
			this.attributeList = new TemplateAttributeList();
		}

		//字段名
		public string Name
		{
			get { return name; }
		}

		public string Format
		{
			get { return format; }
		}

		public TemplateAttributeList AttributeList
		{
			get { return attributeList; }
		}


		public bool IsLineVisible( TemplateBuildArgs args )
		{
			TemplateFieldAttribute attr = args.GetFieldAttr( name );
			// A field with no registered attribute counts as visible.
			return attr == null || attr.IsLineVisible( args );
		}

		protected override void OnBuild( TemplateBuildArgs args )
		{
			//根据字段名获取字段信息
			string str = args.FormatFieldValue( this );

			args.Append( str );
		}
	}


	//直线元素
	public class LineElement : ElementBase
	{
		//直线填满一行
		public const int FullCharCount = -1;

		private int charCount;
		private string spliterChars;

		public LineElement( int charCount, string spliterChars )
		{
			this.charCount = charCount;
			this.spliterChars = spliterChars;
		}

		public int CharCount
		{
			get { return charCount; }
		}

		public string SpliterChars
		{
			get { return spliterChars; }
			set { spliterChars = value; }
		}


		public static string GetSpliter( string spliterChars, int spliterCharCount )
		{
			StringBuilder strBuilder = new StringBuilder();
			string ret = spliterChars;
			if( string.IsNullOrEmpty( ret ) ) ret = "-";
			// Appends whole copies of the pattern ("-" when null or empty) until at least
			// spliterCharCount characters are reached, so the result can run longer; for example,
			// "=-" with count 5 appends at i = 0, 2, 4 and gives six characters.
			for( int i = 0; i < spliterCharCount; i += ret.Length )
			{
				strBuilder.Append( ret );
			}
			return strBuilder.ToString();
		}



		protected override void OnBuild( TemplateBuildArgs args )
		{
			int count = this.charCount;
			// FullCharCount ignores spliterChars and prints a fixed dash string; zero and other
			// negative counts print nothing.
			if( count == FullCharCount )
			{
				string value = "--------------------------------";
				args.Append( value );
			}
			else if( count > 0 )
			{
				string value = GetSpliter( this.spliterChars, count );
				args.Append( value );
			}
		}
	}


	//走纸元素
	public class FeedElement : ElementBase
	{
		private int rowCount;

		public FeedElement( int rowCount )
		{
			this.rowCount = rowCount;
		}

		public int RowCount
		{
			get { return rowCount; }
		}

		protected override void OnBuild( TemplateBuildArgs args )
		{
			// Appends one CRLF per row; a count of zero or less adds nothing.
			for( int i = 0; i < rowCount; i++) args.Append( "\r\n" );
		}
	}




	//图片元素
	public class ImageElement : ElementListBase, IAllowAttributeElement
	{
		private ImageType type;
		private TemplateAttributeList attributeList;

		public ImageElement( ImageType type )
		{
			this.type = type;
			this.attributeList = new TemplateAttributeList();
		}

		public ImageType Type
		{
			get { return type; }
		}

		protected override bool AllowItem( ElementBase item )
		{
			// An image may only hold text and field content; any other element is rejected by
			// AddItem.
			return item is TextElement || item is FieldElement;
		}

		public TemplateAttributeList AttributeList
		{
			get { return attributeList; }
		}
	}



	//商品列表
	public class ItemListElement : ElementListBase, IWholeRowElement, IAllowSelectors, IAllowAttributeElement
	{
		private int level;
		private string name;
		private TemplateAttributeList attributeList;

		public ItemListElement( int level, string name, TemplateAttributeList attributeList )
		{
			this.level = level;
			this.name = name;
			// A null list is replaced with an empty one, so AttributeList is never null after
			// construction.
			if( attributeList == null ) attributeList = new TemplateAttributeList();
			this.attributeList = attributeList;
		}

		public int Level
		{
			get { return level; }
		}

		public string Name
		{
			get { return name; }
		}


		//增加选择器
		public void AddSelectorElement( SelectorElement elem )
		{
			if( selectors == null ) selectors = new List<SelectorElement>();
			selectors.Add( elem );
		}
		
		//查找是否有满足条件的选择器，此算法在字段比较多的时候存在效率问题
		public SelectorElement MatchSelector( ISelectorSource source )
		{
			if( selectors != null )
			{
				// Selectors are checked in the order they were added, and the first whose name the
				// item accepts wins.
				foreach( SelectorElement elem in selectors )
				{
					if( source.IsSelector( elem.Name ) )
					{
						return elem;
					}
				}
			}
			return null;
		}

		public List<SelectorElement> Selectors
		{
			get { return selectors; }
		}

		public TemplateAttributeList AttributeList
		{
			get { return attributeList; }
		}


		protected override bool AllowItem( ElementBase item )
		{
			// Only elements marked IWholeRowElement, such as nested item lists, can be children.
			return item is IWholeRowElement;
		}


		protected override void OnBuild( TemplateBuildArgs args )
		{
			//打印一组商品或对表赋值
			object value = args.GetListValue( name );
			// A missing or non-enumerable value prints nothing and leaves the args untouched.
			System.Collections.IEnumerable enumerable = value as System.Collections.IEnumerable;
			if( enumerable != null )
			{
				//修改foreach的状态
				var oldEnumerbale = args.CurrentCollection;
				args.CurrentCollection = enumerable;
				var oldIndex = args.CurrentCollectionIndex;
				// Starting at -1 means the increment at the top of each pass gives 0 for the first
				// item.
				args.CurrentCollectionIndex = -1;
				var oldInstance = args.PreviousInstance;
				args.PreviousInstance = null;

				//查找过滤器
				var filter = TemplateFieldManager.GetListFilter( args, name );

				// Paired with PopRoute after the loop, so the route stack is balanced around the
				// iteration.
				args.PushRoute( null );

				foreach( object instance in enumerable )
				{
					args.CurrentCollectionIndex++;	//增加集合索引
					// On the first pass, PreviousInstance takes whatever CurrentInstance held
					// before the loop.
					args.PreviousInstance = args.CurrentInstance;
					object instanceToPrint = instance;
					args.CurrentInstance = instanceToPrint;
					//查找选择器
					IEnumerable<ElementBase> elements = null;
					var selectorSource = instanceToPrint as ISelectorSource;
					if( selectorSource != null )
					{
						// A matching selector's children replace the list's own children for this
						// item, and the filter is then skipped.
						var selector = this.MatchSelector( selectorSource );
						if( selector != null )
						{
							elements = selector.Children;
						}
					}
					//查找过滤器
					if( elements == null )
					{
						if( filter != null )
						{
							// The filter may pick other elements and may replace or clear the item
							// through the ref argument.
							elements = filter.FilterElements( args, this, ref instanceToPrint );
						}
						if( elements == null )
						{
							elements = this.Children;
						}
					}
					// An item that the filter set to null is skipped entirely, although the
					// collection index has already counted it.
					if( instanceToPrint != null )
					{
						args.CurrentInstance = instanceToPrint;
						foreach( ElementBase child in elements )
						{
							child.Build( args );
						}
					}
				}

				args.PopRoute();

				//恢复foreach的状态
				args.PreviousInstance = oldInstance;
				args.CurrentCollectionIndex = oldIndex;
				args.CurrentCollection = oldEnumerbale;
			}
		}


		private List<SelectorElement> selectors = new List<SelectorElement>();
	}
}
