/*
 * Wraps a single float in a registered dependency property so the value can take part in WPF data
 * binding. Value reads and writes through ValueProperty.
 */
using System.Windows;

namespace PLL_Setting
{
	/// <summary>
	/// 値をバインディングするために必要なDependencyObject
	/// </summary>
	public class DependencyInt : DependencyObject
	{
		/// <summary>
		/// 変数の実態
		/// </summary>

		public float Value
		{
			get { return (float)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		/// <summary>
		/// 値をバインディングするプロパティ
		/// </summary>
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(float), typeof(DependencyInt));
	}
}
