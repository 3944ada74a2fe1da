/*
 * Describes one named parameter of a distribution: its key, display symbol and name, its allowed
 * range, whether it must be whole, and its current value. The Value setter enforces the lower
 * bound and the integer rule on every assignment, and GetLowerBound reports the smallest value
 * that setter can produce. The dictionary constructor fills properties by reflection from catalog
 * data. GetInputValidation turns the range into form validation rules, and IsValid checks the
 * stored value against the full range.
 */
using System;
using System.Collections.Generic;
using App.Backup;
using App.Panels;

namespace QuanoVan.Distribution
{
    public class DistParameter
    {
        public string Key { get; set; } = "";

        public string Symbol { get; set; } = "";

        public string Name { get; set; } = "";

        /// <summary>
        /// double.MinValue and double.MaxValue mark an unbounded side, and GetInputValidation and
        /// GetLowerBound test for them exactly.
        /// </summary>
        public double Minimum { get; set; } = double.MinValue;

        public double Maximum { get; set; } = double.MaxValue;

        public bool IsInteger { get; set; } = false;

        private double value = 1.0;

        /// <summary>
        /// Value of the Parameter
        /// </summary>
        public double Value { get
            {
                return value;
            }
            set
            {
                // Here value is the incoming argument and this.value is the field. Only the lower
                // bound is enforced. An input at or below Minimum becomes Minimum for integer
                // parameters and Minimum + 0.001 otherwise; with Minimum 0, for example, an input
                // of -2 is stored as 0.001. Values above Maximum are stored as given.
                if (value <= Minimum)
                {
                    if (IsInteger) { this.value = Minimum; } else 
                    {
                        this.value = Minimum + 0.001;
                    }
                    
                }
                else
                {
                    // The cast truncates toward zero, so 2.9 is stored as 2 and -2.9 as -2.
                    if (IsInteger) { this.value = (int) value; }
                    else
                    {
                        this.value = value;
                    }
                }
            }
            
        }

        /// <summary>
        /// Create an empty DistParameter Object
        /// </summary>
        public DistParameter() { }

        /// <summary>
        /// Create an DistParameter Object and initialize all values with data given in the dictionary
        /// </summary>
        /// <param name="data"></param>
        public DistParameter(Dictionary<string, object> data)
        {
            // Each key loses any "mapped_" and "_pae" parts and is matched case-insensitively
            // against a public property, and unknown keys are skipped. Value goes through its
            // setter, so its clamp uses whatever Minimum and IsInteger hold at that moment, which
            // depends on the order in which the keys are enumerated.
            Type type = this.GetType();
            foreach (var mappedKey in data.Keys)
            {
                string unMappedKey = mappedKey.Replace("mapped_", "").Replace("_pae", "");
                var propertyInfo = type.GetProperty(unMappedKey.ToLower(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                if (propertyInfo == null) { continue; }
                // Convert.ChangeType turns the JSON value into the property's type, for example a
                // whole number into double for Value, and throws if the value cannot be converted.
                propertyInfo.SetValue(this, Convert.ChangeType(data[mappedKey], propertyInfo.PropertyType), null);
            }
        }

        public FormField GetInputValidation()
        {
            var input = new FormField(Symbol, false, true);
            // Picks one range rule: a plain double rule when both sides are unbounded, a range
            // rule when both are bounded, and otherwise a min-only or max-only rule. Integer
            // parameters also get an integer rule.
            if (Minimum == double.MinValue && Maximum == double.MaxValue)
            {
                input.AddRule(new DoubleValidator(""));
            }
            else
            {
                if (Minimum != double.MinValue && Maximum != double.MaxValue)
                {
                    input.AddRule(new DoubleRangeValidator(Minimum, Maximum, IsInteger, ""));
                }
                else
                {
                    if (Minimum != double.MinValue)
                    {
                        input.AddRule(new DoubleMinValidator(Minimum, IsInteger, ""));
                    }
                    else
                    {
                        input.AddRule(new DoubleMaxValidator(Maximum, IsInteger, ""));
                    }
                }
            }

            if (IsInteger)
            {
                input.AddRule(new IntValidator(""));
            }
            return input;

        }

        /// <summary>
        /// Returns the Name of the parameter followed by its Symbol
        /// </summary>
        /// <returns></returns>
        public string GetNameSymbol()
        {
            return Name + " (" + Symbol + ")";
        }

        /// <summary>
        /// Returns the formatted Value as String
        /// </summary>
        /// <returns></returns>
        public string FormattedValue()
        {
            return NumberFormatter.FormatNumber(Value, 5);
        }

        /// <summary>
        /// Symbol = FormattedValue
        /// </summary>
        /// <returns></returns>
        public string SymbolValuePair()
        {
            return Symbol + " = " + FormattedValue();
        }

        public double GetLowerBound()
        {
            // An unbounded minimum is returned as it is, without the 0.001 offset.
            if (Minimum == double.MinValue) { return Minimum; }
            if (IsInteger) { return Minimum; } else
            {
                return Minimum+0.001;
            }
        }

        /// <summary>
        /// Creates a Deep copy of the Parameter
        /// </summary>
        /// <returns></returns>
        public DistParameter Copy()
        {
            return new DistParameter
            {
                Key = Key,
                Symbol = Symbol,
                Name = Name,
                Minimum = Minimum,
                Maximum = Maximum,
                // IsInteger first, so that the Value setter keeps a whole value at its minimum.
                IsInteger = IsInteger,
                Value = Value
            };
        }

        public bool IsValueInteger()
        {
            return (Math.Floor(Value) == Math.Ceiling(Value));
        }

        public bool IsValid()
        {
            // The NaN and infinity check reads the field directly. The integer branch lets the
            // value equal either bound, while the other branch requires it to lie strictly between
            // them.
            if (!(Double.IsInfinity(value) || double.IsNaN(value)))
            {
                if (IsInteger)
                {
                    return Value >= Minimum && Value <= Maximum && IsValueInteger();
                }
                else
                {
                    return Value > Minimum && Value < Maximum;
                }
            }
            return false;
        }
    }
}
