/*
 * Drives a compact card-status pane: which memory card or video image is visible, how much
 * capacity is used, and how many images are untransferred. SetMemoryCardState stores the card type
 * and state and picks one of three image routines. SetMemoryCardCapacity and SetImageCount later
 * read that stored state, so the state should be set before they are called. Capacity bytes are
 * converted to MB or GB, truncated to a number of decimals that depends on size, and given unit
 * text taken from resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
 
namespace CA301UI.Common.Controls
{
    /// <summary>
    /// SmallCameraInfoPane.xaml の相互作用ロジック
    /// </summary>
    public partial class SmallCameraInfoPane : UserControl
    {
        /// <summary>
        /// 最大容量値
        /// </summary>
        private const double CAPACITY_MAX_VALUE = 999;

        /// <summary>
        /// カードタイプ
        /// </summary>
        private CardType                m_cardType;

        /// <summary>
        /// カードの状態
        /// </summary>
        private CardState               m_cardState;

        /// <summary>
        /// メモリーカードのタイプ
        /// </summary>
        public CardType                 MemoryCardType
        {
            get
            {
                return m_cardType;
            }
        }

        /// <summary>
        /// メモリーカードの状態
        /// </summary>
        public CardState                MemoryCardState
        {
            get
            {
                return m_cardState;
            }
        }

        public SmallCameraInfoPane()
        {
            InitializeComponent();

            // Only the backing fields get defaults here; image visibility stays as declared in
            // markup until SetMemoryCardState runs.
            m_cardType = CardType.SD;
            m_cardState = CardState.Normal;
        }

        #region メモリカード・画像枚数制御メソッド

        /// <summary>
        /// メモリーカードの状態を設定します
        /// </summary>
        /// <param name="state"></param>
        public void SetMemoryCardState(CardType type, CardState state)
        {
            m_cardType = type;
            m_cardState = state;

            // A type outside the three cases is still stored but leaves every image unchanged.
            switch (type)
            {
                case CardType.SD:
                    ShowSDCardImage(state);
                    break;
                case CardType.CF:
                    ShowCFCardImage(state);
                    break;
                case CardType.DV:
                    ShowDVImage(state);
                    break;
            }
        }


        /// <summary>
        /// メモリーカードの容量を設定します
        /// </summary>
        /// <param name="percent"></param>
        /// <param name="minCapacity"></param>
        /// <param name="maxCapacity"></param>
        public void SetMemoryCardCapacity(int percent, double minCapacity, double maxCapacity)
        {
            bool convertMin;
            bool convertMax;

            // The casts to ulong drop any fractional part before conversion.
            double min = _ConvertByte((ulong)minCapacity, out convertMin);
            double max = _ConvertByte((ulong)maxCapacity, out convertMax);

            string capacityUse = "0.00";
            string capacityAll = "0.00";

            capacityUse = _NiceTruncationString(min);
            capacityAll = _NiceTruncationString(max);

            // カードの容量を４で割ってむ切り上げし、その値を乗算する
            // これは進捗バーを見やすく表現するためにそうしている
            double percentCeil = Math.Ceiling((double)percent / 4) * 4;

            // Worked example: percent 37 gives 37/4 = 9.25, ceiling 10, times 4 = 40; 1 becomes 4
            // and 0 stays 0. The bar is updated even when the labels below fall back to a dash.
            this.v_CardCapacityProgressBar.Value = percentCeil;

            // A dash replaces both labels when no card is present or when either converted figure
            // exceeds 999; because the switch to GB starts at 1000 MB, an MB figure between 999
            // and 1000 also ends up here.
            if (MemoryCardState == CardState.None
                || CAPACITY_MAX_VALUE < min 
                || CAPACITY_MAX_VALUE < max)
            {
                this.v_MemoryCardUseCapacityLabel.Text = "-";
                this.v_MemoryCardCapacityLabel.Text = "-";
            }
            else
            {
                // Unit suffixes come from TextBlock resources, so the text follows the loaded
                // resource dictionary; each label picks its unit from its own conversion flag, so
                // used and total can show different units.
                TextBlock gb = this.FindResource("CardInfoPanel_v_Label_GB") as TextBlock;
                TextBlock mb = this.FindResource("CardInfoPanel_v_Label_MB") as TextBlock;
                if (convertMin)
                    capacityUse = capacityUse + " " + gb.Text;
                else
                    capacityUse = capacityUse + " " + mb.Text;

                if (convertMax)
                    capacityAll = capacityAll + " " + gb.Text;
                else
                    capacityAll = capacityAll + " " + mb.Text;

                this.v_MemoryCardUseCapacityLabel.Text = capacityUse;
                this.v_MemoryCardCapacityLabel.Text = capacityAll;
            }
        }

        
        public void SetImageCount(int untransCount, int totalCount)
        {
            TextBlock label = null;

            // There are three outcomes: no card, a card with no images, or counts shown. The
            // number labels are written only in the last case; otherwise they keep their previous
            // text while collapsed.
            if (MemoryCardState == CardState.None)
            {
                label = this.FindResource("smallCameraInfoPane_v_NoMemoryCardLabel_str") as TextBlock;
                this.v_ImageCountPane.Visibility = Visibility.Collapsed;
            }
            else if (totalCount <= 0)
            {
                label = this.FindResource("smallCameraInfoPane_v_NoImageLabel_str") as TextBlock;
                this.v_ImageCountPane.Visibility = Visibility.Collapsed;
            }
            else
            {
                label = this.FindResource("smallCameraInfoPane_v_ImageUnCountLabel_str") as TextBlock;
                this.v_ImageCountPane.Visibility = Visibility.Visible;
                this.v_ImageUnCountNumberLabel.Text = untransCount.ToString();
                this.v_ImageAllCountNumberLabel.Text = totalCount.ToString();
            }

            // The chosen TextBlock resource itself becomes the label's content.
            if (label != null)
                this.v_MemoryCardStateLabel.Content = label;
        }


        public void ShowImageCountView(bool isShow)
        {
            if (isShow)
            {
                this.v_MemoryCardUntransferStatePane.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden rather than Collapsed keeps the pane's layout space, so surrounding
                // elements do not shift.
                this.v_MemoryCardUntransferStatePane.Visibility = Visibility.Hidden;
            }
        }
        #endregion


        /// <summary>
        /// Divides by 1,048,576 to get MB, then switches to GB by dividing by 1024 once the MB
        /// figure reaches 1000. For example, 2,147,483,648 bytes gives 2048 MB, then 2 GB with isGB
        /// true, while 524,288,000 bytes stays at 500 MB.
        /// </summary>
        private double _ConvertByte(ulong value, out bool isGB)
        {
            double convertValue = double.MinValue;
            isGB = false;

            convertValue = value / 1048576.0;

            if (convertValue >= 1000)
            {
                convertValue = convertValue / 1024;
                isGB = true;
            }

            return convertValue;
        }


        /// <summary>
        /// 小数点以下指定位置で切り捨てる
        /// </summary>
        /// <param name="value">切り捨てる値</param>
        /// <param name="digits">切り捨てる小数点以下の桁数</param>
        private double Truncation(double value, int digits)
        {
            // Scales by 10^digits, floors, and scales back, so 15.678 with 1 digit gives 156.78,
            // floor 156, then 15.6; because Floor is used, the value is cut rather than rounded.
            double dpow = 1;
            if (digits != 0)
                dpow = Math.Pow(10, digits);

            double tmp = Math.Floor(value * dpow);
            tmp /= dpow;

            return tmp;
        }


        /// <summary>
        /// 見栄えの良い表示の文字列を作る
        /// </summary>
        /// <param name="value">見栄えを調整したい値</param>
        private string _NiceTruncationString(double value)
        {
            // Fewer decimals for larger numbers keeps the text about the same width: 2.0 shows as
            // 2.00, 15.678 as 15.6 and 123.9 as 123.
            int digits = (value >= 100) ? 0 : (value >= 10) ? 1 : 2;
            
            string displayString;
            double result = this.Truncation(value, digits);

            //小数点以下の桁数が使われなくても表示が必要な場合に備え、メソッドではなくプロパティの値をセット
            System.Globalization.NumberFormatInfo nfi = (System.Globalization.NumberFormatInfo)System.Globalization.NumberFormatInfo.CurrentInfo.Clone();
            // The current culture's format is cloned so that changing NumberDecimalDigits leaves
            // the shared culture object alone; the N format still uses that culture's decimal and
            // group separators.
            nfi.NumberDecimalDigits = digits;

            displayString = result.ToString("N", nfi);

            return displayString;
        }


        /// <summary>
        /// SDカードの内容を表示する
        /// <param name="state">カードの状態</param>
        /// </summary>
        private void ShowSDCardImage(CardState state)
        {
            // CF and video images are cleared first so only SD imagery can remain; a state outside
            // the three cases then leaves the SD images as they were.
            this.v_MemoryCard_CFImage.Visibility = Visibility.Collapsed;
            this.v_MemoryCardDisable_CFImage.Visibility = Visibility.Collapsed;
            this.v_VideoCardImage.Visibility = Visibility.Collapsed;

            switch (state)
            {
                case CardState.Normal:
                    this.v_MemoryCardImage.Visibility = Visibility.Visible;
                    this.v_MemoryCardLockImage.Visibility = Visibility.Collapsed;
                    this.v_MemoryCardDisableImage.Visibility = Visibility.Collapsed;
                    break;
                case CardState.Lock:
                    this.v_MemoryCardImage.Visibility = Visibility.Visible;
                    // Lock shows the normal card image with the lock overlay on top.
                    this.v_MemoryCardLockImage.Visibility = Visibility.Visible;
                    this.v_MemoryCardDisableImage.Visibility = Visibility.Collapsed;
                    break;
                case CardState.None:
                    this.v_MemoryCardImage.Visibility = Visibility.Collapsed;
                    this.v_MemoryCardLockImage.Visibility = Visibility.Collapsed;
                    this.v_MemoryCardDisableImage.Visibility = Visibility.Visible;
                    break;
            }
        }


        /// <summary>
        /// CFカードの内容を表示する
        /// <param name="state">カードの状態</param>
        /// </summary>
        private void ShowCFCardImage(CardState state)
        {
            // Every SD and video image is cleared first so only CF imagery can remain.
            this.v_MemoryCardImage.Visibility = Visibility.Collapsed;
            this.v_MemoryCardLockImage.Visibility = Visibility.Collapsed;
            this.v_MemoryCardDisableImage.Visibility = Visibility.Collapsed;
            this.v_VideoCardImage.Visibility = Visibility.Collapsed;

            switch (state)
            {
                case CardState.Normal:
                // CF has no lock overlay, so a locked CF card looks the same as a normal one.
                case CardState.Lock:
                    this.v_MemoryCard_CFImage.Visibility = Visibility.Visible;
                    this.v_MemoryCardDisable_CFImage.Visibility = Visibility.Collapsed;
                    break;
                case CardState.None:
                    this.v_MemoryCard_CFImage.Visibility = Visibility.Collapsed;
                    this.v_MemoryCardDisable_CFImage.Visibility = Visibility.Visible;
                    break;
            }
        }


        /// <summary>
        /// DVカードの内容を表示する
        /// <param name="state">カードの状態</param>
        /// </summary>
        private void ShowDVImage(CardState state)
        {
            // The state is ignored for this type: the video image is always shown and every card
            // image is hidden.
            this.v_MemoryCardImage.Visibility = Visibility.Collapsed;
            this.v_MemoryCardLockImage.Visibility = Visibility.Collapsed;
            this.v_MemoryCardDisableImage.Visibility = Visibility.Collapsed;
            this.v_MemoryCard_CFImage.Visibility = Visibility.Collapsed;
            this.v_MemoryCardDisable_CFImage.Visibility = Visibility.Collapsed;
            this.v_VideoCardImage.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// カードの状態
        /// </summary>
        public enum CardState : byte
        {
            /// <summary>
            /// Backed by a byte with values starting at 1, so the default value 0 matches no named
            /// state.
            /// </summary>
            Normal = 1,
            None = 2,
            Lock = 3,
        }


        /// <summary>
        /// カードタイプ
        /// </summary>
        public enum CardType : byte
        {
            /// <summary>
            /// Values start at 1; 0 is not a named type and would match no case in
            /// SetMemoryCardState.
            /// </summary>
            CF = 1,
            SD = 2,
            DV = 3,
        }
    }
}
