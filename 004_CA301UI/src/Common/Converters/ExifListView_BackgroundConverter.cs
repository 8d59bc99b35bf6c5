/*
 * Stripes the rows of a list view. The converter receives a ListViewItem container and resolves
 * the ListView that holds it. It then takes the container's position from that view's generator
 * and chooses the brush by the parity of that position: transparent for even positions and opaque
 * light gray for odd ones. Both brushes are created on each call and only one is returned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;

namespace CA301UI.Common.Converters
{
    [ValueConversion(typeof(int), typeof(SolidColorBrush))]    
    class ExifListView_BackgroundConverter : IValueConverter
    {
        //--------------------------------------------------------------------------------
        // コンバーターの実行
        // value：値
        // targetType：変換後データ型
        // parameter：追加パラメータ
        // culture：カルチャ情報
        //--------------------------------------------------------------------------------
        public object Convert(object value, Type targetType,
                              object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding has to supply the row container, because only a container can be mapped
            // back to its position.
            ListViewItem item_ = value as ListViewItem;

            // アイテムからリストビューを取得
            ListView list_ =
                ItemsControl.ItemsControlFromItemContainer(item_) as ListView;

            // 行数取得
            int gridRow_ = list_.ItemContainerGenerator.IndexFromContainer(item_);

            // 背景色ブラシ
            SolidColorBrush evenBrush_ = new SolidColorBrush();
            SolidColorBrush oddBrush_ = new SolidColorBrush();
            evenBrush_.Color = Color.FromArgb(
                                           0,
                                           0,
                                           0,
                                           0);
            // With a full alpha of 255 and equal red, green and blue values of 208, the colour is
            // a neutral light gray.
            oddBrush_.Color = Color.FromArgb(
                                           255,
                                           208,
                                           208,
                                           208);

            // 行数で表示を制御
            if (gridRow_ % 2 == 0)
            {
                return evenBrush_;
            }
            else
            {
                return oddBrush_;
            }
        }

        //--------------------------------------------------------------------------------
        // 戻値コンバートの実行
        // value：値
        // targetType：変換後データ型
        // parameter：追加パラメータ
        // culture：カルチャ情報
        //--------------------------------------------------------------------------------
        public object ConvertBack(object value, Type targetType,
                                  object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)parameter;
        }
    }
}
