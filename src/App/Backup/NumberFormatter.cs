using System;
using System.Collections.Generic;
using System.Linq;
using Support;

namespace App.Backup
{
    class NumberFormatter
    {
        public static string FormatNumber(double value, int digits = 5)
        {
            if (double.IsNaN(value))
            {
                return Strings.NaNText();
            }
            if (double.IsPositiveInfinity(value))
            {
                return Strings.PositiveInfinityText();
            }
            if (double.IsNegativeInfinity(value))
            {
                return Strings.NegativeInfinityText();
            }
            if (Math.Abs(value) < 1.0)
            {
                return value.ToString(Strings.NumberFormatPrefix() + new string('0', digits)).TrimEnd(new char[]
                {
                    '0'
                }).TrimEnd(new char[]
                {
                    '.'
                });
            }
            if (Math.Abs(value) > 1000000.0)
            {
                return value.ToString(Strings.ScientificFormat());
            }
            int integerDigits = (int)Math.Floor(Math.Log10(Math.Abs(value))) + 1;
            int decimals = Math.Max(0, digits - integerDigits);
            return value.ToString(Strings.NumberFormatPrefix() + new string('#', decimals));
        }
        public static double ApproximateTrigamma(double x)
        {
            double numerator = 5.0 * x * (1302.0 * x * x - 573.0 * x + 697.0);
            double denominator = 6.0 * (1085.0 * Math.Pow(x, 4.0) - 1020.0 * Math.Pow(x, 3.0) + 910.0 * Math.Pow(x, 2.0) - 285.0 * x + 27.0);
            return numerator / denominator;
        }
        public static Dictionary<double, int> CountFrequencies(IEnumerable<double> values)
        {
            Dictionary<double, int> dictionary = new Dictionary<double, int>();
            foreach (double value in values)
            {
                if (dictionary.ContainsKey(value))
                {
                    dictionary[value]++;
                }
                else
                {
                    dictionary[value] = 1;
                }
            }
            return dictionary;
        }
        public static bool IsWholeNumber(double value)
        {
            double floor = Math.Floor(value);
            return floor == Math.Ceiling(value);
        }
    }
}
