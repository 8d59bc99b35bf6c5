using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;

namespace CA301UI.Common.Converters
{
    /// <summary>
    /// 元の値に余白分を加算して返すコンバーター
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    class MiniThumnbnailPane_WhiteConverter : IValueConverter
    {

        /// <summary>
        /// WPFフレームワークで使用するコンバート
        /// </summary>
        /// <param name="value">元データ</param>
        /// <param name="targetType">型</param>
        /// <param name="parameter">パラメータ</param>
        /// <param name="culture">カルチャー情報</param>
        /// <returns>コンバート後データ</returns>
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            double Height = 0; double dif = 2;
            Height = (double)value + dif;

            return Height;
        }

        /// <summary>
        /// WPFフレームワークで使用するコンバートバック
        /// </summary>
        /// <param name="value">元データ</param>
        /// <param name="targetType">型</param>
        /// <param name="parameter">パラメータ</param>
        /// <param name="culture">カルチャー情報</param>
        /// <returns>コンバート後データ</returns>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)parameter;
        }
    }
}
