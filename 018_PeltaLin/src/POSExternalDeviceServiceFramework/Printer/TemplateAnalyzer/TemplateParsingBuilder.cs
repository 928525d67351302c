/*
 * Rebuilds template text while TemplateTagParser parses it. An interceptor copies spans of the
 * source template into the output with Accept, drops spans with Skip, and adds its own text with
 * Append. acceptIndex records how far the source has been consumed, so each Accept copies only the
 * new part. Mark records an output position that AppendInMark can fill later.
 */
using System;
using System.Linq;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplateParsingBuilder
    {
        private StringBuilder builder = new StringBuilder();
        private TemplateTagParser parser;
        private int acceptIndex = 0;

        private int[] markList;
        private int markCount = 0;

        public TemplateTagParser Parser
        {
            get { return this.parser; }
            internal set { this.parser = value; }
        }

        /// <summary>向构建器中添加解析过的模板</summary>
        /// <param name="nextIndex">不包含该下标，-1表示到结束</param>
        /// <returns>是否成功</returns>
        public bool Accept(int nextIndex)
        {
            if (nextIndex == -1)
                nextIndex = this.parser.CurrentTemplate.Length;
            // A nextIndex at or before acceptIndex copies nothing and returns false, so repeated
            // calls never duplicate text.
            if (nextIndex - this.acceptIndex > 0)
            {
                this.builder.Append(this.parser.CurrentTemplate, this.acceptIndex, nextIndex - this.acceptIndex);
                this.acceptIndex = nextIndex;
                return true;
            }
            return false;
        }

        public void Skip(int length)
        {
            if (length < 0)
                throw new ArgumentOutOfRangeException("length", "参数“length”不能小于0");
            // Moves past source text without copying it; the next Accept starts after it.
            this.acceptIndex += length;
        }

        public void AcceptAndSkip(int index, int length)
        {
            this.Accept(index);
            this.Skip(length);
        }

        public void Append(string content)
        {
            this.builder.Append(content);
        }

        public void AppendLine(string content)
        {
            this.builder.AppendLine(content);
        }

        /// <summary>标记位置以便一会插入内容</summary>
        public int Mark()
        {
            // The mark stores an output position, but the returned value is an index into
            // markList, not a character position.
            int start = this.builder.Length;
            if (this.markList == null || this.markList.Length == this.markCount)
                Array.Resize(ref this.markList, this.markCount + 8);
            int ix = this.markCount++;
            this.markList[ix] = start;
            return ix;
        }

        public void AppendInMark(int markIndex, string content)
        {
            if (markIndex < 0 || markIndex >= this.markCount)
                throw new ArgumentOutOfRangeException("markIndex");
            if (!string.IsNullOrEmpty(content))
            {
                int start = this.markList[markIndex];
                this.builder.Insert(start, content);
                int moveLength = content.Length;
                // The target mark and every mark after it in the list move by the inserted length.
                // With marks at 5 and 10, inserting "ab" at mark 0 leaves them at 7 and 12, so a
                // second insert at mark 0 lands after "ab".
                for (int n = markIndex; n < this.markCount; n++)
                {
                    this.markList[n] += moveLength;//把位置顺移
                }
            }
        }

        public override string ToString()
        {
            return builder.ToString();
        }
    }
}
