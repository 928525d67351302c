/*
 * Feeds the WPF text formatter runs of a guider string, giving each marked span the designated or
 * normal font rendering. Callers set Text and both FontRendering properties, then the formatter
 * requests runs through GetTextRun. The span table maps a start index to a length. GetTextRun
 * removes each entry as it uses it, so the spans shape only one formatting pass.
 */
using PeltaLin.WPFControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.TextFormatting;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.CommonResources.Leisure
{
    public class GuiderTextSource:CustomTextSource
    {
        /// <summary>
        /// Start index mapped to a count; the value is passed as a length to both Substring and
        /// TextCharacters.
        /// </summary>
        private Dictionary<int, int> textStartPoints;
        /// <summary>
        /// Rendering of the most recently returned span, reused for unmarked text that follows it.
        /// </summary>
        private FontRendering lastFontRendering;
        private FontRendering normalFontRendering;
        private FontRendering designatedFontRendering;
        private string _text;

        public GuiderTextSource(double pixelsPerDip):base(pixelsPerDip)
        {
            this.PixelsPerDip = pixelsPerDip;
        }

        public GuiderTextSource(double pixelsPerDip,Dictionary<int, int> guidersTextStartPoints):base(pixelsPerDip)
        {
            this.PixelsPerDip = pixelsPerDip;
            // The table is copied, so the removals in GetTextRun leave the caller's dictionary
            // unchanged. A null or empty table leaves this null, and the whole text becomes one
            // run.
            if (guidersTextStartPoints != null && guidersTextStartPoints.Count > 0)
            {
                textStartPoints = new Dictionary<int, int>();
                foreach (var s in guidersTextStartPoints)
                {
                    textStartPoints.Add(s.Key, s.Value);
                }  
            }               
        }

        #region ITextSource

        public override TextRun GetTextRun(int textSourceCharacterIndex)
        {
            FontRendering defaultGuiderNameRendering = NormalFontRendering;
            if (textSourceCharacterIndex < 0)
            {
                throw new ArgumentOutOfRangeException("textSourceCharacterIndex", "Value must be greater than 0.");
            }

            // Text must be set before formatting; an index at or past its end ends the paragraph.
            if (textSourceCharacterIndex >= _text.Length)
            {
                return new TextEndOfParagraph(1);
            }
            // No spans left: the rest of the text is one run in the last span's rendering, or the
            // normal one if no span has been returned yet.
            if (textStartPoints == null || textStartPoints.Count == 0)
            {
                if (textSourceCharacterIndex < _text.Length)
                {
                    defaultGuiderNameRendering = lastFontRendering ?? NormalFontRendering;
                    return new TextCharacters(_text, textSourceCharacterIndex, _text.Length - textSourceCharacterIndex,
                    new GenericTextRunProperties(defaultGuiderNameRendering, PixelsPerDip));
                }
            }
            else
            {
                int nextStartIndex = 0;
                int currentEndIndex = 0;
                // The first table entry is taken as the next span. Example: text "A、★ B" with
                // entry {2: 3}. Index 0 returns "A、" (2 chars) in the earlier rendering. Index 2
                // then returns "★ B" in the designated rendering and removes the entry.
                var nextRange = textStartPoints?.FirstOrDefault();

                nextStartIndex = nextRange?.Key ?? 0;
                currentEndIndex = nextRange?.Value ?? 0;

                if (nextStartIndex > textSourceCharacterIndex)
                {
                    defaultGuiderNameRendering = lastFontRendering ?? NormalFontRendering;
                    return new TextCharacters(_text, textSourceCharacterIndex, nextStartIndex - textSourceCharacterIndex,
                    new GenericTextRunProperties(defaultGuiderNameRendering, PixelsPerDip));
                }

                // A star inside the span is the only thing that chooses the designated rendering
                // over the normal one.
                if (_text.Substring(nextStartIndex, currentEndIndex).Contains("★"))
                {
                    defaultGuiderNameRendering = DesignatedFontRendering;
                }
                else
                {
                    defaultGuiderNameRendering = NormalFontRendering;
                }
                textStartPoints.Remove(nextStartIndex);
                lastFontRendering = defaultGuiderNameRendering;
                return new TextCharacters(_text, nextStartIndex, currentEndIndex,
                        new GenericTextRunProperties(defaultGuiderNameRendering, PixelsPerDip));
            }
            return new TextEndOfParagraph(1);
        }

        #endregion

        #region Properties

        public string Text
        {
            get { return _text; }
            set { this._text = value; }
        }

        public FontRendering NormalFontRendering
        {
            get { return normalFontRendering; }
            set  { normalFontRendering = value; }
        }

        public FontRendering DesignatedFontRendering
        {
            get { return designatedFontRendering; }
            set { designatedFontRendering = value; }
        }

        #endregion
    }
}
