/*
 * Formats any value by taking its ToString text and removing trailing zeros after the first '.',
 * plus the dot itself when nothing remains after it. The format argument is ignored, and null
 * gives null.
 */
using System;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.P
{
    class TrimZeroFormatter : ITemplateFieldFormatter
    {
        public string FormatFieldValue(string field, object fieldValue, string format)
        {
            if (fieldValue != null)
            {
                string v = fieldValue.ToString();
                int index = v.IndexOf('.');

                // Text with no dot, or with the dot at index 0 such as ".50", is returned
                // unchanged.
                if (index > 0)
                {
                    int lastNonZeroIndex = v.Length - 1;

                    for (; lastNonZeroIndex > index; --lastNonZeroIndex)
                    {
                        if (v[lastNonZeroIndex] != '0')
                        {
                            break;
                        }
                    }

                    if (lastNonZeroIndex < v.Length - 1)
                    {
                        // Only zeros follow the dot, so the dot is dropped as well: "12.000" gives
                        // "12", while "12.500" gives "12.5".
                        if (lastNonZeroIndex == index)
                        {
                            lastNonZeroIndex = index - 1;
                        }

                        return v.Substring(0, lastNonZeroIndex + 1);
                    }
                }

                return v;
            }

            return null;
        }
    }
}
