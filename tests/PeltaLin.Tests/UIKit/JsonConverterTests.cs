/*
 * Checks that JsonConverter round-trips a data-contract object and returns null, rather than
 * throwing, when the text is not valid JSON.
 */
using System.Runtime.Serialization;
using PeltaLin.UIKit.Util;
using Xunit;

namespace PeltaLin.Tests.UIKit
{
    public class JsonConverterTests
    {
        /// <summary>
        /// DataContract and DataMember mark both properties for data-contract serialization.
        /// </summary>
        [DataContract]
        public class Sample
        {
            [DataMember] public string Name { get; set; }
            [DataMember] public int Count { get; set; }
        }

        [Fact]
        public void RoundTripsAndGivesNullForBadJson()
        {
            var json = JsonConverter.ConvertObjToJson(new Sample { Name = "a", Count = 2 });
            var back = JsonConverter.JsonDeserialize<Sample>(json);

            Assert.Equal("a", back.Name);
            Assert.Equal(2, back.Count);
            Assert.Null(JsonConverter.JsonDeserialize<Sample>("{not json"));
        }
    }
}
