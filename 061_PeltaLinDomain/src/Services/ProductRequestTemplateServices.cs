/*
 * Builds the ordered list of upcoming reminders for product request templates.
 * GetNextRemindProductRequests fetches the templates that the repository reports as needing a
 * reminder and hands them to RebuidNeedRemindProductRequests. That method turns each cycle rule
 * into one or more entries whose RemindCycleValue holds a concrete yyyy-MM-dd date in the current
 * week or month. Week-day and month-day rules get one copy per listed day, made by
 * CopyProductRequestTemplate. Only entries whose RemindDateTime is later than now are kept, sorted
 * by that value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Services
{
    namespace Implementations
    {
        public class ProductRequestTemplateServices : IProductRequestTemplateServices
        {
            public List<ProductRequestTemplate> GetNextRemindProductRequests()
            {

                // The repository is resolved from ObjectsContainer on each call rather than held
                // in a field.
                IProductRequestTemplateRepository lrepository = ObjectsContainer.GetObject<IProductRequestTemplateRepository>(false);
                IEnumerable<ProductRequestTemplate> allProductRequestTemplates = lrepository.GetNeedRemindProductRequests();
                List<ProductRequestTemplate> result = new List<ProductRequestTemplate>();
                // A null or empty repository result yields an empty list, never null.
                if (allProductRequestTemplates != null && allProductRequestTemplates.Count() > 0)
                {
                    result = RebuidNeedRemindProductRequests(allProductRequestTemplates);
                }
                return result;
            }

            private List<ProductRequestTemplate> RebuidNeedRemindProductRequests(IEnumerable<ProductRequestTemplate> allProductRequestTemplates)
            {
                List<ProductRequestTemplate> reBuildAllProductRequestTemplates = new List<ProductRequestTemplate>();
                foreach (var productRequestTemplate in allProductRequestTemplates)
                {
                    // Cycle types without a case here are dropped from the result.
                    switch (productRequestTemplate.RemindCycleType)
                    {
                        // A daily rule is passed through unchanged, keeping its stored
                        // RemindCycleValue, as long as both the value and RemindTime are present.
                        case ProductRequestTemplate.RemindCycleEnum.Date://每天
                            if (!string.IsNullOrEmpty(productRequestTemplate.RemindCycleValue) &&
                                !string.IsNullOrEmpty(productRequestTemplate.RemindTime))
                            {
                                reBuildAllProductRequestTemplates.Add(productRequestTemplate);
                            }
                            break;
                        case ProductRequestTemplate.RemindCycleEnum.AllTime://总是
                            if (!string.IsNullOrEmpty(productRequestTemplate.RemindTime))
                            {
                                // This mutates the object returned by the repository rather than a
                                // copy, stamping today's date.
                                productRequestTemplate.RemindCycleValue = DateTime.Now.Date.ToString("yyyy-MM-dd");
                                reBuildAllProductRequestTemplates.Add(productRequestTemplate);
                            }
                            break;
                        case ProductRequestTemplate.RemindCycleEnum.WeekDay:
                            if (!string.IsNullOrEmpty(productRequestTemplate.RemindCycleValue) &&
                                !string.IsNullOrEmpty(productRequestTemplate.RemindTime))
                            {
                                // Appending a comma and stopping the loop one short skips the
                                // trailing empty element the split produces, so "1,5" becomes
                                // "1","5","" and only the first two are used.
                                string[] weekDays = (productRequestTemplate.RemindCycleValue + ",").Split(',');
                                DayOfWeek dayOfWeek = System.DateTime.Now.DayOfWeek;
                                // Each listed day is placed in the current week by offsetting from
                                // today's DayOfWeek, where Sunday is 0. If today is Wednesday (3)
                                // and the value is "1,5", Monday gives -2 days and Friday +2 days.
                                // The earlier date is later removed by the future-only filter.
                                for (int i = 0; i < weekDays.Length - 1; i++)
                                {
                                    // Copies are needed because each listed day needs its own
                                    // RemindCycleValue. Writing to the shared original would leave
                                    // only the last date.
                                    ProductRequestTemplate copyProductRequestTemplate = CopyProductRequestTemplate(
                                        productRequestTemplate);
                                    copyProductRequestTemplate.RemindCycleValue =
                                        DateTime.Now.AddDays(Convert.ToInt32(weekDays[i]) - (int)dayOfWeek).ToString(
                                            "yyyy-MM-dd");
                                    reBuildAllProductRequestTemplates.Add(copyProductRequestTemplate);
                                }
                            }
                            break;
                        case ProductRequestTemplate.RemindCycleEnum.MonthDay:
                            if (!string.IsNullOrEmpty(productRequestTemplate.RemindCycleValue) &&
                            !string.IsNullOrEmpty(productRequestTemplate.RemindTime))
                            {
                                string[] monthDays = (productRequestTemplate.RemindCycleValue + ",").Split(',');
                                // The same trailing-comma trick as the week-day case, so the last
                                // split element is skipped.
                                for (int i = 0; i < monthDays.Length - 1; i++)
                                {
                                    ProductRequestTemplate copyProductRequestTemplate = CopyProductRequestTemplate(
                                        productRequestTemplate);
                                    // A day past the end of the month is clamped to the last day.
                                    // With a value of "31" in a 30-day month, the date becomes the
                                    // 30th.
                                    copyProductRequestTemplate.RemindCycleValue =
                                        new DateTime(
                                        DateTime.Now.Year,
                                        DateTime.Now.Month,
                                        //如果该月天数少则按月底计算
                                        Math.Min(Convert.ToInt32(monthDays[i]),
                                            DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month))).ToString("yyyy-MM-dd");
                                    reBuildAllProductRequestTemplates.Add(copyProductRequestTemplate);
                                }
                            }
                            break;
                    }

                }
                //唤醒日期要大于现在,然后按日期排序
                List<ProductRequestTemplate> result = reBuildAllProductRequestTemplates != null
                    ? reBuildAllProductRequestTemplates.
                    Where(T => T.RemindDateTime > DateTime.Now).
                    OrderBy(T => T.RemindDateTime).ToList()
                    : null;
                return result;
            }

            /// <summary>
            /// Builds a new template with the listed properties assigned from the source, so the
            /// caller can change RemindCycleValue on the copy without touching the source object.
            /// Properties not listed here keep their defaults on the copy.
            /// </summary>
            public ProductRequestTemplate CopyProductRequestTemplate(ProductRequestTemplate productRequestTemplate)
            {
                return new ProductRequestTemplate()
                {
                    Uid = productRequestTemplate.Uid,
                    Name = productRequestTemplate.Name,
                    RequestQuantityType = productRequestTemplate.RequestQuantityType,
                    ExpectDeliveryDay = productRequestTemplate.ExpectDeliveryDay,
                    ReferParameters = productRequestTemplate.ReferParameters,
                    RemindCycleType = productRequestTemplate.RemindCycleType,
                    RemindCycleValue = productRequestTemplate.RemindCycleValue,
                    RemindTime = productRequestTemplate.RemindTime,
                    CreatedDatetime = productRequestTemplate.CreatedDatetime,
                    UpdateDatetime = productRequestTemplate.UpdateDatetime,
                    TypeCount = productRequestTemplate.TypeCount
                };

            }
        }
    }
}
