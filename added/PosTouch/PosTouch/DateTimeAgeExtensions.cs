using System;

namespace PosTouch
{
    /// <summary>
    /// A pet's or child's age from the birthday, as the pet panels show it (CustomerPetViewModel.Age): whole years and
    /// months ("2岁3个月", "2岁" on the birthday month, "5个月" under a year), days under a month ("12天"); a birthday
    /// in the future shows "0天".
    /// </summary>
    public static class DateTimeAgeExtensions
    {
        public static string TimeSpaceToAge(this DateTime birthday)
        {
            return TimeSpaceToAge(birthday, DateTime.Today);
        }

        public static string TimeSpaceToAge(this DateTime birthday, DateTime today)
        {
            var from = birthday.Date;
            var to = today.Date;
            if (from >= to)
            {
                return "0天";
            }
            int months = (to.Year - from.Year) * 12 + to.Month - from.Month;
            if (to.Day < from.Day)
            {
                months--;
            }
            if (months <= 0)
            {
                return (to - from).Days + "天";
            }
            int years = months / 12;
            int restMonths = months % 12;
            if (years == 0)
            {
                return restMonths + "个月";
            }
            return restMonths == 0 ? years + "岁" : years + "岁" + restMonths + "个月";
        }
    }
}
