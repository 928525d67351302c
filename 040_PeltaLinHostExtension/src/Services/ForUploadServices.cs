/*
 * Routes upload messages from a connected client. SQL results go to ExecuteSqlBlockDataService,
 * which completes a waiting request matched by uid and the token's user id.
 */
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostService.Services;

namespace PeltaLin.HostExtension.Services
{
    public class ForUploadServices
    {
        /// <summary>
        /// A single shared instance is created with the type and returned by GetInstance; the
        /// protected constructor still allows subclasses.
        /// </summary>
        private static ForUploadServices current = new ForUploadServices();

        public static ForUploadServices GetInstance()
        {
            return current;
        }

        protected ForUploadServices()
        {
        }

        /// <summary>
        /// Null messages and upload types other than Sql are accepted with true and otherwise
        /// ignored.
        /// </summary>
        public bool Handle(AsyncUserToken token, ForUploadDto dto)
        {
            if (dto is null)
            {
                return true;
            }

            if (dto.uploadType == UploadType.Sql)
            {
                return HandleSql(token, dto);
            }

            return true;
        }


        private bool HandleSql(AsyncUserToken token, ForUploadDto dto)
        {
            var res = dto.sqlRes;
            if (res is null)
            {
                // A missing result is replaced by a failure response, so the matched waiting
                // request is completed with a failure.
                res = ExecuteSqlResponseDto.Fail("客户端未返回SQL执行结果");
            }

            var completed = ExecuteSqlBlockDataService.Instance.Complete(dto.uid, token.UserId, res);
            // False means no waiting request matched, which is logged as a warning. HandleSql
            // returns true in either case.
            if (!completed)
            {
                LoggerFactory.GetLogger().Warn(
                    $"【主分机】SQL回传未匹配等待对象.UserId:{token.UserId},DeviceId:{token.DeviceId},Uid:{dto.uid},UploadType:{dto.uploadType}");
            }
            else
            {
                LoggerFactory.GetLogger().Info(
                    $"【主分机】SQL回传.UserId:{token.UserId},请求设备:{token.DeviceId},Uid:{dto.uid},UploadType:{dto.uploadType},完成结果:{completed},响应摘要:{JsonHelper.ToJson(new { res.Success, res.Message, res.SqlType, res.RowsAffected, res.HasMore, res.CostMilliseconds })}");
            }

            return true;
        }
    }
}
