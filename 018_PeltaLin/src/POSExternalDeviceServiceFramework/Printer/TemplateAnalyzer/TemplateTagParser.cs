/*
 * Parses template text into an element tree and builds output from that tree. Parsing walks the
 * text with two cursors: index marks the start of source text not yet stored, and offset is the
 * scan position. AcceptToText turns the span between them into text, and AcceptOffset commits
 * offset. Each line is first tried as a block tag (#item, #selector, #table and their end tags),
 * which changes the current container; otherwise it is parsed as a row of text and inline tags
 * (#{field}, #col, #feed, #line, image tags and bracket placeholders). Failed tags rewind the
 * cursors through SuspendOffset and ResumeOffset, and an optional interceptor is told about each
 * block and row with its source span.
 */
using System;
using System.Linq;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateTagParser
    {
        private string template;
        /// <summary>
        /// Start of the pending source text not yet stored in an element; AcceptOffset moves it up
        /// to offset.
        /// </summary>
        private int index = 0;
        /// <summary>
        /// Scan cursor into template. It can run ahead of index, and CancelOffset or ResumeOffset
        /// moves it back.
        /// </summary>
        private int offset = 0;
        private int length = 0;
        private RootElement root;
        /// <summary>
        /// Container that new elements are added to. Block tags and cells move it down the tree,
        /// and their end markers or line ends move it back to Parent.
        /// </summary>
        private ElementListBase current;

        private TemplateParsingBuilder parsingBuilder;
        private ITemplateParsingInterceptor parsingInterceptor;

        /// <summary>
        /// Resets both cursors and starts a fresh RootElement, so the same parser can parse again.
        /// Each pass tries a block tag at offset and, when none matches, parses the line as a row.
        /// </summary>
        public void Parse(string template)
        {
            this.template = template;
            this.length = this.template.Length;
            this.index = this.offset = 0;
            this.current = this.root = new RootElement();
            while (this.offset < this.length)
            {
                if (!this.ParseBlock())
                    this.ParseRow();
            }
        }

        public void Parse(string template, TemplateParsingBuilder parsingBuilder, ITemplateParsingInterceptor parsingInterceptor)
        {
            this.parsingBuilder = parsingBuilder;
            // Links the builder back to this parser so Accept can read CurrentTemplate.
            this.parsingBuilder.Parser = this;
            this.parsingInterceptor = parsingInterceptor;
            this.Parse(template);
        }

        public string Build(IPrintAdapter printAdapter, object instance, ITemplateElementBuildProxy buildProxy)
        {
            TemplateStringBuilder sb = new TemplateStringBuilder();
            this.Build(printAdapter, instance, sb, buildProxy);
            return sb.ToString();
        }

        public void Build(IPrintAdapter printAdapter, object instance, ITemplateResultBuilder builder, ITemplateElementBuildProxy buildProxy)
        {
            // A new TemplateBuildArgs per call keeps the route, cache and element stacks of one
            // build out of the next build of the same tree.
            TemplateBuildArgs buildArgs = new TemplateBuildArgs(this, printAdapter, instance, builder, buildProxy);
            this.root.Build(buildArgs);
        }

        public string CurrentTemplate
        {
            get { return template; }
        }

        public RootElement Root
        {
            get { return this.root; }
        }

        #region - ParseHelper Methods -

        private long SuspendOffset()
        {
            // Packs both cursors into one long, with index in the high 32 bits and offset in the
            // low 32. For example, index 3 and offset 10 give (3 << 32) | 10. Both are
            // non-negative, so offset never sign-extends into the index half.
            return (((long)this.index) << 32) | offset;
        }

        private void ResumeOffset(long flag)
        {
            // Unpacks a value made by SuspendOffset, restoring both cursors at once.
            offset = (int)(flag & 0xFFFFFFFFL);
            index = (int)((flag >> 32) & 0xFFFFFFFF);
        }

        private void AcceptOffset()
        {
            this.index = this.offset;
        }

        private void CancelOffset()
        {
            this.offset = this.index;
        }

        private void AcceptToText()
        {
            // Flushes template[index..offset) as text. Consecutive text is merged into the
            // container's last TextElement, and nothing is committed when the span is empty.
            string str = GetString();
            if (!string.IsNullOrEmpty(str))
            {
                TextElement textElem = this.current.LastItem as TextElement;
                if (textElem != null)
                    textElem.Append(str);
                else
                {
                    textElem = new TextElement(str);
                    this.current.AddItem(textElem);
                }
                this.AcceptOffset();
            }
        }

        /// <summary>跳过空白字符，并检查是否有换行</summary>
        private bool SkipSpaceCheckRow()
        {
            // Only spaces and tabs are skipped. On true, offset rests on the '\n', or on the '\r'
            // of "\r\n", without consuming it. On false, it rests on the first other character or
            // at the end. A lone '\r' counts as ordinary text.
            bool hasRow = false;
            while (this.offset < this.length)
            {
                char ch = this.template[this.offset];
                if (ch == ' ' || ch == '\t')
                {
                    //skip
                }
                else if (ch == '\n' || ch == '\r' && this.offset + 1 < this.length && this.template[this.offset + 1] == '\n')
                {
                    hasRow = true;
                    break;
                }
                else
                {
                    break;
                }
                this.offset++;
            }
            return hasRow;
        }

        /// <summary>仅仅检查是否有换行或者已经到达字符串末尾</summary>
        private bool IsRowOrEnd()
        {
            if (this.offset >= this.length)
                return true;
            char ch = this.template[this.offset];
            if (ch == '\n' || ch == '\r' && this.offset + 1 < this.length && this.template[this.offset + 1] == '\n')
                return true;
            return false;
        }

        private bool SkipRow()
        {
            // Consumes exactly one "\n" or "\r\n". It also returns true at the end of the
            // template, and returns false without moving on any other character.
            if (this.offset >= this.length)
                return true;
            char ch = this.template[this.offset];
            if (ch == '\n')
            {
                this.offset++;
                return true;
            }
            else if (ch == '\r' && this.offset + 1 < this.length && this.template[this.offset + 1] == '\n')
            {
                this.offset += 2;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans forward on the current line for the first of chs and returns its position in chs,
        /// leaving offset on it. It returns -2 at a '\n' (offset on it) and -1 at the end of the
        /// template. For example, on "abc}" with {':','}'} it returns 1 with offset on '}'.
        /// </summary>
        private int SearchChars(params char[] chs)
        {
            int len = chs.Length;
            while (this.offset < this.length)
            {
                char ch = this.template[this.offset];
                //不能有换行
                if (ch == '\n')
                    return -2;
                for (int n = 0; n < len; n++)
                {
                    if (ch == chs[n])
                        return n;
                }
                this.offset++;
            }
            return -1;
        }

        /// <summary>
        /// Reached only through the overload below with ignoreCase true, where it acts as a
        /// case-insensitive prefix test. It gives false when fewer characters remain than comparand
        /// has, and ASCII capitals are lowered by adding 32, so "#ITEM" matches "item".
        /// </summary>
        private bool CheckString(int templateIndex, string comparand, bool ignoreCase)
        {
            int len = comparand.Length;
            if (this.template.Length - templateIndex >= len)
            {
                bool match = true;
                for (int n = 0; n < len; n++)
                {
                    int chX = this.template[templateIndex + n];
                    int chY = comparand[n];
                    if (chX != chY & ignoreCase)
                    {
                        if (chX >= 65 && chX <= 90) chX -= -32;
                        if (chY >= 65 && chY <= 90) chY -= -32;
                        if (chX != chY)
                        {
                            match = false;
                            break;
                        }
                    }
                }
                return match;
            }
            return false;
        }

        private bool CheckString(int templateIndex, string comparand)
        {
            return this.CheckString(templateIndex, comparand, true);
        }

        private string GetString(int start, int len)
        {
            // A negative len means everything from start to the end of the template.
            if (len < 0)
                return this.template.Substring(start);
            if (len == 0)
                return string.Empty;
            return this.template.Substring(start, len);
        }

        private string GetString()
        {
            // Returns the pending span between the cursors, or null when offset has not passed
            // index.
            if (this.offset > this.index)
                return this.GetString(this.index, this.offset - this.index);
            return null;
        }

        #endregion

        #region - Parse Methods -

        /// <summary>
        /// Tries to read a block tag at the start of a line, allowing leading spaces and tabs. On
        /// success the tag line, including its line break, is consumed and the current container
        /// changes. On any mismatch both cursors are restored and false lets Parse fall back to a
        /// row.
        /// </summary>
        private bool ParseBlock()
        {
            long flag = this.SuspendOffset();
            if (!this.SkipSpaceCheckRow())
            {
                // Position after any indentation, reported to the interceptor as the start of the
                // block.
                int start = this.offset;
                //首先判断是否有#item分项标识
                if (this.offset < this.length && this.template[this.offset] == '#')
                {
                    //检查是否有#item的子标记
                    if (this.CheckString(this.offset + 1, "item"))
                    {
                        // Digits right after "item" form the nesting level: "#item12" gives 1*10+2
                        // = 12, and plain "#item" gives 0.
                        int level = 0;
                        this.offset += ("item".Length + 1);
                        //计算下级数
                        while (this.offset < this.length)
                        {
                            char ch = this.template[this.offset];
                            if (ch < '0' || ch > '9')
                                break;
                            int num = ch - '0';
                            level = level * 10 + num;
                            this.offset++;
                        }
                        TemplateAttributeList attrList = new TemplateAttributeList();
                        if (level >= 0)
                        {
                            string title = null;
                            //检测层级必须在行尾或者有正确的项名称
                            this.SkipSpaceCheckRow();
                            // A level tag must end its line or be followed by a '-' that starts a
                            // title or attributes. Anything else leaves title null, and the line
                            // is reparsed as a row.
                            if (this.IsRowOrEnd())
                            {
                                title = string.Empty;
                            }
                            else if (this.offset < this.length && this.template[this.offset] == '-')
                            {
                                int beginTitleIndex = this.offset;
                                this.offset++;
                                // There are three title forms. "#item1-Name-" takes the text
                                // between the dashes. "#item1-key<v>" has no title, so offset
                                // moves back and the dash opens an attribute. With no closing
                                // dash, the rest of the line is the title, minus a trailing '\r'.
                                int stoppedChar = this.SearchChars(new char[] { '-', '<' });
                                //找到的停止符为'-'或'<'，则肯定处理过了
                                if (stoppedChar == 0)
                                    title = this.GetString(beginTitleIndex + 1, this.offset - beginTitleIndex - 1);
                                else if (stoppedChar == 1)
                                {
                                    this.offset = beginTitleIndex;//回退
                                    title = string.Empty;
                                }
                                else if (this.template[this.offset - 1] == '\r')
                                    title = this.GetString(beginTitleIndex + 1, this.offset - beginTitleIndex - 2);
                                else
                                    title = this.GetString(beginTitleIndex + 1, this.offset - beginTitleIndex - 1);
                                if (stoppedChar >= 0)
                                {
                                    // ParseAttributes first steps one character forward, so offset
                                    // is moved back one to land it on the dash that opens the
                                    // first attribute. Afterwards offset is moved one past the
                                    // last character it consumed.
                                    this.offset--;//为AcceptOffset准备
                                    this.AcceptOffset();
                                    this.ParseAttributes(attrList);
                                    this.offset++;//为跳到下一行做准备
                                    this.AcceptOffset();
                                }
                            }
                            if (title != null)
                            {
                                bool hasPushed;
                                //创建带层级的元素列表
                                ItemListElement itemList = this.current as ItemListElement;
                                // A tag with the same level as the open item list closes that
                                // list, so "#item1 … #item1" brackets one list. Any other level
                                // opens a new list nested in the current container.
                                if (itemList != null && itemList.Level == level)//如果和当前层级一样，则不需要创建
                                {
                                    this.current = this.current.Parent;
                                    hasPushed = false;
                                }
                                else//否则创建并推入新的
                                {
                                    itemList = new ItemListElement(level, title, attrList);
                                    this.current.AddItem(itemList);
                                    this.current = itemList;
                                    hasPushed = true;
                                }
                                this.SkipRow();
                                this.AcceptOffset();
                                this.OnBlockIntercept(hasPushed, itemList, start, this.offset);
                                return true;
                            }
                        }
                    }
                    else if (this.CheckString(this.offset + 1, "selector:end"))//处理#selector分项结束
                    {
                        // "selector:end" is tested before "selector" because CheckString is a
                        // prefix match, and "selector" would also match the end tag; the same
                        // holds for the table tags below.
                        this.offset += ("selector:end".Length + 1);
                        // The end tag is accepted only inside an open selector and with nothing
                        // but spaces after it on the line. Otherwise parsing stops with
                        // TemplateParseException.
                        if (this.current is SelectorElement && (this.SkipSpaceCheckRow() || this.IsRowOrEnd()))
                        {
                            ElementListBase oldSelector = this.current;
                            this.current = this.current.Parent;
                            this.SkipRow();
                            this.AcceptOffset();
                            this.OnBlockIntercept(false, oldSelector, start, this.offset);
                            return true;
                        }
                        else
                        {
                            throw new TemplateParseException("#selector:end标签必须和#selector标签成对出现.");
                        }
                    }
                    else if (this.CheckString(this.offset + 1, "selector"))//处理#selector分项
                    {
                        this.offset += ("selector".Length + 1);
                        this.SkipSpaceCheckRow();
                        string title;
                        // A selector needs a '-' followed by its name, which runs to the end of
                        // the line without '\r'; for example, "#selector-Paid" gives the title
                        // "Paid".
                        if (this.offset < this.length && this.template[this.offset] == '-')
                        {
                            int ix = ++this.offset;
                            int end = this.template.IndexOf('\n', ix);
                            if (end > ix)
                            {
                                if (this.template[end - 1] == '\r')
                                    end--;
                                if (end > ix)
                                {
                                    title = this.GetString(ix, end - ix);
                                    this.offset = end;
                                }
                                else
                                {
                                    title = string.Empty;
                                }
                            }
                            else
                            {
                                title = this.GetString(ix, -1);
                            }

                        }
                        else
                        {
                            throw new TemplateParseException("必须指定选择器的名称.");
                        }
                        if (title != null)
                        {
                            //创建分项选择器，并且将当前目录设置到分项器上
                            SelectorElement selector = new SelectorElement(title);
                            // Selectors attach through IAllowSelectors rather than AddItem, and
                            // Parent is set here so the end tag can return to this container. A
                            // container without that interface rejects the tag.
                            IAllowSelectors act = this.current as IAllowSelectors;
                            if (act == null)
                                throw new TemplateParseException("选择器选择在“#item”项目内。");
                            act.AddSelectorElement(selector);
                            selector.Parent = this.current;
                            this.current = selector;
                            this.SkipRow();
                            this.AcceptOffset();
                            this.OnBlockIntercept(true, selector, start, this.offset);
                            return true;
                        }
                    }
                    else if (this.CheckString(this.offset + 1, "table:end"))
                    {
                        this.offset += ("table:end".Length + 1);
                        if (this.current is TableElement && (this.SkipSpaceCheckRow() || this.IsRowOrEnd()))
                        {
                            ElementListBase table = this.current;
                            this.current = this.current.Parent;
                            this.SkipRow();
                            this.AcceptOffset();
                            this.OnBlockIntercept(false, table, start, this.offset);
                            return true;
                        }
                        else
                        {
                            throw new TemplateParseException("#table:end标签必须和#table标签成对出现.");
                        }
                    }
                    else if (this.CheckString(this.offset + 1, "table"))
                    {
                        // widths stays null unless the tag is "#table" alone on its line (no
                        // columns, empty array) or "#table{10,20}" with integer widths separated
                        // by commas or spaces. A non-number, as in "{10,x}", sets it back to null,
                        // so the line is not a table.
                        int[] widths = null;
                        this.offset += ("table".Length + 1);
                        if (this.SkipSpaceCheckRow())
                        {
                            widths = new int[0];
                        }
                        else if (this.CheckString(this.offset, "{"))
                        {
                            this.offset++;
                            this.AcceptOffset();
                            int stoppped = this.SearchChars(new char[] { '}' });
                            if (stoppped == 0)
                            {
                                string[] cols = (this.GetString() ?? string.Empty).Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                int count = cols.Length;
                                int[] listWidths = new int[count];
                                if (count > 0)
                                {
                                    for (int ix = 0; ix < count; ix++)
                                    {
                                        int itemWidth;
                                        if (int.TryParse(cols[ix], out itemWidth))
                                        {
                                            listWidths[ix] = itemWidth;
                                        }
                                        else
                                        {
                                            listWidths = null;
                                            break;
                                        }
                                    }
                                }
                                widths = listWidths;
                                this.offset++;
                            }
                        }
                        // Only spaces may follow before a line break. "#table{10} x", or a table
                        // tag at the very end of the template, is therefore not taken as a table.
                        if (widths != null && this.SkipSpaceCheckRow())
                        {
                            // The nearest enclosing TableElement, or null, is passed to the new
                            // table.
                            TableElement table = new TableElement(FindParentTable(), widths);
                            this.current.AddItem(table);
                            this.current = table;
                            this.SkipRow();
                            this.AcceptOffset();
                            this.OnBlockIntercept(true, table, start, this.offset);
                            return true;
                        }
                    }
                }
            }
            //解析失败恢复到原来的位置
            this.ResumeOffset(flag);
            return false;
        }

        private void OnBlockIntercept(bool isStart, ElementListBase listElem, int start, int end)
        {
            // Both hooks get the builder, the element and the source span from start to end, which
            // covers the tag line including its line break.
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
            // Walks up the Parent chain from the current container and returns the nearest
            // TableElement, or null when there is none.
            ElementListBase current = this.current;
            while (!(current is TableElement) && current != null)
                current = current.Parent;
            return current as TableElement;
        }

        private bool ParseField()
        {
            //以'#{'开头表示字段
            if (this.template[this.offset] == '#' && this.offset + 1 < this.length && this.template[this.offset + 1] == '{')
            {
                // Text before "#{" is flushed first, so the field is added after it in the
                // container.
                this.AcceptToText();
                this.offset += ("#{".Length);
                int start = this.offset;
                string fieldName = null;
                string format = null;
                // "#{name}" gives a field with no format, and "#{name:fmt}" reads the format up to
                // '}'. If the closing '}' is missing before a line break or the end, fieldName is
                // left null and no field is added.
                int stopped = this.SearchChars(new char[] { ':', '}' });
                if (stopped == 0)
                {
                    fieldName = this.GetString(start, this.offset - start);
                    int iStart;
                    this.offset = iStart = this.offset + 1;
                    if (this.SearchChars(new char[] { '}' }) == 0)
                    {
                        format = this.GetString(iStart, this.offset - iStart);
                        this.AcceptOffset();
                    }
                    else
                    {
                        fieldName = null;
                    }
                }
                else if (stopped == 1)
                {
                    fieldName = this.GetString(start, this.offset - start);
                    this.AcceptOffset();
                }
                if (fieldName == null)
                {
                    this.offset = start;
                    this.AcceptToText();
                }
                else
                {
                    //增加字段元素
                    FieldElement field = new FieldElement(fieldName, format);
                    this.current.AddItem(field);
                    // Options written after the closing brace, such as "#{Amount}-width<12>", go
                    // into the field's attribute list.
                    this.ParseAttributes(field.AttributeList);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads "-key&lt;value&gt;" pairs that follow a tag, such as "-align&lt;right&gt;
        /// -width&lt;8&gt;", with spaces allowed between pairs. It stops at a line break, at a
        /// character other than '-', or at an unterminated pair, and ends with offset back at
        /// index: the last '&gt;' read, or the position the caller committed if no pair was read.
        /// </summary>
        private void ParseAttributes(TemplateAttributeList attributeList)
        {
            this.offset++;//跳过开始标签
            while (!this.SkipSpaceCheckRow() && this.offset < this.length && this.template[this.offset] == '-')
            {
                int start;
                string key;
                this.offset = start = this.offset + 1;//跳过标记
                if (this.SearchChars(new char[] { '<' }) != 0)
                    break;
                key = this.GetString(start, this.offset - start);

                this.offset = start = this.offset + 1;
                if (this.SearchChars(new char[] { '>' }) != 0)
                    break;
                string value = this.GetString(start, this.offset - start);

                // Each complete pair is committed at once, so a later broken pair is dropped
                // without undoing earlier ones.
                this.AcceptOffset();
                attributeList.SetValue(key, value);
                this.offset++;
            }
            this.CancelOffset();
        }

        /// <summary>解析”#col{n}“的标记，创建表格的单元格</summary>
        private bool ParseCell()
        {
            // n picks a column of the nearest enclosing table, counting from 0, so with
            // "#table{8,8}" only 0 and 1 are accepted.
            if (this.template[this.offset] == '#' && this.CheckString(this.offset + 1, "col{"))
            {
                this.AcceptToText();
                this.offset += ("col{".Length + 1);
                int start = this.offset;
                int value;
                if (this.SearchChars(new char[] { '}' }) == 0 && int.TryParse(this.GetString(start, this.offset - start), out value))//检索到正确的分项值
                {
                    this.AcceptOffset();
                    TableElement table = this.FindParentTable();
                    if (table == null)
                        throw new TemplateParseException("#col标签必须在#table标签的内部.");
                    if (value >= table.ColumnWidths.Length)
                        throw new TemplateParseException(string.Format("#col标签指定的列数({0})不能大于#table标签定义的列数({1}).", value, table.ColumnWidths.Length));
                    else
                    {
                        //增加到表格的列表中
                        TableCellElement cell = new TableCellElement(table, value);
                        // A new cell closes the previous one, so cells on one line become siblings
                        // inside the row instead of nesting.
                        if (this.current is TableCellElement)
                            this.current = this.current.Parent;
                        this.current.AddItem(cell);
                        this.current = cell;
                    }
                }
                // offset returns to the last committed position, which on success is the '}' that
                // ParseInnerElements then steps past.
                this.CancelOffset();
                return true;
            }
            return false;
        }

        private bool ParseFeed()
        {
            if (this.template[this.offset] == '#' && this.CheckString(this.offset + 1, "feed{"))
            {
                this.AcceptToText();
                this.offset += ("feed{".Length + 1);
                int start = this.offset;
                int value;
                // "#feed{3}" adds a FeedElement with 3; a missing '}' or a non-integer value adds
                // nothing.
                if (this.SearchChars(new char[] { '}' }) == 0 && int.TryParse(this.GetString(start, this.offset - start), out value))
                {
                    this.AcceptOffset();
                    FeedElement feed = new FeedElement(value);
                    this.current.AddItem(feed);
                }
                this.CancelOffset();
                return true;
            }
            return false;
        }

        private bool ParseLine()
        {
            if (this.template[this.offset] == '#' && this.CheckString(this.offset + 1, "line{"))
            {
                this.AcceptToText();
                this.offset += ("line{".Length + 1);
                int start = this.offset;
                if (this.SearchChars(new char[] { '}' }) == 0)
                {
                    // -2 marks an invalid value. "#line{full}" (a case-insensitive prefix) gives
                    // -1 and "#line{32}" gives 32; anything below -1 or non-numeric adds no
                    // element.
                    int value = -2;
                    if (this.CheckString(start, "full"))
                        value = -1;
                    else
                    {
                        int iValue;
                        string str = this.GetString(start, this.offset - start);
                        if (int.TryParse(str, out iValue))
                            value = iValue;
                    }

                    if (value >= -1)
                    {
                        this.AcceptOffset();
                        LineElement line = new LineElement(value);
                        this.current.AddItem(line);
                    }

                }
                this.CancelOffset();
                return true;
            }
            return false;
        }

        private bool ParseImage()
        {
            if (this.template[this.offset] == '#')
            {
                // The image tags are "#qrc{", "#barcode{", "#img{" and "#dcimg{". Their content up
                // to '}' is parsed as inline elements, so fields may appear inside, as in
                // "#qrc{#{OrderNo}}".
                ImageType type = ImageType.None;
                int ix = this.offset + 1;
                if (this.CheckString(ix, "qrc{"))
                {
                    type = ImageType.Qrc;
                    ix += "qrc{".Length;
                }
                else if (this.CheckString(ix, "barcode{"))
                {
                    type = ImageType.Barcode;
                    ix += "barcode{".Length;
                }
                else if (this.CheckString(ix, "img{"))
                {
                    type = ImageType.Img;
                    ix += "img{".Length;
                }
                else if (this.CheckString(ix, "dcimg{"))
                {
                    type = ImageType.Dcimg;
                    ix += "dcimg{".Length;
                }
                if (type != ImageType.None)
                {
                    //暂存当前元素
                    ElementListBase bakCurrent = this.current;
                    this.AcceptToText();
                    ImageElement bcElem = new ImageElement(type);
                    this.current = bcElem;
                    this.offset = ix;
                    // The snapshot holds index at the tag's '#' and offset just after '{'. On
                    // failure the cursors rewind there and scanning continues with the tag text
                    // still pending.
                    long flags = this.SuspendOffset();
                    this.AcceptOffset();
                    if (this.ParseInnerElements(new char[] { '}' }) == 1)
                    {
                        //设置条码参数
                        this.AcceptToText();
                        bakCurrent.AddItem(bcElem);
                        this.ParseAttributes(bcElem.AttributeList);
                        //还原当前元素
                        this.current = bakCurrent;
                        return true;
                    }
                    //还原当前元素
                    this.ResumeOffset(flags);
                    this.current = bakCurrent;
                }
            }
            return false;
        }

        private bool ParseBracket()
        {
            // Bracket placeholders are "[$...$]" (block), "[%...%]" (double size), "[?...?]"
            // (visibility check) and "[[...]]" (double height). The second opening character
            // together with ']' forms the closing pair.
            if (this.template[this.offset] == '[' && this.offset + 1 < this.length)// "[$"
            {
                char ch = this.template[this.offset + 1];
                PlaceholderElement ph = null;
                long ix = 0;
                this.AcceptToText();
                if (ch == '$')
                {
                    ph = new PlaceholderElement(PlaceholderType.Block);
                    this.offset += 2;
                    ix = this.SuspendOffset();
                    this.AcceptOffset();
                }
                if (ch == '%')
                {
                    ph = new PlaceholderElement(PlaceholderType.DoubleSize);
                    this.offset += 2;
                    ix = this.SuspendOffset();
                    this.AcceptOffset();
                }
                else if (ch == '?')
                {
                    ph = new PlaceholderElement(PlaceholderType.CheckVisible);
                    this.offset += 2;
                    ix = this.SuspendOffset();
                    this.AcceptOffset();
                }
                else if (ch == '[')
                {
                    // For "[[", the closing pair becomes "]]".
                    ch = ']';
                    ph = new PlaceholderElement(PlaceholderType.DoubleHeight);
                    this.offset++;
                    ix = this.SuspendOffset();
                    this.offset++;
                    this.AcceptOffset();
                }
                if (ph != null)
                {
                    //暂存当前元素
                    ElementListBase bakCurrent = this.current;
                    //设置当前元素
                    this.current = ph;

                    // Content up to the closing pair is parsed into the placeholder. A line break
                    // or the end of the text discards the placeholder and rewinds the cursors.
                    if (this.ParseInnerElements(new char[] { ch, ']' }) == 1)
                    {
                        //设置不可见参数
                        this.AcceptToText();
                        // offset sits on the first closing character; stepping one leaves it on
                        // the ']', which ParseAttributes then steps past.
                        this.offset++;
                        bakCurrent.AddItem(ph);
                        this.AcceptOffset();
                        this.ParseAttributes(ph.AttributeList);
                        //恢复当前元素
                        this.current = bakCurrent;
                        return true;
                    }
                    //恢复当前元素
                    this.ResumeOffset(ix);
                    this.current = bakCurrent;
                }
            }
            return false;
        }

        /// <summary>解析行</summary>
        private void ParseRow()
        {
            // Each row becomes a RowElement pushed as the container. It is popped at its line end
            // together with any table cell opened on that line, so cells do not carry over to the
            // next line.
            if (this.offset < this.length)
            {
                RowElement row = new RowElement();
                this.current.AddItem(row);
                this.current = row;
                // Position of the row's first character, including indentation, used for the
                // interceptor's span.
                int start = this.offset;
                do
                {
                    // A blank or whitespace-only line closes the row at once. The spaces skipped
                    // here are still flushed as text, because index did not move.
                    if (this.SkipSpaceCheckRow())
                    {
                        this.AcceptToText();
                        if (this.current is RowElement)
                            this.current = this.current.Parent;
                        this.SkipRow();
                        this.AcceptOffset();
                        break;
                    }
                    else
                    {
                        // Without closing characters, ParseInnerElements stops only at a line
                        // break (2) or past the end of the template (4), and both finish the row.
                        if (this.ParseInnerElements() >= 2)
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
                } while (this.offset < this.length);
                if (this.parsingInterceptor != null)
                    this.parsingInterceptor.OnParseRow(this.parsingBuilder, row, start, this.offset - start);
            }
        }

        /// <summary>解析行内元素</summary>
        /// <param name="closed">内元素关闭的字符</param>
        /// <returns>结束原因</returns>
        private int ParseInnerElements(params char[] closed)
        {
            // Returns 1 with offset on a matched closing sequence, 2 at a line break, or 4 when
            // the scan runs past the last character. closed holds the closing sequence, for
            // example {'$', ']'} for "$]".
            int closedCount = (closed == null ? 0 : closed.Length);
            while (this.offset < this.length)
            {
                //遇到换行符则结束
                if (this.IsRowOrEnd())
                    return 2;
                //开始分析不同情况
                char ch = this.template[this.offset];
                if (ch == '#')
                {
                    if (this.ParseField() || this.ParseCell() || this.ParseFeed() ||
                        this.ParseLine() || this.ParseImage())
                    {
                        // After a successful tag, offset rests on the tag's last character. index
                        // moves past it and the offset++ below does the same, so the next text
                        // starts right after the tag.
                        this.index = this.offset + 1;
					}

                }
                else if (ch == '[')
                {
                    if (this.ParseBracket())
                    {
                        this.index = this.offset + 1;
					}

                }
                else if (closedCount != 0 && ch == closed[0])
                {
                    bool matched = (closedCount == 1);
                    // Closers of more than one character must match in full, so a '$' inside
                    // "[$...$]" ends the placeholder only when ']' follows it.
                    if (!matched && (this.offset + closedCount <= this.length))
                    {
                        matched = true;
                        for (int n = 1; n < closedCount; n++)
                        {
                            if (this.template[this.offset + n] != closed[n])
                            {
                                matched = false;
                                break;
                            }
                        }
                    }
                    if (matched)
                        return 1;
                }
                this.offset++;
            }
            return 4;
        }


        #endregion
    }
}
