/*
 * Lists date difference output formats and daily to yearly periods.
 */
namespace PeltaLin.Infrastructure.Extensions
{
    public enum DateTimeDiffFormat { yymm, yy, mm, dd };
    public enum Period { daily, weekly, monthly, yearly }
}
