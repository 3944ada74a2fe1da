/*
 * Supplies concrete ValidationRule checks for text input: a regex match, a length range, numeric
 * bounds on doubles, integer sign checks and membership in a list. Each IsValid follows the same
 * path: it trims when TrimInput is set, tests the value, then writes Message, using Strings.Ok()
 * for a pass where a rule sets it and a failure sentence built from DisplayName otherwise. The
 * name given to each constructor goes to the base class. The numeric rules parse with
 * double.TryParse or int.TryParse, so unparsable text fails instead of throwing. Message holds the
 * result of the last call, so read it right after IsValid.
 */
using App.Backup;
using Support;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace App.Panels
{
    /// <summary>
    /// Matches anywhere in the value unless the pattern is anchored, so the pattern \d+ accepts
    /// "ab12". The Regex is built on the first IsValid, so a malformed pattern throws
    /// ArgumentException then, not in the constructor.
    /// </summary>
    public class RegexValidator : ValidationRule
    {
        private string pattern;
        private Regex regex;
        public RegexValidator(string pattern, string name = "")
            : base(name)
        {
            this.pattern = pattern;
        }
        public override bool IsValid(string value)
        {
            // TrimInput turns on trimming of surrounding whitespace before the check; a null
            // value throws here or in the match.
            if (this.TrimInput)
            {
                value = value.Trim();
            }
            // CaseSensitive chooses case-sensitive matching; otherwise matching ignores case.
            // Because the regex is cached, changing CaseSensitive after the first call has no
            // effect.
            if (this.regex == null)
            {
                if (this.CaseSensitive)
                {
                    this.regex = new Regex(pattern);
                }
                else
                {
                    this.regex = new Regex(pattern, RegexOptions.IgnoreCase);
                }
            }
            bool passed = this.regex.IsMatch(value);
            if (passed)
            {
                this.Message = Strings.Ok();
            }
            else
            {
                // The failure text is prefix + DisplayName + suffix; with an empty name only the
                // prefix and suffix remain.
                Message = Strings.InvalidPrefix() + this.DisplayName + Strings.InvalidSuffix();
            }
            return passed;
        }
    }
    /// <summary>
    /// Both bounds are inclusive and count UTF-16 chars after any trimming: with 3..5, "abc" and
    /// "abcde" pass and "ab" fails.
    /// </summary>
    public class LengthValidator : ValidationRule
    {
        private int minLength;
        private int maxLength;
        public LengthValidator(int minimum, int maximum, string name = "")
            : base(name)
        {
            minLength = minimum;
            maxLength = maximum;
        }
        public override bool IsValid(string value)
        {
            if (this.TrimInput)
            {
                value = value.Trim();
            }
            bool passed = value.Length >= minLength && value.Length <= maxLength;
            if (passed)
            {
                this.Message = Strings.Ok();
            }
            else
            {
                if (minLength == maxLength)
                {
                    // For an exact length the postfix is Strings.Chars() when the length is above
                    // 1; for a length of 1 the Strings.Ok() text fills that slot.
                    string postFix = maxLength > 1 ? Strings.Chars() : Strings.Ok();
                    Message = string.Format(Strings.ExactLengthMessage(), DisplayName, maxLength, postFix);
                }
                else
                {
                    Message = string.Format(Strings.LengthRangeMessage(), DisplayName, minLength, maxLength);
                }
            }
            return passed;
        }
    }
    public class DoubleRangeValidator : ValidationRule
    {
        private double minValue;
        private double maxValue;
        private bool inclusive;
        public DoubleRangeValidator(double minimum, double maximum, bool inclusive = true, string name = "")
            : base(name)
        {
            this.inclusive = true;
            this.minValue = minimum;
            this.maxValue = maximum;
            this.inclusive = inclusive;
        }
        public override bool IsValid(string value)
        {
            if (this.TrimInput)
            {
                value = value.Trim();
            }
            bool passed = false;
            // TryParse uses the current culture's number format. Text such as "NaN" parses but
            // then fails every bound, because comparisons with NaN are false. A null value, with
            // TrimInput off, simply fails to parse.
            double d; if (double.TryParse(value, out d))
            {
                // With bounds 0 and 1, the value 1 passes when inclusive and fails when not.
                passed = inclusive ? d >= minValue && d <= maxValue : d > minValue && d < maxValue;
                if (passed)
                {
                    this.Message = Strings.Ok();
                }
                else
                {
                    Message = inclusive? string.Format(Strings.RangeInclusiveMessage(), DisplayName, minValue, maxValue) : string.Format(Strings.RangeExclusiveMessage(), DisplayName, minValue, maxValue);
                }
            }
            else
            {
                Message = DisplayName + Strings.InvalidNumberSuffix();
            }
            return passed;
        }
    }
    /// <summary>
    /// Lower bound only: with minimum 0 and inclusive false, "0" fails and "0.001" passes.
    /// </summary>
    public class DoubleMinValidator : ValidationRule
    {
        private double minimum;
        private bool inclusive;
        public DoubleMinValidator(double minimum, bool inclusive = true, string name = "")
            : base(name)
        {
            this.inclusive = true;
            this.minimum = minimum;
            this.inclusive = inclusive;
        }
        public override bool IsValid(string value)
        {
            if (this.TrimInput)
            {
                value = value.Trim();
            }
            bool passed = false;
            double d; if (double.TryParse(value, out d))
            {
                passed = inclusive ? d >= minimum : d > minimum;
                if (passed)
                {
                    this.Message = Strings.Ok();
                }
                else
                {
                    Message = inclusive ? string.Format(Strings.MinInclusiveMessage(), DisplayName, minimum) : string.Format(Strings.MinExclusiveMessage(), DisplayName, minimum);
                }
                
            }
            else
            {
                Message = DisplayName + Strings.InvalidNumberSuffix();
            }
            return passed;
        }
    }
    /// <summary>
    /// Upper bound only, mirroring DoubleMinValidator: with maximum 10 inclusive, "10" passes and
    /// "10.5" fails.
    /// </summary>
    public class DoubleMaxValidator : ValidationRule
    {
        private double maximum;
        private bool inclusive;
        public DoubleMaxValidator(double maximum, bool inclusive = true, string name = "")
            : base(name)
        {
            this.inclusive = true;
            this.maximum = maximum;
            this.inclusive = inclusive;
        }

        public override bool IsValid(string value)
        {
            if (this.TrimInput)
            {
                value = value.Trim();
            }
            bool passed = false;
            double d; if (double.TryParse(value, out d))
            {
                passed = inclusive ? d <= maximum : d < maximum;
                if (passed)
                {
                    this.Message = Strings.Ok();
                }
                else
                {
                    Message = inclusive ? string.Format(Strings.MaxInclusiveMessage(), DisplayName, maximum) : string.Format(Strings.MaxExclusiveMessage(), DisplayName, maximum);
                }

            }
            else
            {
                Message = DisplayName + Strings.InvalidNumberSuffix();
            }
            return passed;
        }
    }
    /// <summary>
    /// Accepts any text double.TryParse can read, including "NaN". Message is written only on
    /// failure, so after a pass it still holds whatever an earlier call left.
    /// </summary>
    public class DoubleValidator : ValidationRule
    {
        public DoubleValidator(string name = "") : base(name)
        {

        }
        public override bool IsValid(string value)
        {
            if (this.TrimInput)
            {
                value = value.Trim();
            }
            bool passed = false;
            double d; if (double.TryParse(value, out d))
            {
                passed = true;
            }
            else
            {
                Message = DisplayName + Strings.InvalidNumberSuffix();
            }
            return passed;
        }
    }
    /// <summary>
    /// int.TryParse rejects decimals and anything outside the Int32 range, so "1.0" and
    /// "2147483648" both fail.
    /// </summary>
    public class IntValidator : ValidationRule
    {
        public IntValidator(string name = "")
            : base(name)
        {

        }
        public override bool IsValid(string value)
        {
            if (this.TrimInput)
            {
                value = value.Trim();
            }
            bool passed = false;
            int i; if (int.TryParse(value, out i))
            {
                passed = true;
            }
            else
            {
                Message = DisplayName + Strings.NotIntegerSuffix();
            }
            return passed;
        }
    }
    /// <summary>
    /// Zero is not positive here: "0" fails and "1" passes.
    /// </summary>
    public class PositiveIntValidator : ValidationRule
    {
        public PositiveIntValidator(string name = "")
            : base(name)
        {

        }
        public override bool IsValid(string value)
        {
            if (this.TrimInput)
            {
                value = value.Trim();
            }
            bool passed = false;
            int i; if (int.TryParse(value, out i) && i>0)
            {
                passed = true;
            }
            else
            {
                Message = string.Concat(DisplayName, Strings.NotPositiveIntegerSuffix());
            }
            return passed;
        }
    }
    /// <summary>
    /// Zero fails; only values from -1 down to Int32.MinValue pass.
    /// </summary>
    public class NegativeIntValidator : ValidationRule
    {
        public NegativeIntValidator(string name = "")
            : base(name)
        {

        }
        public override bool IsValid(string value)
        {
            if (this.TrimInput)
            {
                value = value.Trim();
            }
            bool passed = false;
            int i; if (int.TryParse(value, out i) && i < 0)
            {
                passed = true;
            }
            else
            {
                Message = string.Concat(DisplayName, Strings.NotNegativeIntegerSuffix());
            }
            return passed;
        }
    }
    /// <summary>
    /// Checks membership in a fixed list or, with invert set, treats the list as forbidden values.
    /// </summary>
    public class ListValidator : ValidationRule
    {
        private string[] allowedItems;
        private bool invert;
        public ListValidator(string[] stringValues, string name = "", bool invert = false)
            : base(name)
        {
            this.allowedItems = stringValues;
            this.invert = invert;
        }

        public override bool IsValid(string value)
        {
            if (this.TrimInput)
            {
                value = value.Trim();
            }
            // A null or empty list accepts every value, even when invert is set.
            if (allowedItems == null || allowedItems.Length == 0)
            {
                this.Message = Strings.Ok();
                return true;
            }
            bool passed = false;
            // CaseSensitive selects exact-case matching; otherwise an ordinal case-insensitive
            // comparison is used.
            if (CaseSensitive)
            {
                // Uses default string equality, which is exact-case ordinal comparison.
                passed = allowedItems.Contains(value);
            }
            else
            {
                passed = allowedItems.Contains(value, StringComparer.OrdinalIgnoreCase);
            }
            // Inversion flips the result after the lookup: with the list {"a","b"}, invert on and
            // case-insensitive matching, "A" is found and so rejected with the forbidden-value
            // message.
            if (this.invert)
            {
                passed = !passed;
            }
            if (passed)
            {
                this.Message = Strings.Ok();
            }
            else
            {
                if (invert)
                {
                    this.Message = DisplayName + Strings.ForbiddenValueSuffix();
                }
                else
                {
                    this.Message = DisplayName + Strings.NotAllowedValueSuffix();
                }
            }
            return passed;
        }
    }
}
