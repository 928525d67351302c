/*
 * These types are the common groundwork for sources fed to WPF's low-level text formatter.
 * CustomTextSource provides the TextSource members that stay the same in every derived source: the
 * pixels-per-dip scale, an empty preceding context and identity index mapping. Derived sources
 * supply the runs themselves. FontRendering is a mutable bundle of how a run should look.
 * GenericTextRunProperties presents a FontRendering to the formatter as TextRunProperties, filling
 * every other property with a fixed value.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace PeltaLin.WPFControls
{
    /// <summary>
    /// The base of the text sources the till formats itself (GuiderTextSource): a TextSource at a
    /// given pixels-per-dip that has no preceding text and maps character indexes one to one.
    /// </summary>
    public abstract class CustomTextSource : TextSource
    {
        protected CustomTextSource(double pixelsPerDip)
        {
            // PixelsPerDip is the TextSource property the formatter uses to scale glyphs to the
            // display, so derived sources must pass the real DPI scale.
            PixelsPerDip = pixelsPerDip;
        }

        public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            // Whatever the limit, the formatter sees zero characters before any position, so it
            // has no context from earlier text.
            var range = CharacterBufferRange.Empty;
            // This span uses CurrentUICulture, while GenericTextRunProperties reports
            // CurrentCulture for the runs.
            return new TextSpan<CultureSpecificCharacterBufferRange>(0, new CultureSpecificCharacterBufferRange(CultureInfo.CurrentUICulture, range));
        }

        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            // Text-effect indexes and source indexes are the same, one to one, with no offset.
            return textSourceCharacterIndex;
        }
    }

    /// <summary>
    /// How a run of text is drawn: typeface, size, decorations and colour.
    /// </summary>
    public class FontRendering
    {
        /// <summary>
        /// The defaults are 12 em, left-aligned, no decorations, a black brush and the Arial
        /// typeface.
        /// </summary>
        public FontRendering()
            : this(12, TextAlignment.Left, null, Brushes.Black, new Typeface("Arial"))
        {
        }

        public FontRendering(double emSize, TextAlignment alignment, TextDecorationCollection decorations, Brush textColor, Typeface face)
        {
            FontSize = emSize;
            TextAlignment = alignment;
            TextDecorations = decorations;
            TextColor = textColor;
            Typeface = face;
        }

        public double FontSize { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public TextDecorationCollection TextDecorations { get; set; }

        public Brush TextColor { get; set; }

        public Typeface Typeface { get; set; }
    }

    /// <summary>
    /// The run properties of a FontRendering.
    /// </summary>
    public class GenericTextRunProperties : TextRunProperties
    {
        private readonly FontRendering rendering;

        public GenericTextRunProperties(FontRendering newRender, double pixelsPerDip)
        {
            // A null FontRendering falls back to the defaults, so every getter below can read
            // rendering without a null check.
            rendering = newRender ?? new FontRendering();
            PixelsPerDip = pixelsPerDip;
        }

        public override Typeface Typeface
        {
            get { return rendering.Typeface; }
        }

        public override double FontRenderingEmSize
        {
            get { return rendering.FontSize; }
        }

        /// <summary>
        /// Hinting uses the same size as rendering, so glyphs are hinted at the size they are
        /// drawn.
        /// </summary>
        public override double FontHintingEmSize
        {
            get { return rendering.FontSize; }
        }

        public override TextDecorationCollection TextDecorations
        {
            get { return rendering.TextDecorations; }
        }

        public override Brush ForegroundBrush
        {
            get { return rendering.TextColor; }
        }

        public override Brush BackgroundBrush
        {
            // A null background brush means nothing is painted behind the runs.
            get { return null; }
        }

        public override CultureInfo CultureInfo
        {
            get { return CultureInfo.CurrentCulture; }
        }

        public override TextEffectCollection TextEffects
        {
            // Null here, and for typography and number substitution below, means the runs have no
            // effects and keep default typography and digit handling.
            get { return null; }
        }

        public override BaselineAlignment BaselineAlignment
        {
            get { return BaselineAlignment.Baseline; }
        }

        public override TextRunTypographyProperties TypographyProperties
        {
            get { return null; }
        }

        public override NumberSubstitution NumberSubstitution
        {
            get { return null; }
        }
    }
}
