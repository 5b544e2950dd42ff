/*
 * A WPF validation rule for numeric input that rejects, in this order, null, text that does not
 * parse, values outside the bounds and values with more than three decimal places.
 */
using System.Globalization;
using System.Windows.Controls;

namespace PLL_Setting
{
    public class InputValidationRule : ValidationRule
    {
        public DependencyInt MinValue { get; set; }
        public DependencyInt MaxValue { get; set; }

        public InputValidationRule()
        {
            // These defaults span the whole int range, so only the parse and decimal-place tests
            // matter until bounds are set.
            this.MinValue = new DependencyInt { Value = int.MinValue };
            this.MaxValue = new DependencyInt { Value = int.MaxValue };
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return new ValidationResult(false, "値がNullです");
            }

            decimal num;
            // The null provider means the current culture is used, not the cultureInfo argument.
            // Signs, exponents and thousands separators are accepted.
            if (!decimal.TryParse(value.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, null, out num))
            {
                return new ValidationResult(false, "値の形式が不正です");
            }

            // Both sides are compared as float, and the bounds themselves pass.
            if ((float)num < this.MinValue.Value || this.MaxValue.Value < (float)num)
            {
                return new ValidationResult(false, "値が範囲外です");
            }

            // Decimal keeps the typed digits exactly, so only a fourth decimal place fails here.
            if ((long)(num * 1000.0M) != (num * 1000.0M))
            {
                return new ValidationResult(false, "値は小数点3桁以内にしてください");
            }

            return ValidationResult.ValidResult;
        }
    }
}
