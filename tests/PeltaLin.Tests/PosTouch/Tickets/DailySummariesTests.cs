/*
 * Checks the daily summaries page model against a listener that plays the store server. Each test
 * writes the start-period setting through the repository from ObjectsContainer, sets the canned
 * reply and only then builds the model, which sends its get request on InitData(true). Setting "1"
 * sends today's midnight as startDate, and "0" sends none. The first test also confirms, which
 * submits the summaries with the account.
 */
using System;
using System.Data.SQLite;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Tickets
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Tests.PosTouch.Members;
    using global::PosTouch.ViewModels;
    using ObjectsContainer = PeltaLin.Infrastructure.ObjectsContainer;

    /// <summary>
    /// The cashier's daily summaries (DailyCashiserSummariesPageViewModel over TicketManagerBase's summaries calls):
    /// the period they start from follows the till's setting, the summaries come from the store server (a listener on
    /// 127.0.0.1 by the till's area-domain settings) and are handed in with the account.
    /// </summary>
    [Collection("Domain database")]
    public class DailySummariesTests
    {
        /// <summary>
        /// The canned summaries have a total amount of 345.5, which the page shows as "345.50", and
        /// one custom pay-method total, which becomes a row with one value.
        /// </summary>
        private const string Summaries = "{\"status\":\"success\",\"data\":{\"startDate\":\"2024-03-01 08:00:00\",\"endDate\":\"2024-03-01 20:00:00\"," +
            "\"cashierName\":\"Ann\",\"totalQuantity\":12,\"totalAmount\":345.5,\"totalAmountCash\":100," +
            "\"customPaymethodTotalAmounts\":[{\"payMethodCode\":1,\"totalAmount\":20}]}}";

        [Fact]
        public void FirstLoad_FromTodaysMidnight_WhenTheSettingSaysSo_AndHandsTheSummariesIn()
        {
            using (var store = new StoreBackEndListener())
            {
                // "1" makes the first load ask from today's midnight.
                ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.DailyCashiserSummariesBeginDateTime, "1", "");
                store.Reply = Summaries;
                var model = new DailyCashiserSummariesPageViewModel();

                Assert.True(model.InitData(true));

                // Single fails unless the first load sent exactly one request.
                string request = store.Requests.Single();
                Assert.Contains("/dailycashiersummaries/get/", request);
                Assert.Contains("\"startDate\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + " 00:00:00\"", request);
                Assert.Contains("\"account\":\"store01\"", request);
                // StartDate is taken from the reply's startDate, not from the requested midnight.
                Assert.Equal(new DateTime(2024, 3, 1, 8, 0, 0), model.StartDate);
                Assert.Contains(model.Summaries, o => o.Type == DailyCashiserSummariesType.单项 && o.Value == "345.50");
                Assert.Contains(model.Summaries, o => o.Type == DailyCashiserSummariesType.多项 && o.Values.Count == 1);

                // A status of success is all the submit needs for Confirm to return true.
                store.Reply = "{\"status\":\"success\"}";
                Assert.True(model.Confirm());
                // The submit is the last request, after the get request.
                string submit = store.Requests.Last();
                Assert.Contains("/dailycashiersummaries/add/", submit);
                Assert.Contains("\"cashierName\":\"Ann\"", submit);
                Assert.Contains("\"password\":\"pw\"", submit);
            }
        }

        [Fact]
        public void FirstLoad_SinceTheLastSummaries_LeavesThePeriodToTheServer()
        {
            using (var store = new StoreBackEndListener())
            {
                // "0" sends no startDate at all and leaves the period to the server, whose endDate
                // becomes EndDate.
                ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.DailyCashiserSummariesBeginDateTime, "0", "");
                store.Reply = Summaries;
                var model = new DailyCashiserSummariesPageViewModel();

                Assert.True(model.InitData(true));

                Assert.DoesNotContain("startDate", store.Requests.Single());
                Assert.Equal(new DateTime(2024, 3, 1, 20, 0, 0), model.EndDate);
            }
        }
    }
}
