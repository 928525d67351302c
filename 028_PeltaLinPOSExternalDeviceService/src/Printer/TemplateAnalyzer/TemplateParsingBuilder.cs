/*
 * Builds output text by copying spans of the parser's current template into a buffer while
 * skipping other spans, such as tags, between them. The field acceptIndex is a cursor that marks
 * how far the template has been consumed: Accept copies up to a position and advances it, and Skip
 * advances it without copying. Append and AppendLine add text without moving that cursor. Mark
 * records buffer offsets so that text can be inserted there later. Parser must be set before
 * Accept runs.
 */
using System;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 模板代码构建器
    /// </summary>
    public class TemplateParsingBuilder
    {
        /// <summary>
        /// Offset in Parser.CurrentTemplate up to which text has already been copied or skipped.
        /// </summary>
        int acceptIndex = 0;
        StringBuilder builder = new StringBuilder();

        public TemplateTagParser Parser { get; internal set; }

        #region Accept
        /// <summary>
        /// 接受前段数据，将从上次处理结束打到当前处理的数据加入模板中
        /// </summary>
        /// <param name="nextIndex"></param>
        public bool Accept(int nextIndex)
        {
            // -1 means copy everything up to the end of the template.
            if (nextIndex == -1)
                nextIndex = Parser.CurrentTemplate.Length;
            // Returns false when nextIndex is at or behind the cursor. For example, with
            // acceptIndex 5 and nextIndex 12, it copies 7 characters and the cursor becomes 12.
            if (nextIndex - acceptIndex > 0)
            {
                builder.Append(Parser.CurrentTemplate, acceptIndex, nextIndex - acceptIndex);
                acceptIndex = nextIndex;
                return true;
            }
            return false;
        }
        #endregion

        #region Skip
        /// <summary>
        /// 跳过指定长度的字符
        /// </summary>
        /// <param name="length"></param>
        public void Skip(int length)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException("length", "参数“length”不能小于0");
            // Moves the cursor past characters so that a later Accept leaves them out.
            acceptIndex += length;
        }
        #endregion

        #region AcceptAndSkip
        public void AcceptAndSkip(int index, int length)
        {
            // Copies the text in front of a tag at index, then steps over the tag's length.
            Accept(index);
            Skip(length);
        }
        #endregion

        #region Append
        /// <summary>
        /// 将数据附加到末尾（不影响解析器状态）
        /// </summary>
        /// <param name="content"></param>
        public void Append(string content) { builder.Append(content); }

        /// <summary>
        /// 将数据附加带换行符到末尾（不影响解析器状态）
        /// </summary>
        /// <param name="content"></param>
        public void AppendLine(string content) { builder.AppendLine(content); }
        #endregion

        #region Mark
        /// <summary>
        /// Buffer offsets, indexed by the number that Mark returns; the array grows 8 slots at a
        /// time.
        /// </summary>
        int[] markList;
        int markCount;

        /// <summary>
        /// 在当前位置做一个标记
        /// </summary>
        /// <returns></returns>
        public int Mark()
        {
            int length = builder.Length;
            if (markList == null || markList.Length == markCount)
                Array.Resize(ref markList, markCount + 8);

            int index = markCount++;
            // Records the current buffer end, so a later insert lands right after the text built
            // so far.
            markList[index] = length;
            return index;
        }

        /// <summary>
        /// 将数据插入到标记位置（影响解析器状态）
        /// </summary>
        /// <param name="markIndex"></param>
        /// <param name="content"></param>
        public void AppendInMark(int markIndex, string content)
        {
            if (markIndex < 0 || markIndex >= markCount)
                throw new ArgumentOutOfRangeException("markIndex");

            if (!string.IsNullOrEmpty(content))
            {
                int index = markList[markIndex];
                builder.Insert(index, content);
                int contentLength = content.Length;
                // Shifts this mark and every later one by the inserted length, for example from 10
                // and 20 to 13 and 23 after inserting 3 characters.
                for (int i = markIndex; i < markCount; i++)
                    markList[i] += contentLength;
            }
        }
        #endregion

        public override string ToString()
        {
            return builder.ToString();
        }
    }
}
