/*
 * Declares generating a WeChat code from content, returned as a base64 string.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IWechatService
    {
        bool GenerateWechatCode(string content, out string base64String);
    }
}
