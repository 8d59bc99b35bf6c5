/*
 * Slider subclass that replaces the drag tooltip's text with a string picked from a
 * caller-supplied list, one string per tick. The drag-start and drag-delta overrides let the base
 * Slider run first and then call FormatAutoToolTipContent. That method checks the list length
 * against the tick count, writes the chosen string into the Slider's private tooltip reached by
 * reflection, and raises AutoTooltipChanged. AutoTooltipTextList must be set before a drag while
 * AutoToolTipPlacement is not None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Reflection;
using System.Windows.Controls.Primitives;


namespace CA301UI.Common.Controls
{
    // 高速連写用スライダーバー
    class HighSpeedSlider : System.Windows.Controls.Slider
    {

        public event EventHandler AutoTooltipChanged;

        public HighSpeedSlider() : base() { }

        protected override void OnThumbDragStarted(System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // The base call runs first so the text written afterwards replaces what Slider itself
            // puts into its tooltip.
            base.OnThumbDragStarted(e);

            FormatAutoToolTipContent();
        }

        protected override void OnThumbDragDelta(System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            base.OnThumbDragDelta(e);

            FormatAutoToolTipContent();
        }

        /// <summary>
        /// ツールチップテキストをフォーマットします。
        /// </summary>
        private void FormatAutoToolTipContent()
        {
            int count = 0;
            // ツールチップの内容をAutoTooltipTextListの文字列で
            // フォーマットする
            if (this.AutoToolTipPlacement != System.Windows.Controls.Primitives.AutoToolTipPlacement.None)
            {
                // 目盛りの数を計算し、ツールチップ文字列の数と一致するか確認する
                count = (int)((this.Maximum - this.Minimum) / this.TickFrequency) + 1;

                if (count != AutoTooltipTextList.Count)
                {
                    throw new ArgumentOutOfRangeException("HighSpeedSliderのツールチップ文字列が目盛りの数と一致していません。");
                }

                this.AutoToolTip.Content = GetAutoTooltipText();

                if (AutoTooltipChanged != null)
                {
                    AutoTooltipChanged(this, new EventArgs());
                }
            }
        }

        public System.Windows.Controls.ToolTip AutoToolTip
        {
            get
            {
                // The private field may still be null before Slider has built its tooltip; a null
                // result is not cached, so the lookup is retried on the next access.
                if (m_autoToolTip == null)
                {
                    FieldInfo fieldInfo = typeof(Slider).GetField("_autoToolTip",
                                    BindingFlags.Instance | BindingFlags.NonPublic);

                    m_autoToolTip = fieldInfo.GetValue(this) as ToolTip;
                }
                return m_autoToolTip;
            }
        }

        private System.Windows.Controls.ToolTip m_autoToolTip;

        // ToolTipで表示するための文字のリスト
        public List<string> AutoTooltipTextList
        {
            get
            {
                return m_autoTooltipTextList;
            }
            set
            {
                m_autoTooltipTextList = value;
            }
        }

        private List<string> m_autoTooltipTextList;

        /// <summary>
        /// Sliderの値に対応する、ToolTipで表示する文字を返します
        /// </summary>
        /// <returns></returns>
        public string GetAutoTooltipText()
        {
            int index = 0;
            string str = null;
            // ツールチップの値のインデックスを計算
            index = (int)((this.Value - this.Minimum) / this.TickFrequency);

            // ツールチップに表示するための文字列をAutoTooltipTextListの中から探す
            str = AutoTooltipTextList[index];

            return str;
        }
 
    }
}
