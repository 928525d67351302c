/*
 * Validates and normalizes text typed as an integer, as an InputConstraint subclass, following the
 * same steps as the floating-point constraint but without decimals. IsInputTextValidCore checks
 * text during typing with loose patterns, int parsing and the MinValue/MaxValue bounds.
 * TryIntelligentGenerateCore parses text and clamps it through GetNumberInRange. GetNumberInRange
 * uses the bounds that GetRange tightens by the sign rule of NumberType. GetDefaultValue clamps
 * the default the same way, and setting NumberType re-runs the DefaultValue setter.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace PeltaLin.UIKit.Controls
{
    public sealed class IntegerInputConstraint : InputConstraint
    {

        /// <summary>
        /// When true, empty text is valid and generates an empty result.
        /// </summary>
        public bool AllowEmptyValue { get; set; } = true;

        private NumberTypes _numberTypes = NumberTypes.Number;

        private int? _minValue     = null;
        private int? _maxValue     = null;
        private int? _defaultValue = 0;
    

        /// <summary>
        /// LooseInteger matches '-', '0', '42' and '-42'; each signed pattern keeps only the forms
        /// its sign allows, and the patterns for negative rules also accept a lone '-' as an
        /// unfinished entry.
        /// </summary>
        internal const string LooseInteger            = @"^-?[1-9]\d*$|^0[1-9]\d*$|^0$|^-$";
        internal const string LoosePositiveInteger    = @"^[1-9]\d*$";
        internal const string LooseNegativeInteger    = @"^-[1-9]\d*$|^-$";
        internal const string LooseNonnegativeInteger = @"^[1-9]\d*$|^0$";
        internal const string LooseNonpositiveInteger = @"^-[1-9]\d*$|^0$|^-$";

        public IntegerInputConstraint() : base() { }

        public override InputScope InputScope => InputScopes.Number;

        public NumberTypes NumberType {
            get => _numberTypes;
            set {
                _numberTypes = value;
                // Re-assigning DefaultValue runs its clamp again for the new rule; the initial 0
                // becomes 1 under PositiveNumber.
                if (DefaultValue != null)
                    DefaultValue = DefaultValue;
            }
        }
        
        public int? MinValue {
            get => _minValue;
            set {
                if (value != null && double.IsNaN((double) value)) value = null;
                _minValue = value;
            }
        }

        public int? MaxValue {
            get => _maxValue;
            set {
                if (value != null && double.IsNaN((double) value)) value = null;
                _maxValue = value;
            }
        }

        /// <summary>
        /// A default outside the sign rule is moved into it; for example -3 with PositiveNumber
        /// becomes 1.
        /// </summary>
        public int? DefaultValue {
            get => _defaultValue;
            set {
                if (value != null)
                    switch (NumberType) {
                        case NumberTypes.Number:
                            break;
                        case NumberTypes.PositiveNumber:
                            if (value <= 0) value = 1;
                            break;
                        case NumberTypes.NegativeNumber:
                            if (value >= 0) value = -1;
                            break;
                        case NumberTypes.NonnegativeNumber:
                            if (value < 0) value = 0;
                            break;
                        case NumberTypes.NonpositiveNumber:
                            if (value > 0) value = 0;
                            break;
                        default:
                            // Any NumberType without a case here throws NotImplementedException.
                            throw new NotImplementedException();
                    }

                _defaultValue = value;
            }
        }

        /// <summary>
        /// Clamps to the bounds from GetRange; with PositiveNumber and MinValue -4, an input of -10
        /// becomes 1.
        /// </summary>
        private int GetNumberInRange(int number) {
            var range = GetRange();

            var minValue = range.Item1;
            var maxValue = range.Item2;

            if (minValue != null && number < minValue)
                return (int) minValue;
            if (maxValue != null && number > maxValue)
                return (int) maxValue;
            return number;
        }

        /// <summary>
        /// Returns the clamped default as text, or empty text when DefaultValue is null; default 0
        /// with MaxValue -2 under Number yields '-2'.
        /// </summary>
        public override string GetDefaultValue() {
            if (DefaultValue != null) {
                var result = GetNumberInRange((int) DefaultValue);
                return result.ToString();
            } else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Parses text and returns the clamped value as text; '-12' with PositiveNumber and
        /// MinValue 3 gives '3'. Empty text returns true with an empty result only when
        /// AllowEmptyValue is set.
        /// </summary>
        protected override bool TryIntelligentGenerateCore(string text, out string result) {
            result = string.Empty;
            if (AllowEmptyValue && string.IsNullOrEmpty(text))
                return true;

            // A lone '-' is a valid partial entry with no value to generate.
            if (Regex.IsMatch(text, @"^-$")) return false;
            var number = 0;
            // int.Parse throws on bad format and on values beyond the int range, and both cases
            // return false.
            try {
                number = int.Parse(text);
            } catch (Exception) {
                return false;
            }
            {
                var range = GetNumberInRange(number);
                result = range.ToString();
                return true;
            }
        }

        protected override bool IsInputTextValidCore(string text) {
            if (string.IsNullOrEmpty(text) && AllowEmptyValue)
                return true;
            // Each NumberType has its own loose pattern; a type without a case here fails
            // validation.
            switch(NumberType) {
                case NumberTypes.Number:
                    if (!Regex.IsMatch(text, LooseInteger))
                        return false;
                    break;
                case NumberTypes.PositiveNumber:
                    if (!Regex.IsMatch(text, LoosePositiveInteger))
                        return false;
                    break;
                case NumberTypes.NegativeNumber:
                    if (!Regex.IsMatch(text, LooseNegativeInteger))
                        return false;
                    break;
                case NumberTypes.NonnegativeNumber:
                    if (!Regex.IsMatch(text, LooseNonnegativeInteger))
                        return false;
                    break;
                case NumberTypes.NonpositiveNumber:
                    if (!Regex.IsMatch(text, LooseNonpositiveInteger))
                        return false;
                    break;
                default:
                    return false;
            }

            var number = 0;
            // "-" passes the loose patterns and is accepted here, so a negative value can be
            // started while typing. Digit strings too large for int are rejected.
            if (text == "-")
                return true;
            if (!int.TryParse(text, out number))
                return false;
            // Bounds are compared as set, without the sign adjustment of GetRange.
            if (MinValue != null && number < MinValue)
                return false;
            if (MaxValue != null && number > MaxValue)
                return false;
            return true;
        }

        /// <summary>
        /// Tightens each set bound by the sign rule of NumberType, leaving null bounds null; with
        /// NonnegativeNumber, MinValue -5 and MaxValue -2 both become 0. Bounds that still cross
        /// throw ArgumentException, which reaches GetDefaultValue and TryIntelligentGenerateCore
        /// through GetNumberInRange.
        /// </summary>
        private Tuple<int?, int?> GetRange() {
            var minValue = MinValue;
            var maxValue = MaxValue;
            if (minValue != null) {
                switch (NumberType) {
                    case NumberTypes.Number:
                        break;
                    case NumberTypes.PositiveNumber:
                        minValue = Math.Max((int)minValue, 1);
                        break;
                    case NumberTypes.NegativeNumber:
                        minValue = Math.Min((int)minValue, -1);
                        break;
                    case NumberTypes.NonnegativeNumber:
                        minValue = Math.Max((int)minValue, 0);
                        break;
                    case NumberTypes.NonpositiveNumber:
                        minValue = Math.Min((int)minValue, 0);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            if (maxValue != null) {
                switch (NumberType) {
                    case NumberTypes.Number:
                        break;
                    case NumberTypes.PositiveNumber:
                        maxValue = Math.Max((int)maxValue, 1);
                        break;
                    case NumberTypes.NegativeNumber:
                        maxValue = Math.Min((int)maxValue, -1);
                        break;
                    case NumberTypes.NonnegativeNumber:
                        maxValue = Math.Max((int)maxValue, 0);
                        break;
                    case NumberTypes.NonpositiveNumber:
                        maxValue = Math.Min((int)maxValue, 0);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            if (minValue != null && maxValue != null)
                if (minValue > maxValue)
                    throw new ArgumentException();

            return new Tuple<int?, int?>(minValue, maxValue);
        }

    }
}
