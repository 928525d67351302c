/*
 * Extension methods turn string keys or LocalizeKey enum members into text by building a Localize
 * for the given category, "Full" unless stated, and passing the key and the defaultEmpty flag to
 * its Translate method; the string overloads can also substitute a default text supplied by the
 * caller.
 */
using Newtonsoft.Json;
using System.Management;
using Newtonsoft.Json.Linq;
using System.Media;
using System.Drawing.Imaging;

namespace PeltaLin
{
    public static class LocalizeExtensions
    {
        public static string Localize(this string key, string category = "Full", bool defaultEmpty = false, string defaultText = null)
        {
            var res = new Localize(category).Translate(key, defaultEmpty);

            // Falls back only when Translate handed back the key itself; for example, with key "X"
            // and defaultText "Y", a result of "X" becomes "Y".
            if (!string.IsNullOrEmpty(defaultText) && res == key)
            {
                return defaultText;
            }

            return res;
        }

        public static string Localize(this string key, string category, string defaultText)
        {
            return Localize(key, category, false, defaultText);
        }

        public static string Localize(this LocalizeKey key, string category = "Full", bool defaultEmpty = false)
        {
            // The "G" format gives the member name, so Key_Order_PeopleCount is looked up as the
            // string "Key_Order_PeopleCount".
            return new Localize(category).Translate(key.ToString("G"), defaultEmpty);
        }
    }

    public enum LocalizeKey
    {
        Key_DishesStatus_UrgentProduction,
        Key_TableInStatus_Normal,
        Key_TableInStatus_BookedUp,
        Key_TableInStatus_Ordered,
        Key_TableInStatus_PartialPaid,
        Key_TableInStatus_Paid,
        Key_TableInStatus_ToBeCleared,
        Key_Common_TimeSpan_Seconds,
        Key_Common_TimeSpan_Minutes,
        Key_Common_TimeSpan_Hours,
        Key_Common_TimeSpan_Days,
        Key_Order_PeopleCount
    }
}
