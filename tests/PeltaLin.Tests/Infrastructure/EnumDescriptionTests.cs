using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using Xunit;

namespace PeltaLin.Tests.Infrastructure
{
    public class EnumDescriptionTests
    {
        /// <summary>
        /// The industries the register page's store editor and the cashier log-in's industry chooser
        /// list (EnumExtensions.GetDescriptions): each described industry once, though 中餐 has two names.
        /// </summary>
        [Fact]
        public void TheIndustryList_NamesEachDescribedIndustryOnce()
        {
            var industries = EnumExtensions.GetDescriptions<IndustryVersion>();
            Assert.Equal("零售版", industries[IndustryVersion.Retail]);
            Assert.Equal("中餐", industries[IndustryVersion.ChineseFood]);
            Assert.Equal(11, industries.Count);
        }

        /// <summary>
        /// An industry number the enum does not name (e.g. one a newer back office sends) gets the
        /// caller's default text, as one that has no description does.
        /// </summary>
        [Fact]
        public void AnUnnamedIndustryNumber_GetsTheDefaultDescription()
        {
            Assert.Equal("未知", ((IndustryVersion)7001).GetDescription(defaultValue: "未知"));
            Assert.Equal("未知", IndustryVersion.All.GetDescription(defaultValue: "未知"));
        }
    }
}
