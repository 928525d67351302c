/*
 * Holds one node of a UI control tree for display: its type, name, path, text, bounds and extra
 * JSON data, with child nodes nested in the same shape.
 */
using System.Collections.Generic;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace PosTouch
{
    /// <summary>
    /// 表示UI控件树信息用于显示的类
    /// </summary>
    public class ControlInfo
    {
        public string type { get; set; }
        public string name { get; set; }
        public string path { get; set; }
        public string text { get; set; }
        public ControlRectangle bounds { get; set; }
        public JObject additionInfos { get; set; }
        /// <summary>
        /// Starts as an empty list, so a leaf node has no children rather than a null list.
        /// </summary>
        public List<ControlInfo> children { get; set; } = new List<ControlInfo>();
    }
}
