namespace PeltaLin.Domain.Services
{
    using PeltaLin.Domain.Objects;
    using System.Collections.Generic;

    /// <summary>
    /// Courses and bookings.
    /// </summary>
    public interface ICourseServices : IBaseServices
    {
        /// <summary>
        /// 获取课程
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        QueryCoursesResult QueryCourses(QueryCoursesRequest model);
        /// <summary>
        /// 获取我的课程
        /// </summary>
        /// <param name="model">openid包含在了ClientMessages实体的Header属性中</param>
        /// <returns></returns>
        IEnumerable<ServiceAttendanceVo> QueryAttendances(QueryAttendancesRequest model);

        /// <summary>
        /// 创建课程并预约（支持自动开课）
        /// </summary>
        /// <param name="model">创建并预约课程请求参数</param>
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
