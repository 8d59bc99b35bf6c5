/*
 * Shifts a double binding value by a fixed 4.0, so 10.0 becomes 14.0, and the value must be a
 * boxed double. Converting back ignores the value and returns the binding parameter as a double.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace CA301UI.Common.Converters
{
    /// <summary>
    /// サムネイルリストが転送中に使用するコンバーター
    /// （スクロールバー）
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    class ThumnbnailPane_WhiteConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double ret = 0.0d;
            double lefthalf = 4.0;
             ret = (double)value + lefthalf;

            return ret;
        }

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
            return (double)parameter;
		}
    }
}
