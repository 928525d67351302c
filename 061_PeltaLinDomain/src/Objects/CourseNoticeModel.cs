/*
 * Carries the appointment uid, reserved guider uid, begin time and course name for a course
 * notice.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CourseNoticeModel
    {
        public long? uid { get; set; }
        public long? beReservedorUid { get; set; }
        public DateTime? beginDateTime { get; set; }
        public string courseName { get; set; }
    }
}
