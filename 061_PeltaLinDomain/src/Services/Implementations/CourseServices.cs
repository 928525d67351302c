/*
 * Forwards course schedule, attendance and booking calls to the Java API with a 30000 timeout, one
 * endpoint per method. Each method starts from a default result and replaces it with what the
 * response returns. It logs any non-empty response message as an error whether or not the call
 * succeeded. Exceptions are logged and swallowed, so the caller receives whatever result was set
 * before the throw.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    public class CourseServices : ICourseServices, IBaseServices
    {
        /// <summary>
        /// 获取课程排期
        /// </summary>
        /// <returns></returns>
        public QueryCoursesResult QueryCourses(QueryCoursesRequest model)
        {
            QueryCoursesResult result = new QueryCoursesResult();
            try
            {
                ApiResult<QueryCoursesResult> apiResult = this.DoJavaApiRequest<QueryCoursesRequest, ApiResult<QueryCoursesResult>>("peltalin-api2/pos/v1/course/queryCourses", model, 30000);

                // Data is assigned as received, so a null Data returns null rather than the empty
                // result created above; a null apiResult throws here and the empty result is
                // returned instead.
                result = apiResult.Data;
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取云端排课失败" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 获取预约信息
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ServiceAttendanceVo> QueryAttendances(QueryAttendancesRequest model)
        {
            List<ServiceAttendanceVo> result = new List<ServiceAttendanceVo>();
            try
            {
                ApiResult<List<ServiceAttendanceVo>> apiResult = this.DoJavaApiRequest<QueryAttendancesRequest, ApiResult<List<ServiceAttendanceVo>>>("peltalin-api2/pos/v1/course/queryAttendances", model, 30000);

                // This reads Result, where QueryCourses reads Data. A null apiResult throws on
                // this access, the exception is caught, and the empty list is returned.
                result = apiResult.Result;
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取云端课程预约信息失败" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 创建并预约课程
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ApiResult<Course> CreateAndBookingCourse(CreateAndBookingCourseRequest model)
        {
            ApiResult<Course> result = new ApiResult<Course>();
            try
            {
                ApiResult<Course> apiResult = this.DoJavaApiRequest<CreateAndBookingCourseRequest, ApiResult<Course>>("peltalin-api2/pos/v1/course/createAndBookingCourse", model, 30000);
                // The whole ApiResult is handed back so the caller checks status and message
                // itself; the default result created above is returned only if the request throws.
                result = apiResult;
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("创建并预约课程失败" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 预约课程
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ApiResult BookingCourse(BookingCourseRequest model)
        {
            ApiResult result = new ApiResult();
            try
            {
                ApiResult apiResult = this.DoJavaApiRequest<BookingCourseRequest, ApiResult>("peltalin-api2/pos/v1/course/bookingCourse", model, 30000);
                // The response is returned as received, success or not; the new ApiResult created
                // above survives only when the request itself throws.
                result = apiResult;
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("预约课程失败" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 取消预约
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ApiResult CancelBookingCourse(CancelBookingCourseRequest model)
        {
            ApiResult result = new ApiResult();
            try
            {
                ApiResult apiResult = this.DoJavaApiRequest<CancelBookingCourseRequest, ApiResult>("peltalin-api2/pos/v1/course/cancelBookingCourse", model, 30000);
                // As in BookingCourse, the response is passed back unchanged and the caller judges
                // success from it.
                result = apiResult;
                var msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("取消课程失败" + ex.ToString());
            }

            return result;
        }
    }
}
