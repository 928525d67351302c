/*
 * Round-trips values through JsonSerializer and checks how it reads them back. Keys match
 * regardless of case, and arrays come back as object[] or JsonArray, with nested objects as
 * JsonObject. A null put into an integer DataTable column becomes DBNull, decimals read back under
 * a comma culture, empty or null dates become DateTime.MinValue, and truncated text throws.
 * SetValue returns its JsonObject, so several tests build and serialize in one expression.
 */
using System;
using System.Data;
using PeltaLin.Comm.Serialize;
using Xunit;

namespace PeltaLin.Tests.Comm
{
    public class JsonSerializerTests
    {
        [Fact]
        public void ObjectWithArrayRoundTrips()
        {
            var source = new JsonObject();
            source.SetValue("Name", "a \"quoted\"\nline");
            source.SetValue("Count", 3);
            source.SetValue("Items", new JsonArray { 1, "two", null });

            string json = JsonSerializer.Serialize(source);
            var back = JsonSerializer.Deserialize<JsonObject>(json);

            // The keys are asked for in other cases than they were set in, so the lookup must
            // ignore case; the quotes and the newline must also survive escaping.
            Assert.Equal("a \"quoted\"\nline", back.GetValue<string>("name"));
            Assert.Equal(3, back.GetValue<int>("COUNT"));
            var items = (object[])back.GetValue("Items");
            Assert.Equal(3, items.Length);
            // The number may come back as another numeric type than int, hence the conversion.
            Assert.Equal(1, Convert.ToInt32(items[0]));
            Assert.Equal("two", items[1]);
            Assert.Null(items[2]);
        }

        [Fact]
        public void ArrayDeserializesIntoJsonArray()
        {
            var array = JsonSerializer.Deserialize<JsonArray>("[\"x\",{\"k\":true}]");

            Assert.Equal(2, array.Count);
            Assert.Equal("x", array[0]);
            Assert.Equal(true, ((JsonObject)array[1]).GetValue<bool>("k"));
        }

        [Fact]
        public void NullFillsAnIntegerColumnAsDBNull()
        {
            var table = new DataTable();
            table.Columns.Add("Qty", typeof(int));
            var row = table.Rows.Add(5);

            JsonSerializer.FillToRow(new JsonObject().SetValue("Qty", null), row);

            Assert.Equal(DBNull.Value, row["Qty"]);
        }

        [Fact]
        public void DecimalWrittenUnderACommaCultureReadsBack()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // German formats 12.5 as 12,5, so the test passes only if writing and reading agree
            // whatever the thread culture is; the finally puts the old culture back so later tests
            // on this thread keep theirs.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                string json = JsonSerializer.Serialize(new JsonObject().SetValue("Price", 12.5m));

                Assert.Equal(12.5m, JsonSerializer.Deserialize<JsonObject>(json).GetValue<decimal>("Price"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EmptyOrMissingDateReadsAsTheFixedDefault()
        {
            Assert.Equal(DateTime.MinValue, JsonSerializer.ConvertValue<DateTime>(""));
            Assert.Equal(DateTime.MinValue, JsonSerializer.ConvertValue<DateTime>(null));
        }

        [Fact]
        public void TruncatedInputIsRejected()
        {
            var error = Assert.ThrowsAny<Exception>(() => JsonSerializer.Deserialize("{\"a\":1"));

            Assert.StartsWith("反序列化异常：", error.Message);
        }
    }
}
