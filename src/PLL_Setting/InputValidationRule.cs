using System.Globalization;
using System.Windows.Controls;

namespace PLL_Setting
{
    /// <summary>
    /// WPF rule that accepts a number within MinValue to MaxValue having at most 3 decimals. Bounds
    /// default to the full int range.
    /// </summary>
    public class InputValidationRule : ValidationRule
    {
        public DependencyInt MinValue { get; set; }
        public DependencyInt MaxValue { get; set; }

        public InputValidationRule()
        {
            this.MinValue = new DependencyInt { Value = int.MinValue };
            this.MaxValue = new DependencyInt { Value = int.MaxValue };
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return new ValidationResult(false, "値がNullです");
            }

            float num;
            // Parsing uses the current thread culture, not the cultureInfo argument.
            if (!float.TryParse(value.ToString(), out num))
            {
                return new ValidationResult(false, "値の形式が不正です");
            }

            if (num < this.MinValue.Value || this.MaxValue.Value < num)
            {
                return new ValidationResult(false, "値が範囲外です");
            }

            // Float rounding can make some 3-decimal inputs fail this check, and values large
            // enough to overflow the int cast are rejected.
            if ((int)(num * 1000.0F) != (num * 1000.0F))
            {
                return new ValidationResult(false, "値は小数点3桁以内にしてください");
            }

            return ValidationResult.ValidResult;
        }
    }
}
