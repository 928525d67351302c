/*
 * Request and result types for course calls: listing courses in a time window, listing a course's
 * attendances, creating a course and booking a customer onto it, booking an existing course, and
 * cancelling a booking. Every request type derives from BaseApiModel, while the DTOs and
 * QueryCoursesResult do not.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    //课程列表请求
    [Serializable]
    public class QueryCoursesRequest : BaseApiModel
    {
        /// <summary>
        /// Non-nullable, so an unset bound is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime courseStartTime { get; set; }
        public DateTime courseEndTime { get; set; }
    }
    //课程列表返回
    [Serializable]
    public class QueryCoursesResult
    {
        /// <summary>
        /// Courses and their configurations come as two separate lists; Course.courseConfigId links
        /// a course to a CourseConfig id.
        /// </summary>
        public List<Course> courses { get; set; }
        public List<CourseConfig> courseConfigs { get; set; }
    }

    //选课列表
    [Serializable]
    public class QueryAttendancesRequest : BaseApiModel
    {
        public long courseId { get; set; }
    }

    //创建课程并选课
    [Serializable]
    public class CreateAndBookingCourseRequest : BaseApiModel
    {
        public CreateAndBookingCourseDto createAndBookingCourseDto { get; set; }
    }

    [Serializable]
    public class CreateAndBookingCourseDto
    {
        public long uid { get; set; }
        public string customerName { get; set; }
        public string customerTel { get; set; }
        public long customerUid { get; set; }
        public long courseConfigId { get; set; }
        public DateTime courseStartTime { get; set; }
        public DateTime courseEndTime { get; set; }
    }

    //选课
    [Serializable]
    public class BookingCourseRequest: BaseApiModel
    {
        public bookingCourseDto bookingCourseDto { get; set; }
    }

    /// <summary>
    /// Books an existing course by courseId, unlike CreateAndBookingCourseDto, which names a
    /// courseConfigId and explicit start and end times.
    /// </summary>
    [Serializable]
    public class bookingCourseDto
    {
        public long uid { get; set; }
        public string customerName { get; set; }
        public string customerTel { get; set; }
        public long customerUid { get; set; }
        public long courseId { get; set; }
    }

    //退课
    [Serializable]
    public class CancelBookingCourseRequest : BaseApiModel
    {
        /// <summary>
        /// Cancels one booking by attendance id together with the customer's uid.
        /// </summary>
        public long attendanceId { get; set; }
        public long customerUid { get; set; }
    }
}
