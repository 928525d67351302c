/*
 * Gives the forms their images by name: each property looks up the resource of the same name
 * through the class's resource manager and culture and returns it as a bitmap.
 */
using System.Drawing;

namespace PosTouch.Properties
{
    /// <summary>
    /// The images PosTouch's forms take from its resources (frmMain.Designer.cs, frmCashier.cs, frmCashierPwdOrSms.cs, the member views). Their
    /// files are held in no part, so each reads as null from the embedded resources unless present there.
    /// </summary>
    internal partial class Resources
    {
        /// <summary>
        /// Each read goes back to the resource manager; nothing is cached here. A form that reads a
        /// property twice makes two lookups.
        /// </summary>
        internal static Bitmap birthday => GetBitmap(nameof(birthday));
        internal static Bitmap CloseRight => GetBitmap(nameof(CloseRight));
        internal static Bitmap OpenRight => GetBitmap(nameof(OpenRight));
        internal static Bitmap member => GetBitmap(nameof(member));
        internal static Bitmap restauranttable => GetBitmap(nameof(restauranttable));
        internal static Bitmap selfServiceOrderAlarm => GetBitmap(nameof(selfServiceOrderAlarm));
        internal static Bitmap servingAlarm => GetBitmap(nameof(servingAlarm));
        internal static Bitmap customerPhoto => GetBitmap(nameof(customerPhoto));
        internal static Bitmap MemberPhotoMin => GetBitmap(nameof(MemberPhotoMin));
        internal static Bitmap tunchecked => GetBitmap(nameof(tunchecked));
        internal static Bitmap pen => GetBitmap(nameof(pen));
        internal static Bitmap info => GetBitmap(nameof(info));
        internal static Bitmap goback => GetBitmap(nameof(goback));
        internal static Bitmap bksp => GetBitmap(nameof(bksp));
        internal static Bitmap close1 => GetBitmap(nameof(close1));
        internal static Bitmap addPet => GetBitmap(nameof(addPet));
        internal static Bitmap baby_body => GetBitmap(nameof(baby_body));
        internal static Bitmap baby_girl => GetBitmap(nameof(baby_girl));
        internal static Bitmap beiyun => GetBitmap(nameof(beiyun));
        internal static Bitmap cat => GetBitmap(nameof(cat));
        internal static Bitmap catLight => GetBitmap(nameof(catLight));
        internal static Bitmap children => GetBitmap(nameof(children));
        internal static Bitmap dog => GetBitmap(nameof(dog));
        internal static Bitmap dogLight => GetBitmap(nameof(dogLight));
        internal static Bitmap elder => GetBitmap(nameof(elder));
        internal static Bitmap family => GetBitmap(nameof(family));
        internal static Bitmap huaiyun => GetBitmap(nameof(huaiyun));
        internal static Bitmap male => GetBitmap(nameof(male));
        internal static Bitmap other => GetBitmap(nameof(other));
        internal static Bitmap otherLight => GetBitmap(nameof(otherLight));
        internal static Bitmap spouse => GetBitmap(nameof(spouse));
        internal static Bitmap keyboardgray => GetBitmap(nameof(keyboardgray));

        /// <summary>
        /// Looks the object up under the given name with the shared resourceCulture. A missing
        /// resource comes back as null, and the cast passes null through unchanged. A resource
        /// stored under that name that is not a Bitmap makes the cast throw InvalidCastException.
        /// </summary>
        private static Bitmap GetBitmap(string name)
        {
            return (Bitmap)ResourceManager.GetObject(name, resourceCulture);
        }
    }
}
