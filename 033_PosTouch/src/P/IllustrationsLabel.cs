/*
 * Pairs a label printer command string with named images. The parameterless constructor leaves
 * Content and Images null until they are set.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PosTouch.P
{
    /// <summary>
    /// 图文标签实体类
    /// </summary>
    class IllustrationsLabel
    {
        /// <summary>
        /// 初始化标签对象，包含打印命令和图片
        /// </summary>
        /// <param name="content">命令</param>
        /// <param name="images">图像集合</param>
        public IllustrationsLabel(string content, Dictionary<string, Image> images)
        {
            this.Content = content;
            this.Images = images;
        }

        public IllustrationsLabel()
        { 

        }


        public string Content { get; set; }

        public Dictionary<string, Image> Images { get; set; }
    }
}
