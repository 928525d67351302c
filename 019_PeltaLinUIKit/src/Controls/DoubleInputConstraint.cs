/*
 * Validates and normalizes text typed as a floating-point number, as an InputConstraint subclass.
 * IsInputTextValidCore checks text while it is being typed. It uses loose patterns that accept
 * unfinished entries, a decimal-place limit and the MinValue/MaxValue bounds.
 * TryIntelligentGenerateCore turns text into a finished value by truncating extra decimals,
 * parsing, and clamping through GetNumberInRange. GetNumberInRange uses the bounds that GetRange
 * tightens by the sign rule of NumberType. Setting NumberType re-runs the DefaultValue setter, so
 * the default follows the new sign rule.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Linq;

namespace PeltaLin.UIKit.Controls
{
    public sealed class DoubleInputConstraint : InputConstraint {
        /// <summary>
        /// When true, empty text counts as valid and generates an empty result instead of being
        /// parsed.
        /// </summary>
        public bool AllowEmptyValue { get; set; } = true;

        private NumberTypes _numberTypes = NumberTypes.Number;

        private double? _minValue             = null;
        private double? _maxValue             = null;
        private int?    _decimalPlaces        = null;
        /// <summary>
        /// Starts at 0; the NumberType setter moves it into the sign rule, so switching to
        /// PositiveNumber makes it 1.
        /// </summary>
        private double? _defaultValue         = 0;

        /// <summary>
        /// These patterns match partial entries as well as complete numbers; LooseFloat, for
        /// example, matches '-', '3.', '.5' and '-0.25', and the later parse and range checks
        /// decide the rest.
        /// </summary>
        internal const string LooseFloat              = @"^-?([1-9]\d*\.\d*|0?\.\d*|0)$|^-?[1-9]\d*$|^0[1-9]\d*$|^0$|^-$";
        internal const string LoosePositiveFloat      = @"^([1-9]\d*\.\d*|0?\.\d*|0)$|^[1-9]\d*$";
        internal const string LooseNegativeFloat      = @"^-([1-9]\d*\.\d*|0?\.\d*|0)$|^-[1-9]\d*$|^-$";
        internal const string LooseNonnegativeFloat   = @"^([1-9]\d*\.\d*|0?\.\d*|0)$|^[1-9]\d*$|^0$";
        internal const string LooseNonpositiveFloat   = @"^(-([1-9]\d*\.\d*|0?\.\d*)|0)$|^-[1-9]\d*$|^0$|^-$";

        public DoubleInputConstraint() : base() { }

        public override InputScope InputScope => InputScopes.Number;

        public NumberTypes NumberType {
            get => _numberTypes;
            set {
                _numberTypes = value;
                // Assigning DefaultValue to itself runs its setter again, so the stored default is
                // moved into the new sign rule; the initial 0 becomes -1 on switching to
                // NegativeNumber.
                if (DefaultValue != null)
                    DefaultValue = DefaultValue;
            }
        }

        public double? MinValue {
            get => _minValue;
            set {
                // NaN is stored as null, meaning no lower bound, since every comparison with NaN
                // is false.
                if (value != null && double.IsNaN((double) value)) value = null;
                _minValue = value;
            }
        }

        public double? MaxValue {
            get => _maxValue;
            set {
                // Same NaN-to-null rule as MinValue, here meaning no upper bound.
                if (value != null && double.IsNaN((double) value)) value = null;
                _maxValue = value;
            }
        }

        public int? DecimalPlaces {
            get => _decimalPlaces;
            set {
                // Negative counts become 0, which allows no digits after the point; null means no
                // limit.
                if (value != null && value < 0) value = 0;
                _decimalPlaces = value;
            }
        }

        public double? DefaultValue {
            get => _defaultValue;
            set {
                // A default outside the sign rule is moved into it; for example -5 with
                // PositiveNumber becomes 1.
                if (value != null)
                    switch (NumberType) {
                        case NumberTypes.Number:
                            break;
                        case NumberTypes.PositiveNumber:
                        case NumberTypes.LoosePositiveInteger:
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
        /// Returns the default clamped by GetRange as text, or empty text when DefaultValue is
        /// null; default 0 with MinValue 2 under Number yields '2'. Crossing bounds make GetRange
        /// throw ArgumentException here.
        /// </summary>
        public override string GetDefaultValue() {
            if (DefaultValue != null) {
                var result = GetNumberInRange((double) DefaultValue);
                return result.ToString();
            } else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Turns typed text into a finished value; with DecimalPlaces 2 and MaxValue 5, '7.891' is
        /// cut to '7.89', parsed, clamped to 5 and returned as '5'. Returns false, leaving result
        /// empty, when no value can be produced.
        /// </summary>
        protected override bool TryIntelligentGenerateCore(string text, out string result) {
            result = string.Empty;
            if (AllowEmptyValue && string.IsNullOrEmpty(text))
                return true;

            // Extra digits are dropped, not rounded, before parsing.
            text = TryCutOffExtraDecimalPlaces(text, DecimalPlaces);

            // A lone '-' or '.' is a valid partial entry but has no value to generate.
            if (Regex.IsMatch(text, @"^-$")) return false;
            if (Regex.IsMatch(text, @"^\.$")) return false;

            var number = 0.0;
            // Any parse exception, such as a format error, makes the text ungeneratable.
            try {
                number = double.Parse(text);
            } catch (Exception) {
                return false;
            }

            // Zero breaks the strict sign of these types and is refused rather than clamped.
            if (number == 0.0 && (NumberType == NumberTypes.PositiveNumber || NumberType == NumberTypes.NegativeNumber || NumberType == NumberTypes.LoosePositiveInteger))
                return false;
            var range = GetNumberInRange(number);
            result = range.ToString();
            return true;
        }

        protected override bool IsInputTextValidCore(string text) {
            if (string.IsNullOrEmpty(text) && AllowEmptyValue) return true;
            if (string.IsNullOrEmpty(text)) return false;

            // Counts digits after the last point; '1.234' with DecimalPlaces 2 has 3 and is
            // rejected.
            if (text.Contains('.') && DecimalPlaces != null) {
                var startIndex           = text.LastIndexOf('.');
                var actualDecimalPlaces  = text.Length - 1 - startIndex;
                if (actualDecimalPlaces > DecimalPlaces)
                    return false;

                // A trailing point, as in '12.', returns true before the pattern and range checks
                // so more digits can follow.
                if (startIndex == text.Length - 1)
                    return true;
            }

            // Each NumberType has its own loose pattern; LoosePositiveInteger allows only digits
            // with no leading zero.
            switch (NumberType) {
                case NumberTypes.Number:
                    if (!Regex.IsMatch(text, LooseFloat))
                        return false;
                    break;
                case NumberTypes.PositiveNumber:
                    if (!Regex.IsMatch(text, LoosePositiveFloat))
                        return false;
                    break;
                case NumberTypes.NegativeNumber:
                    if (!Regex.IsMatch(text, LooseNegativeFloat))
                        return false;
                    break;
                case NumberTypes.NonnegativeNumber:
                    if (!Regex.IsMatch(text, LooseNonnegativeFloat))
                        return false;
                    break;
                case NumberTypes.NonpositiveNumber:
                    if (!Regex.IsMatch(text, LooseNonpositiveFloat))
                        return false;
                    break;
                case NumberTypes.LoosePositiveInteger:
                    if (!Regex.IsMatch(text, @"^[1-9]\d*$"))
                        return false;
                    break;
                default:
                    return false;
            }

            // A lone '-' that passed the pattern is accepted without a range check.
            if (text == "-") return true;

            var number = 0.0;
            // The parsed value must lie within MinValue and MaxValue as set, without the sign
            // adjustment GetRange applies.
            if (!double.TryParse(text, out number))
                return false;
            if (MinValue != null && number < MinValue)
                return false;
            if (MaxValue != null && number > MaxValue)
                return false;
            return true;
        }

        /// <summary>
        /// Clamps to the nearest bound from GetRange; 12 with bounds 0 and 10 gives 10, and a null
        /// bound leaves that side open.
        /// </summary>
        private double GetNumberInRange(double number) {
            var range = GetRange();

            var minValue = range.Item1;
            var maxValue = range.Item2;

            if (minValue != null && number < minValue)
                return (double) minValue;
            if (maxValue != null && number > maxValue)
                return (double) maxValue;

            return number;
        }

        /// <summary>
        /// Tightens each set bound by the sign rule of NumberType and leaves null bounds null; with
        /// NegativeNumber, MinValue 4 and MaxValue 2 both become -1. A pair that still crosses,
        /// such as MinValue 5 with MaxValue 2 under Number, throws ArgumentException.
        /// </summary>
        private Tuple<double?, double?> GetRange()  {
            var minValue = MinValue;
            var maxValue = MaxValue;
            if (minValue != null) {
                switch (NumberType)
                {
                    case NumberTypes.Number:
                        break;
                    case NumberTypes.PositiveNumber:
                        minValue = Math.Max((double) minValue, 1.0);
                        break;
                    case NumberTypes.NegativeNumber:
                        minValue = Math.Min((double) minValue, -1.0);
                        break;
                    case NumberTypes.NonnegativeNumber:
                        minValue = Math.Max((double) minValue, 0.0);
                        break;
                    case NumberTypes.NonpositiveNumber:
                        minValue = Math.Min((double) minValue, 0.0);
                        break;
                    case NumberTypes.LoosePositiveInteger:
                        // Like PositiveNumber, MinValue 5 stays 5 while MinValue -3 becomes 1.
                        minValue = Math.Max((double) minValue, 1.0);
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
                        maxValue = Math.Max((double) maxValue, 1.0);
                        break;
                    case NumberTypes.NegativeNumber:
                        maxValue = Math.Min((double) maxValue, -1.0);
                        break;
                    case NumberTypes.NonnegativeNumber:
                        maxValue = Math.Max((double) maxValue, 0.0);
                        break;
                    case NumberTypes.NonpositiveNumber:
                        maxValue = Math.Min((double) maxValue, 0.0);
                        break;
                    case NumberTypes.LoosePositiveInteger:
                        maxValue = Math.Max((double) maxValue, 1.0);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            if (minValue != null && maxValue != null)
                if (minValue > maxValue)
                    throw new ArgumentException();

            return new Tuple<double?, double?>(minValue, maxValue);
        }


        /// <summary>
        /// Truncates the digits after the first point down to decimalPlaces; '1.2345' with 2 has 4
        /// and loses the last 2, giving '1.23'. Null places or a missing point return the input
        /// unchanged.
        /// </summary>
        private string TryCutOffExtraDecimalPlaces(string input, int? decimalPlaces) {
            if (decimalPlaces != null) {
                var pointIndex = input.IndexOf('.');
                if (pointIndex != -1) {
                    var actualDecimalPlaces = input.Length - pointIndex - 1;
                    if (actualDecimalPlaces > decimalPlaces) {
                        var length = actualDecimalPlaces - (int) decimalPlaces;
                        input = input.Substring(0, input.Length - length);
                    }
                }
            }
            return input;
        }
    }
}
