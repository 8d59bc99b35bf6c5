/*
 * Declares ExifInfoListData, a mutable pair of strings for one photo info row: ItemName and
 * Element. Both are null until set.
 */
using System.Windows;
using System.Windows.Controls;
using CA301UI.Base;

namespace CA301UI
{
    #region ExifInfoのクラス定義

    internal class ExifInfoListData
    {
        private string m_itemName;
        private string m_element;

        public string ItemName
        {
            get { return this.m_itemName; }
            set { this.m_itemName = value; }
        }

        public string Element
        {
            get { return this.m_element; }
            set { this.m_element = value; }
        }
    }

    #endregion
}
