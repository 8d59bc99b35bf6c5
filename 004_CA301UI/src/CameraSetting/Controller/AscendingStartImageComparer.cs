/*
 * Orders StartImageList items alphabetically by StartImageName for sorting, with null items placed
 * first.
 */
using System;
using System.Collections.Generic;
using CA301UI.Common.Controls;

namespace CA301UI.CameraSetting.Controller
{
    /// <summary>
    /// スタート画像リスト オブジェクトの昇順比較クラス。
    /// </summary>
    public class AscendingStartImageComparer : IComparer<StartImageList>
    {
        /// <summary>
        /// 2 つのスタート画像リストのオブジェクトを比較し、それらが昇順であるかどうかを判断します。
        /// </summary> 
        /// <param name="xStartImage">比較する最初のオブジェクト。</param>
        /// <param name="yStartImage">比較する 2 番目のオブジェクト。</param>
        /// <returns>xStartImage  &lt; yStartImage が true の場合は負の値。xStartImage と yStartImage が等しい場合は Zero。xStartImage &gt; yStartImage が true の場合は正の値。</returns>
        public int Compare(StartImageList xStartImage, StartImageList yStartImage)
        {
            // テストのため null チェックを行います。
            if (xStartImage == null)
            {
                // With the check below, every null item compares lower than any non-null item, so
                // nulls gather at the front of an ascending sort.
                if (yStartImage == null)
                {
                    // x が null で、y が null の場合は、等価とみなします。
                    return 0;
                }

                // x が null で、y が null でない場合、y > x です。
                return -1;
            }

            // x はヌルではありません。
            // ...そして y が null の場合は、x > y です。
            if (yStartImage == null)
            {
                // x が null 以外の場合は、x > null 以外となります。
                return 1;
            }

            // x が null 以外で、y が null 以外の場合は
            // 上昇順でスタート画像名を比較します。
            var retVal = 0;
            // String.Compare here uses the current culture, and a null name sorts before any
            // non-null name. Equal names give zero, so their relative order is left to the sorting
            // routine.
            retVal = String.Compare(xStartImage.StartImageName, yStartImage.StartImageName);
            return retVal;
        }
    }
}
