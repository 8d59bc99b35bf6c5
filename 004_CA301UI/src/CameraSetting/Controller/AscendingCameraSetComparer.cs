/*
 * Orders CameraSetList items alphabetically by CameraSetName for sorting, with null items placed
 * first.
 */
using System;
using System.Collections.Generic;
using CA301UI.Common.Controls;

namespace CA301UI.CameraSetting.Controller
{
    /// <summary>
    /// カメラセットリスト オブジェクトの昇順比較クラス。
    /// </summary>
    public class AscendingCameraSetComparer : IComparer<CameraSetList>
    {
        /// <summary>
        /// 2 つのカメラセットリストのオブジェクトを比較し、それらが昇順であるかどうかを判断します。
        /// </summary>
        /// <param name="xCameraSet">比較する最初のオブジェクト。</param>
        /// <param name="yCameraSet">比較する 2 番目のオブジェクト。</param>
        /// <returns>xCameraSet  &lt; yCameraSet が true の場合は負の値。xCameraSet と yCameraSet が等しい場合は Zero。xCameraSet &gt; yCameraSet が true の場合は正の値。</returns>
        public int Compare(CameraSetList xCameraSet, CameraSetList yCameraSet)
        {
            // テストのため null チェックを行います。
            if (xCameraSet == null)
            {
                // With the check below, every null item compares lower than any non-null item, so
                // nulls collect at the front of an ascending sort.
                if (yCameraSet == null)
                {
                    // x が null で、y が null の場合は、等価とみなします。
                    return 0;
                }

                // x が null で、y が null でない場合、y > x です。
                return -1;
            }

            // x はヌルではありません。
            // ...そして y が null の場合は、x > y です。
            if (yCameraSet == null)
            {
                // x が null 以外の場合は、x > null 以外となります。
                return 1;
            }

            // x が null 以外で、y が null 以外の場合は
            // 上昇順でカメラセット名を比較します。
            var retVal = 0;
            // String.Compare here uses the current culture, and a null name sorts before any
            // non-null name. Equal names give zero, so their relative order is left to the sorting
            // routine.
            retVal = String.Compare(xCameraSet.CameraSetName, yCameraSet.CameraSetName);
            return retVal;
        }
    }
}
