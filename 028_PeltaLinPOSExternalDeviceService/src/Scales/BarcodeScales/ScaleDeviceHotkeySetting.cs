/*
 * Holds the layout of a scale's hotkey grid and turns the KeysLocation text into key coordinates.
 * GetKeysLocation parses the text on its first call and keeps that result in tempPoints for every
 * later call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales
{
    [Serializable]
    public class ScaleDeviceHotkeySetting
    {
        public int DeviceType { get; set; }

        public int CellWeight { get; set; }
        public int CellHeight { get; set; }
        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
        public int KeyPage { get; set; }
        public int FontSize { get; set; }
        public string FontFamilyName { get; set; }

        public int PageWidth { get; set; }
        public int PageHeight { get; set; }
        public string KeysLocation { get; set; }

        /// <summary>
        /// Holds the parsed coordinates; once set, KeysLocation is not read again.
        /// </summary>
        private IEnumerable<Point> tempPoints;
        public IEnumerable<Point> GetKeysLocation()
        {
            if (this.tempPoints == null)
            {
                if (string.IsNullOrEmpty(this.KeysLocation))
                {
                    // Null or empty text yields an empty sequence rather than null.
                    this.tempPoints = new Point[] { };
                }
                else
                {
                    // Outer CR, LF, space and '|' characters are trimmed, then the text is split
                    // on '|' with empty pieces dropped, so " 10,20|30,40|\r\n" gives (10,20) and
                    // (30,40).
                    this.tempPoints =
                        this.KeysLocation.Trim(new char[] { '\r', '\n', ' ', '|' })
                        .Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                        .Select(o =>
                        {
                            var items = o.Split(",".ToCharArray());

                            int w, h;
                            if (items.Length == 2 && int.TryParse(items[0], out w) && int.TryParse(items[1], out h))
                            {
                                return new Point(w, h);
                            }
                            // Any piece that is not exactly two integers, such as "5" or "a,b",
                            // becomes (-10,-10), so the count of points still matches the count of
                            // pieces.
                            return new Point(-10, -10);
                        });
                }

            }
            return this.tempPoints;
        }
    }
}
