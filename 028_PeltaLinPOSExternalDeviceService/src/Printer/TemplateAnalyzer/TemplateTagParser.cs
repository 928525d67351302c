/*
 * Turns a print template string into an element tree in one forward scan, then builds output by
 * walking that tree with a new TemplateBuildArgs. Parsing keeps two positions: index marks the
 * start of text not yet consumed and offset is the scan cursor. AcceptToText flushes the span
 * between them into a TextElement, AcceptOffset commits, and SuspendOffset with ResumeOffset save
 * and restore both for backtracking when a tag proves incomplete. Each line is first tried as a
 * block tag (#item, #selector, #table, #{:start} and their end tags) that opens or closes a
 * nesting level. Otherwise the line becomes a RowElement whose inline tags are parsed by
 * ParseInnerElements. An optional interceptor is given the source span of every block and row.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
	/// <summary>
	/// 模板标签解析器
	/// </summary>
	/// <remarks>
	/// 打印标签的解析规则：
	///		以'#'开始的标签始终作为标签解析,无法解析时，'#'被视为文本。
	/// </remarks>
	public class TemplateTagParser
	{
		string template;
		/// <summary>
		/// Text from index up to offset is pending literal text that has not yet been placed in an
		/// element.
		/// </summary>
		int index, offset, length;
		RootElement root;
		/// <summary>
		/// The list element that new items are added to; block tags move it down into a new element
		/// and their end tags move it back to the parent.
		/// </summary>
		ElementListBase current;
		TemplateParsingBuilder parsingBuilder;
		ITemplateParsingInterceptor parsingInterceptor;

		/// <summary>
		/// 解析指定的模板
		/// </summary>
		/// <param name="template">模板字符串</param>
		public void Parse(string template)
		{
			this.template = template;
			this.length = this.template.Length;
			this.index = this.offset = 0;
			// Each call starts over, replacing any tree from an earlier Parse.
			this.current = this.root = new RootElement();

			while (this.offset < this.length)
			{
				// Each line is offered to ParseBlock first; if it is not a block tag the positions
				// are restored and the line is parsed as a row.
				if (!this.ParseBlock())
					this.ParseRow();
			}
		}

		public void Parse(string template, TemplateParsingBuilder parsingBuilder, ITemplateParsingInterceptor parsingInterceptor)
		{
			this.parsingBuilder = parsingBuilder;
			// The builder is linked to this parser before scanning, since the interceptor receives
			// the builder in every callback.
			this.parsingBuilder.Parser = this;
			this.parsingInterceptor = parsingInterceptor;
			this.Parse(template);
		}

		public string Build(IPrintAdapter printAdapter, object instance, ITemplateElementBuildProxy buildProxy)
		{
			TemplateStringBuilder builder = new TemplateStringBuilder();
			this.Build(printAdapter, instance, builder, buildProxy);
			return builder.ToString();
		}

		public void Build(IPrintAdapter printAdapter, object instance, ITemplateResultBuilder builder, ITemplateElementBuildProxy buildProxy)
		{
			// Build needs Parse to have run first, because root is only set there.
			TemplateBuildArgs args = new TemplateBuildArgs(this, printAdapter, instance, builder, buildProxy);
			this.root.Build(args);
		}

		/// <summary>
		/// 当前模板
		/// </summary>
		public string CurrentTemplate
		{
			get { return this.template; }
		}

		/// <summary>
		/// 当前模板的根元素
		/// </summary>
		public RootElement Root
		{
			get { return this.root; }
		}

		#region Offset Operator
		private long SuspendOffset()
		{
			// Packs both positions into one value, index in the upper 32 bits and offset in the
			// lower; index 3 and offset 7 give (3 << 32) | 7.
			return ((long)this.index << 32) | this.offset;
		}

		private void ResumeOffset(long flag)
		{
			// Unpacks in reverse; offset is non-negative, so masking the low 32 bits gives it back
			// exactly.
			this.offset = (int)(flag & 0xffffffff);
			this.index = (int)((flag >> 32) & 0xffffffff);
		}

		private void AcceptOffset()
		{
			// Marks everything before offset as consumed; text in that span not already flushed by
			// AcceptToText is left out of the output, which is how tag syntax disappears.
			this.index = this.offset;
		}

		private void CancelOffset()
		{
			this.offset = this.index;
		}

		/// <summary>
		/// 转换未解析的常规文本
		/// </summary>
		private void AcceptToText()
		{
			string str = this.GetString();

			if (!string.IsNullOrEmpty(str))
			{
				// 与最后的文本输出项合并起来，怍为一个文本输出
				TextElement lastText = this.current.LastItem as TextElement;
				if (lastText != null)
					lastText.Append(str);
				else
					this.current.AddItem(new TextElement(str));
				this.AcceptOffset();
			}
		}
		#endregion

		#region 解析方法
		private bool SkipSpaceCheckRow()
		{
			bool isRow = false;

			// Stops at the first character that is not a space or tab and reports whether it
			// starts a line break (\n or \r\n); offset is left on that character, not past it.
			for (; this.offset < this.length; ++this.offset)
			{
				char ch = this.template[this.offset];
				bool stop = true;

				// 空格或水平制表符
				switch (ch)
				{
					case '\t':
					case ' ':
						stop = false;
						break;

					case '\r':
						if ((this.offset + 1 < this.length) && this.template[this.offset + 1] == '\n')
							isRow = true;
						break;

					case '\n':
						isRow = true;
						break;

					// Vertical tab, form feed and a lone \r stop the skip but do not count as a
					// line break.
					case '\v':
						break;

					case '\f':
						break;
				}

				if (stop) { break; }
			}
			return isRow;
		}

		private bool IsRowOrEnd()
		{
			if (!(this.offset < this.length)) return true;
			char ch = this.template[this.offset];

			if (ch == '\n') return true;
			else if (ch == '\r' && (this.offset + 1 < this.length) && this.template[this.offset + 1] == '\n')
			{
				return true;
			}

			return false;
		}

		private bool SkipRow()
		{
			// End of input counts as a break already taken.
			if (!(this.offset < this.length)) return true;
			char ch = this.template[this.offset];

			if (ch == '\n')
			{
				++this.offset;
				return true;
			}
			else if (ch == '\r' && (this.offset + 1 < this.length) && this.template[this.offset + 1] == '\n')
			{
				this.offset += 2;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the index in chs of the first match with offset on it, -2 with offset on a \n
		/// when the line ends first, or -1 at end of input, so a search never crosses a line.
		/// </summary>
		private int SearchChars(params char[] chs)
		{
			int chLen = chs.Length;

			for (; this.offset < this.length; ++this.offset)
			{
				char ch = this.template[this.offset];

				if (ch == '\n')
					return -2;

				for (int i = 0; i < chLen; i++)
				{
					if (ch == chs[i])
						return i;
				}
			}
			return -1;
		}

		private bool CheckString(int templateIndex, string comparand, bool ignoreCase)
		{
			int cmpLen = comparand.Length;

			// Too few characters left means no match, so callers can probe near the end without an
			// out-of-range index.
			if ((this.template.Length - templateIndex) < cmpLen)
				return false;

			bool ret = true;
			for (int i = 0; i < cmpLen; i++)
			{
				int c1 = this.template[templateIndex + i];
				int c2 = comparand[i];

				// When ignoring case only ASCII A to Z are folded, so "ITEM" matches "item" but
				// other letters must match exactly.
				if (c1 != c2 && ignoreCase)
				{
					if (c1 >= 'A' && c1 <= 'Z')
						c1 += 'a' - 'A'; // 转换为小写

					if (c2 >= 'A' && c2 <= 'Z')
						c2 += 'a' - 'A'; // 转换为小写

					if (c1 != c2)
					{
						ret = false;
						break;
					}
				}
			}
			return ret;
		}

		private bool CheckString(int templateIndex, string comparand)
		{
			return this.CheckString(templateIndex, comparand, true);
		}

		private static bool EqualsString(string str1, string str2)
		{
			return StringComparer.OrdinalIgnoreCase.Equals(str1, str2);
		}

		private string GetString(int start, int len)
		{
			// A negative length means up to the end of the template.
			if (len < 0)
				return this.template.Substring(start);
			else if (len == 0)
				return string.Empty;
			else
				return this.template.Substring(start, len);
		}

		private string GetString()
		{
			// Null when nothing is pending, which callers test with IsNullOrEmpty or ??.
			if (this.offset > index)
				return this.GetString(this.index, this.offset - this.index);
			else
				return null;
		}

		#region Parse Block
		private bool ParseBlock()
		{
			// Saved so that a line which is not a complete block tag can be rescanned as an
			// ordinary row.
			long offsetFlag = this.SuspendOffset();

			// Block tags must be the first non-blank thing on their line; a blank line is never a
			// block.
			if (!this.SkipSpaceCheckRow())
			{
				int startBlockIndex = this.offset;

				if (this.offset < this.length && this.template[this.offset] == '#')
				{
					if (this.CheckString(this.offset + 1, "item"))
					{
						int level = 0;
						this.offset += "item".Length + 1;

						// 读取深度
						for (; this.offset < this.length; ++this.offset)
						{
							char ch = this.template[this.offset];

							if (ch >= '0' && ch <= '9')
							{
								int digital = ch - '0';
								level = (level * 10) + digital;
							}
							else
							{
								break;
							}
						}

						TemplateAttributeList attributeList = new TemplateAttributeList();

						if (level >= 0)
						{
							string itemName = null;

							SkipSpaceCheckRow();

							if (this.IsRowOrEnd())
								itemName = string.Empty;
							else if (this.offset < this.length && this.template[this.offset] == '-')
							{
								int attrOffset = this.offset;

								// 读取Item的名字
								++this.offset;

								// Looks for the closing '-' of the name. Reaching '<' first means
								// the '-' opened an attribute, not a name, and reaching the line
								// end makes the rest of the line the name.
								int idx1 = this.SearchChars('-', '<');

								if (idx1 == 0)
									itemName = this.GetString(attrOffset + 1, this.offset - attrOffset - 1);
								else if (idx1 == 1)
								{
									// 如果是<符号的话，那么没有定义名称
									this.offset = attrOffset;
									itemName = string.Empty;
								}
								else
								{
									// When the search stopped on \n, a preceding \r is kept out of
									// the name.
									if (this.template[this.offset - 1] == '\r')
										itemName = GetString(attrOffset + 1, this.offset - attrOffset - 2);
									else
										itemName = GetString(attrOffset + 1, this.offset - attrOffset - 1);
								}

								// ParseAttributes starts by advancing one character, so stepping
								// back first makes it begin on the '-' that opens the attribute
								// list.
								if (idx1 >= 0)
								{
									--this.offset;
									this.AcceptOffset();
									// 读取属性
									this.ParseAttributes(attributeList);
									++this.offset;
									this.AcceptOffset();
								}
							}

							if (itemName != null)
							{
								ItemListElement item = this.current as ItemListElement;
								bool isStart;

								// 退出redo状态
								if (item != null && item.Level == level)
								{
									this.current = this.current.Parent;
									isStart = false;
								}
								else
								{
									item = new ItemListElement(level, itemName, attributeList);
									current.AddItem(item);
									current = item;
									isStart = true;
								}

								// The line break is consumed too, so the tag line produces no
								// output.
								this.SkipRow();
								this.AcceptOffset();
								this.OnBlockIntercept(isStart, item, startBlockIndex, this.offset);
								return true;
							}
						}
					}
					else
					{
						// #selector:end is tested before #selector because the shorter tag is a
						// prefix of it.
						if (this.CheckString(this.offset + 1, "selector:end"))
						{
							this.offset += "selector:end".Length + 1;

							// The end tag must close the innermost open selector and stand alone
							// on its line.
							if (this.current is SelectorElement && (this.SkipSpaceCheckRow() || this.IsRowOrEnd()))
							{
								ElementListBase prevCurrent = this.current;
								this.current = this.current.Parent;
								this.SkipRow();
								this.AcceptOffset();
								this.OnBlockIntercept(false, prevCurrent, startBlockIndex, this.offset);
								return true;
							}
							else
								throw new TemplateParseException("#selector:end标签必须和#selector标签成对出现.");
						}
						else if (this.CheckString(this.offset + 1, "selector"))
						{
							this.offset += "selector".Length + 1;

							SkipSpaceCheckRow();

							string name;

							// 读取名字
							if ((this.offset < this.length) && this.template[this.offset] == '-')
							{
								int wordStart;
								int wordEnd;

								this.offset = wordStart = this.offset + 1;

								// The name runs from after '-' to the end of the line without a
								// trailing \r; at end of input it takes the rest of the template.
								wordEnd = this.template.IndexOf('\n', wordStart);
								if (wordEnd > wordStart)
								{
									if (this.template[wordEnd - 1] == '\r')
										--wordEnd;

									if (wordEnd > wordStart)
									{
										name = this.GetString(wordStart, wordEnd - wordStart);
										this.offset = wordEnd;
									}
									else
										name = string.Empty;
								}
								else
									name = this.GetString(wordStart, -1);
							}
							else
								throw new TemplateParseException("必须指定选择器的名称.");

							if (name != null)
							{
								// 创建选择器
								SelectorElement selector = new SelectorElement(name);
								// Selectors are registered through IAllowSelectors instead of
								// AddItem and may only appear directly inside an element that
								// implements it.
								IAllowSelectors parent = this.current as IAllowSelectors;

								if (parent == null)
									throw new TemplateParseException("选择器选择在“#item”项目内。");

								parent.AddSelectorElement(selector);
								selector.Parent = this.current;
								this.current = selector;

								this.SkipRow();
								this.AcceptOffset();
								this.OnBlockIntercept(true, selector, startBlockIndex, this.offset);
								return true;
							}
						}
						else if (this.CheckString(this.offset + 1, "table:end"))
						{
							this.offset += "table:end".Length + 1;

							if (this.current is TableElement && (this.SkipSpaceCheckRow() || this.IsRowOrEnd()))
							{
								ElementListBase prevCurrent = this.current;
								this.current = this.current.Parent;
								this.SkipRow();
								this.AcceptOffset();
								this.OnBlockIntercept(false, prevCurrent, startBlockIndex, this.offset);
								return true;
							}
							else
								throw new TemplateParseException("#table:end标签必须和#table标签成对出现.");
						}
						else if (this.CheckString(this.offset + 1, "table"))
						{
							// cols stays null for a malformed width list, so the line falls back
							// to being parsed as a row.
							int[] cols = null;
							this.offset += "table".Length + 1;
							if (this.SkipSpaceCheckRow())
							{
								// 如果已经换行那么等于没有任何参数
								cols = new int[0];
							}
							else if (this.CheckString(this.offset, "{"))
							{
								this.offset += 1;
								this.AcceptOffset();
								int idx = this.SearchChars('}');

								if (idx == 0)
								{
									string msg = this.GetString() ?? string.Empty;
									// Widths are separated by commas or spaces and "*" marks the
									// single flexible column as -1, so "#table{10,*,8}" gives {10,
									// -1, 8}; a second "*" or a non-number rejects the list.
									string[] strWidth = msg.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
									int strWidthLen = strWidth.Length;
									int[] colWidth = new int[strWidthLen];
									bool isWildChar = false;

									if (strWidthLen > 0)
									{
										for (int i = 0; i < strWidthLen; i++)
										{
											string s = strWidth[i];

											if (s == "*")
											{
												// 通配标志只能有一个
												if (isWildChar)
												{
													colWidth = null;
													break;
												}
												else
												{
													colWidth[i] = -1;
													isWildChar = true;
												}
											}
											else
											{
												int size;
												if (int.TryParse(s, out size))
													colWidth[i] = size;
												else
												{
													colWidth = null;
													break;
												}
											}
										}
									}

									cols = colWidth;

									this.offset += 1;
								}
							}

							// The tag must end its line; a nested table records the enclosing
							// table found by FindParentTable.
							if (cols != null && this.SkipSpaceCheckRow())
							{
								TableElement tableElem = new TableElement(this.FindParentTable(), cols);
								this.current.AddItem(tableElem);
								this.current = tableElem;

								this.SkipRow();
								this.AcceptOffset();
								this.OnBlockIntercept(true, tableElem, startBlockIndex, this.offset);
								return true;
							}
						}
						else if (this.CheckString(this.offset + 1, "{:end}"))
						{
							this.offset += "{:end}".Length + 1;

							if (this.current is BlockElement && (this.SkipSpaceCheckRow() || this.IsRowOrEnd()))
							{
								ElementListBase prevCurrent = this.current;
								this.current = this.current.Parent;
								this.SkipRow();
								this.AcceptOffset();
								this.OnBlockIntercept(false, prevCurrent, startBlockIndex, this.offset);
								return true;
							}
							else
								throw new TemplateParseException("#{:end}标签必须和#{:start}标签成对出现.");
						}
						else if (this.CheckString(this.offset + 1, "{:start}"))
						{
							// Unlike the other tags, offset stops on the closing '}' rather than
							// past it, because ParseAttributes steps over one character first.
							this.offset += "{:start}".Length;
							BlockElement blockElem = new BlockElement();
							this.current.AddItem(blockElem);
							this.current = blockElem;
							this.AcceptOffset();

							this.ParseAttributes(blockElem.AttributeList);
							// Steps past where ParseAttributes left the position, the '}' when no
							// attributes were read or the last attribute's '>'.
							++this.offset;
							this.SkipRow();
							this.AcceptOffset();
							this.OnBlockIntercept(true, blockElem, startBlockIndex, this.offset);
							return true;
						}
					}
				}
			}

			// Not a block tag: both positions are restored so ParseRow rescans the line from its
			// start.
			this.ResumeOffset(offsetFlag);
			return false;
		}

		private void OnBlockIntercept(bool isStart, ElementListBase listElem, int start, int end)
		{
			if (this.parsingInterceptor != null)
			{
				if (isStart)
					this.parsingInterceptor.OnBlockStart(this.parsingBuilder, listElem, start, end - start);
				else
					this.parsingInterceptor.OnBlockEnd(this.parsingBuilder, listElem, start, end - start);
			}
		}

		private TableElement FindParentTable()
		{
			// Walks up from current, itself included, and returns the nearest enclosing
			// TableElement, or null at the top.
			ElementListBase p = this.current;

			for (; ; )
			{
				if (p is TableElement)
					break;

				if (p == null)
					break;

				p = p.Parent;
			}
			return p as TableElement;
		}
		#endregion

		#region Parse Field
		private bool ParseField()
		{
			// Handles #{name} and #{name:format}; pending text before the tag is flushed first so
			// output keeps source order.
			if (this.template[this.offset] == '#' && (this.offset + 1) < this.length && this.template[this.offset + 1] == '{')
			{
				this.AcceptToText();
				this.offset += 2;
				int fieldNameIndex = this.offset;
				string field = null, format = null;
				int idx = this.SearchChars(':', '}');

				if (idx == 0)
				{
					// 需要格式化
					field = GetString(fieldNameIndex, this.offset - fieldNameIndex);

					int formatIndex = this.offset = this.offset + 1;

					// A ':' with no later '}' on the same line invalidates the whole tag.
					if (this.SearchChars('}') == 0)
					{
						format = GetString(formatIndex, this.offset - formatIndex);
						this.AcceptOffset();
					}
					else
						field = null;
				}
				else if (idx == 1)
				{
					// 无格式要求
					field = GetString(fieldNameIndex, this.offset - fieldNameIndex);
					this.AcceptOffset();
				}

				if (field == null)
				{
					// 不是需要打印的字段，那么按照普通字符处理
					this.offset = fieldNameIndex;
					this.AcceptToText();
					this.offset--;
				}
				else
				{
					// 输出字段
					FieldElement fieldElem = new FieldElement(field, format);
					this.current.AddItem(fieldElem);
					// Attributes in the form -name<value> may follow the closing '}' directly.
					this.ParseAttributes(fieldElem.AttributeList);
				}
				return true;
			}
			return false;
		}
		#endregion

		#region Parse Attributes
		private void ParseAttributes(TemplateAttributeList attributeList)
		{
			// 读取属性
			this.offset++;

			// Reads any number of -name<value> pairs, optionally separated by blanks, and stops at
			// a line break or any other character.
			while (!this.SkipSpaceCheckRow() && this.offset < this.length && this.template[this.offset] == '-')
			{
				// 读取属性名称
				int nameIndex = this.offset = this.offset + 1;
				// An incomplete pair ends the list, and the rewind below leaves it unread.
				if (this.SearchChars('<') != 0)
					break;

				string attrName = this.GetString(nameIndex, this.offset - nameIndex);

				// 读取属性值
				int valueIndex = this.offset = this.offset + 1;
				if (this.SearchChars('>') != 0)
					break;

				string attrValue = this.GetString(valueIndex, this.offset - valueIndex);
				this.AcceptOffset();

				attributeList.SetValue(attrName, attrValue);
				this.offset++;
			}
			// Rewinds to the last committed position, the '>' of the last complete pair or the
			// entry point when none was read; callers step on from there.
			this.CancelOffset();
		}
		#endregion

		#region Parse Table Cell
		private bool ParseCell()
		{
			// #col{n} directs following output into column n of the nearest table; a cell opened
			// earlier on the line is closed first, so cells are siblings in the row.
			if (this.template[this.offset] == '#' && this.CheckString(this.offset + 1, "col{"))
			{
				this.AcceptToText();

				this.offset += "col{".Length + 1;
				int beginIndex = this.offset;

				if (this.SearchChars('}') == 0)
				{
					string str = this.GetString(beginIndex, this.offset - beginIndex);
					int col;
					if (int.TryParse(str, out col))
					{
						this.AcceptOffset();

						TableElement tableElem = this.FindParentTable();

						if (tableElem == null)
							throw new TemplateParseException("#col标签必须在#table标签的内部.");
						else if (col >= tableElem.ColumnWidths.Length)
							throw new TemplateParseException(string.Format("#col标签指定的列数({0})不能大于#table标签定义的列数({1}).", col, tableElem.ColumnWidths.Length));

						TableCellElement tableCellElem = new TableCellElement(tableElem, col);

						if (this.current is TableCellElement)
							this.current = this.current.Parent;

						this.current.AddItem(tableCellElem);
						this.current = tableCellElem;
					}
				}
				// Returns true whether or not the tag was complete; a well-formed tag was
				// committed up to its '}', so the rewind lands there.
				this.CancelOffset();
				return true;
			}

			return false;
		}
		#endregion

		#region Parse Feed
		/// <summary>
		/// #feed{n} adds a FeedElement with the integer n; non-numeric content adds no element.
		/// </summary>
		private bool ParseFeed()
		{
			if (this.template[this.offset] == '#' && this.CheckString(this.offset + 1, "feed{"))
			{
				this.AcceptToText();

				this.offset += "feed{".Length + 1;
				int beginIndex = this.offset;

				if (this.SearchChars('}') == 0)
				{
					string str = this.GetString(beginIndex, this.offset - beginIndex);
					int feed;
					if (int.TryParse(str, out feed))
					{
						this.AcceptOffset();
						this.current.AddItem(new FeedElement(feed));
					}
				}
				this.CancelOffset();
				return true;
			}

			return false;
		}
		#endregion

		private bool ParseLine()
		{
			if (this.template[this.offset] == '#' && this.CheckString(this.offset + 1, "line{"))
			{
				this.AcceptToText();

				this.offset += 6; // "#line{".Length;
				int beginIndex = this.offset;

				if (this.SearchChars('}') == 0)
				{
					string msg = this.GetString(beginIndex, this.offset - beginIndex).Trim();
					string ch = null;
					// An optional fill string in parentheses follows the width: "20(=)" gives
					// width 20 with "=", and "full(-)" gives -1 with "-".
					if (msg.EndsWith(")"))
					{
						int chIdx = msg.IndexOf('(');
						if (chIdx > 0)
						{
							ch = msg.Substring(chIdx + 1, msg.Length - chIdx - 2);
							msg = msg.Substring(0, chIdx);
						}
					}

					// -2 marks an unreadable width and "full" maps to -1; only -1 or greater
					// creates a line.
					int width = -2;
					if (EqualsString(msg, "full"))
						width = -1;
					else
					{
						int w;
						if (int.TryParse(msg, out w))
							width = w;
					}

					if (width >= -1)
					{
						this.AcceptOffset();
						LineElement lineElem = new LineElement(width, ch);
						this.current.AddItem(lineElem);
					}
				}
				this.CancelOffset();
				return true;
			}

			return false;
		}

		#region Parse Image
		private bool ParseImage()
		{
			if (this.template[this.offset] == '#')
			{
				// The qrc, barcode, img and dcimg tags share one form: their content up to the
				// matching '}' is parsed as inner elements, so fields may appear inside, as in
				// "#qrc{#{Url}}".
				ImageType imageType = ImageType.None;
				int checkIndex = this.offset + 1;

				if (this.CheckString(checkIndex, "qrc{"))
				{
					imageType = ImageType.Qrc;
					checkIndex += "qrc{".Length;
				}
				else if (this.CheckString(checkIndex, "barcode{"))
				{
					imageType = ImageType.Barcode;
					checkIndex += "barcode{".Length;
				}
				else if (this.CheckString(checkIndex, "img{"))
				{
					imageType = ImageType.Img;
					checkIndex += "img{".Length;
				}
				else if (this.CheckString(checkIndex, "dcimg{"))
				{
					imageType = ImageType.Dcimg;
					checkIndex += "dcimg{".Length;
				}

				if (imageType != ImageType.None)
				{
					ElementListBase parent = this.current;
					this.AcceptToText();
					ImageElement imageElem = new ImageElement(imageType);
					// New elements go into the image while its content is parsed; current is set
					// back to parent in both outcomes.
					current = imageElem;

					// 检查是否完整的图片标签
					this.offset = checkIndex;

					long checkOffset = this.SuspendOffset();
					this.AcceptOffset();
					int idx = this.ParseInnerElements(new char[] { '{' }, new char[] { '}' });

					// 1 means the matching '}' was found on the same line; otherwise the tag is
					// abandoned and its characters are rescanned.
					if (idx == 1)
					{
						this.AcceptToText();
						parent.AddItem(imageElem);
						this.ParseAttributes(imageElem.AttributeList);
						this.current = parent;
						return true;
					}

					this.ResumeOffset(checkOffset);
					this.current = parent;
				}
			}
			return false;
		}
		#endregion

		#region Parse Placeholder
		private bool ParseBracket()
		{
			// Bracket placeholders are "[$...$]" block, "[%...%]" double size, "[?...?]"
			// visibility check and "[[...]]" double height; each body is parsed inline and must
			// close on the same line.
			if (this.template[this.offset] == '[' && (this.offset + 1) < this.length)
			{
				char endCh = this.template[this.offset + 1];
				PlaceholderElement ph = null;
				long resumeFlag = 0;
				this.AcceptToText();

				if (endCh == '$')
				{
					ph = new PlaceholderElement(PlaceholderType.Block);
					this.offset += 2;
					resumeFlag = this.SuspendOffset();
					this.AcceptOffset();
				}

				if (endCh == '%')
				{
					ph = new PlaceholderElement(PlaceholderType.DoubleSize);
					this.offset += 2;
					resumeFlag = this.SuspendOffset();
					this.AcceptOffset();
				}
				else if (endCh == '?')
				{
					ph = new PlaceholderElement(PlaceholderType.CheckVisible);
					this.offset += 2;
					resumeFlag = this.SuspendOffset();
					this.AcceptOffset();
				}
				else if (endCh == '[')
				{
					// For "[[" the closing pair is "]]", and the saved position is on the second
					// '[' rather than past it as for the other kinds.
					endCh = ']';

					ph = new PlaceholderElement(PlaceholderType.DoubleHeight);
					this.offset += 1;
					resumeFlag = this.SuspendOffset();
					this.offset += 1;
					this.AcceptOffset();
				}

				if (ph != null)
				{
					ElementListBase parent = this.current;
					this.current = ph;
					int idx = this.ParseInnerElements(null, new char[] { endCh, ']' });

					if (idx == 1)
					{
						this.AcceptToText();
						// Moves onto the final ']' of the closing pair before committing, so
						// attributes are read from just after it.
						this.offset += 1;
						parent.AddItem(ph);
						this.AcceptOffset();
						this.ParseAttributes(ph.AttributeList);
						this.current = parent;
						return true;
					}

					this.ResumeOffset(resumeFlag);
					this.current = parent;
				}
			}

			return false;
		}
		#endregion

		#region Parse Row
		/// <summary>
		/// Collects everything up to the next line break into one RowElement; a #col cell still
		/// open at the break is closed along with the row.
		/// </summary>
		private void ParseRow()
		{
			if (this.offset < this.length)
			{
				// 全新的一行
				RowElement rowElem = new RowElement();
				current.AddItem(rowElem);
				current = rowElem;

				int rowStartIdx = this.offset;

				do
				{
					// A line break after only blanks ends the row; the blanks are pending text and
					// are flushed before it.
					bool isRow = this.SkipSpaceCheckRow();

					if (isRow)
					{
						this.AcceptToText();

						if (this.current is RowElement)
							this.current = this.current.Parent;

						this.SkipRow();
						this.AcceptOffset();
						break;
					}

					// With no closing sequence, ParseInnerElements returns 2 at a line break and 4
					// at end of input, and either ends the row.
					if (this.ParseInnerElements(null, null) >= 2)
					{
						this.AcceptToText();

						if (this.current is TableCellElement)
							this.current = this.current.Parent;

						if (this.current is RowElement)
							this.current = this.current.Parent;

						this.SkipRow();
						this.AcceptOffset();
						break;
					}
				}
				while (this.offset < this.length);

				// The interceptor gets the row's source span, including its line break.
				if (this.parsingInterceptor != null)
					this.parsingInterceptor.OnParseRow(this.parsingBuilder, rowElem, rowStartIdx, (this.offset - rowStartIdx));
			}
		}
		#endregion

		private static bool EqualsChars(string source, int sourceIndex, char[] chars, int charIndex)
		{
			// Compares chars from charIndex onward with source at sourceIndex; an empty remainder
			// matches, and one that would run past the end of source does not.
			int compLen = (chars.Length - charIndex);
			bool isEquals = (compLen <= 0);
			if (!isEquals && !((sourceIndex + compLen) > source.Length))
			{
				isEquals = true;
				for (int i = 0; i < compLen; i++)
				{
					if (source[sourceIndex + i] != chars[charIndex + i])
					{
						isEquals = false;
						break;
					}
				}
			}
			return isEquals;
		}

		private int ParseInnerElements(char[] start, char[] closed)
		{
			// Return codes are 1 for the closing sequence at nesting depth 0, 2 for a line break
			// and 4 for end of input; tags met along the way are parsed into current.
			int closedLen = (closed == null) ? 0 : closed.Length;
			int startLen = (start == null) ? 0 : start.Length;
			int step = 0;

			for (; this.offset < this.length; ++this.offset)
			{
				// 换行了。
				if (this.IsRowOrEnd())
					return 2;

				char ch = this.template[this.offset];
				switch (ch)
				{
					case '#':
						if (this.ParseField() || this.ParseCell() || this.ParseFeed() || this.ParseLine() || this.ParseImage())
							this.index = this.offset + 1;
						break;

					case '[':
						if (this.ParseBracket())
							this.index = this.offset + 1;
						break;

					default:
						if (closedLen > 0 && ch == closed[0])
						{
							// Each extra opening sequence met earlier raises step, so for
							// "{a{b}c}" only the last '}' closes.
							if (EqualsChars(this.template, this.offset + 1, closed, 1))
							{
								if (step == 0)
									return 1;
								--step;
							}
						}
						else if (startLen > 0 && ch == start[0])
						{
							if (EqualsChars(this.template, this.offset + 1, start, 1))
								++step;
						}
						break;
				}
			}
			// 非正常退出
			return 4;
		}
		#endregion
	}
}
