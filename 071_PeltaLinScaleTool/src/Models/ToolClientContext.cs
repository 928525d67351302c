/*
 * Sets the scale tool's executable name and path, its version strings and its edition on top of
 * the base client context. base.Initialize runs first, before ApplicationPath is combined into the
 * executable path.
 */
namespace PeltaLin.ScaleTool.Models
{
    using System;
    using PeltaLin.Domain.Objects;
    using System.IO;
    using System.Reflection;
    using PeltaLin.Infrastructure.Extensions;

    /// <summary>
    /// 收银的客户端上下文
    /// </summary>
    public class ToolClientContext:ClientContext
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            this.ApplicationExeFileName = "ScaleTool.exe";
            this.ApplicationExeFilePath = Path.Combine(this.ApplicationPath, this.ApplicationExeFileName);
            var asm = typeof(ToolClientContext).Assembly;
            var version = asm.GetName().Version;
            this.ApplicationVersion = version.ToString();
            this.ApplicationIntVersion = version.Major | version.Minor << 24 | version.Build << 16 | version.Revision << 8;
            this.ApplicationEdition = "PC_TOOL_SCALE".Localize("Full");

            var attribute = typeof(ToolClientContext).Assembly.GetAttribute<AssemblyDescriptionAttribute>(false);
            // A description such as "Windows定制版-ABC" replaces the edition with
            // PC_TOOL_SCALE_Special_ABC, which gives a full version like
            // PC_TOOL_SCALE_Special_ABC-1.2.3.4.
            if (attribute != null && !string.IsNullOrEmpty(attribute.Description) && attribute.Description.StartsWith("Windows定制版-"))
            {
                this.ApplicationEdition = "PC_TOOL_SCALE_Special_" + attribute.Description.Replace("Windows定制版-", "");
            }

            this.ApplicationFullVersion = this.ApplicationEdition + "-" + this.ApplicationVersion;
        }
    }
}
