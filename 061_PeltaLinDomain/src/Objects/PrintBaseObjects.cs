/*
 * Gives print code a WPF FontFamily for a family name, falling back to SimHei.
 */
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    public class PrintBaseObjects
    {
        /// <summary>
        /// 设置字体
        /// </summary>
        /// <param name="textFontFamily"></param>
        /// <returns></returns>
        public static System.Windows.Media.FontFamily SetFontFamily(string textFontFamily)
        {
            System.Windows.Media.FontFamily fontFamily =null;
            // A name the constructor rejects, such as null, throws. The catch then builds the
            // fixed SimHei family instead, so the method never returns the initial null.
            try
            {
                fontFamily = new System.Windows.Media.FontFamily(textFontFamily);
            }
            catch
            {
                fontFamily =  new System.Windows.Media.FontFamily(@"SimHei");
            }
            return fontFamily;
        }


    }
}
