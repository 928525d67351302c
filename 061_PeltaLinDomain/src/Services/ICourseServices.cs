using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 课程服务
    /// </summary>
    public interface ICourseServices : IBaseServices
    {
        /// <summary>
        /// 查询课程
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        QueryCoursesResult QueryCourses(QueryCoursesRequest model);

        /// <summary>
        /// 查询考勤信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        IEnumerable<ServiceAttendanceVo> QueryAttendances(QueryAttendancesRequest model);

        /// <summary>
        /// 新建并预约课
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        ApiResult<Course> CreateAndBookingCourse(CreateAndBookingCourseRequest model);

        /// <summary>
        /// 预约课程
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        ApiResult BookingCourse(BookingCourseRequest model);

        /// <summary>
        /// 取消预约
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        ApiResult CancelBookingCourse(CancelBookingCourseRequest model);
    }
}
