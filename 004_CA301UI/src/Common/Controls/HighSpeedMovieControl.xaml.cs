/*
 * Wraps a HighSpeedSlider with a text label that shows the slider's current tooltip text, plus
 * text blocks at each end of it. The constructor wires two slider events to handlers that rewrite
 * the label, then loads a default list of speed texts. The public properties mostly pass straight
 * through to the slider or the end labels. The label is rewritten from three places: value
 * changes, tooltip changes and replacement of the text list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// HighSpeedMovieControl.xaml の相互作用ロジック
    /// </summary>
    public partial class HighSpeedMovieControl : UserControl
    {
        /// <summary>
        /// Holds the last value given to IsShowAutoTooltip and starts as true; the setter reads it
        /// back to choose the tooltip placement.
        /// </summary>
        private bool m_isShowAutoTooltip = true;

        public HighSpeedMovieControl()
        {
            // This must come first, because it creates the named elements such as
            // v_HighSpeedSlider and v_CurrentValueLabel that the rest of the constructor uses.
            InitializeComponent();

            this.v_HighSpeedSlider.AutoTooltipChanged += new System.EventHandler(v_HighSpeedSlider_AutoTooltipChanged);
            this.v_HighSpeedSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(v_HighSpeedSlider_ValueChanged);

            // Loads eight default texts, from "1/8x" to "1x", and goes through the property setter
            // so the current-value label is filled at once, before any slider event fires.
            this.AutoTooltipTextList = new List<string>
                {
                    "1/8x",
                    "2/8x",
                    "3/8x",
                    "4/8x",
                    "5/8x",
                    "6/8x",
                    "7/8x",
                    "1x",
                };
        }

        #region Private methods

        /// <summary>
        /// 値変更イベント発生時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_HighSpeedSlider_AutoTooltipChanged(object sender, EventArgs e)
        {
            // Copies the text that the slider's automatic tooltip now holds, so the label matches
            // the tooltip.
            this.v_CurrentValueLabel.Text = this.v_HighSpeedSlider.AutoToolTip.Content.ToString();
        }

        /// <summary>
        /// スライダー値変更イベント発生時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_HighSpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // On every value change the label asks the slider again for its tooltip text, whatever
            // the tooltip placement is.
            this.v_CurrentValueLabel.Text = this.v_HighSpeedSlider.GetAutoTooltipText();
        }

        #endregion

        /// <summary>
        /// スライダーの最小値
        /// </summary>
        public double SliderMinimum
        {
            get { return this.v_HighSpeedSlider.Minimum; }

            set { this.v_HighSpeedSlider.Minimum = value; }
        }

        /// <summary>
        /// スライダーの最大値
        /// </summary>
        public double SliderMaximum
        {
            get { return this.v_HighSpeedSlider.Maximum; }

            set { this.v_HighSpeedSlider.Maximum = value; }
        }

        /// <summary>
        /// スライダーの間隔
        /// </summary>
        public double SliderTickFrequency
        {
            get { return this.v_HighSpeedSlider.TickFrequency; }

            set { this.v_HighSpeedSlider.TickFrequency = value; }
        }

        /// <summary>
        /// 現在のスライダー値
        /// </summary>
        public double SliderValue
        {
            get { return this.v_HighSpeedSlider.Value; }

            set { this.v_HighSpeedSlider.Value = value; }
        }

        /// <summary>
        /// ツールチップ表示・非表示  true:表示  false:非表示
        /// </summary>
        public bool IsShowAutoTooltip
        {
            // This property can only be set. TopLeft shows the slider's automatic tooltip, and
            // None turns it off.
            set
            {
                this.m_isShowAutoTooltip = value;

                if (this.m_isShowAutoTooltip)
                {
                    this.v_HighSpeedSlider.AutoToolTipPlacement = AutoToolTipPlacement.TopLeft;
                }
                else
                {
                    this.v_HighSpeedSlider.AutoToolTipPlacement = AutoToolTipPlacement.None;
                }
            }
        }

        /// <summary>
        /// 表示するテキストのリスト（最小値から最大値の間で定義する項目名）
        /// </summary>
        public List<string> AutoTooltipTextList
        {
            get
            {
                return this.v_HighSpeedSlider.AutoTooltipTextList;
            }

            set
            {
                // Swapping the list does not change the slider value, so ValueChanged does not
                // fire. Without this refresh, the label would keep text from the old list.
                this.v_HighSpeedSlider.AutoTooltipTextList = value;

                v_CurrentValueLabel.Text = v_HighSpeedSlider.GetAutoTooltipText();
            }
        }

        /// <summary>
        /// 最小値スライダー表示名称
        /// </summary>
        public string MinimumValueLabel
        {
            // Sets only the text block at the left end of the slider; SliderMinimum is left
            // unchanged.
            set { v_MinimumValueLabel.Text = value; }

            get { return v_MinimumValueLabel.Text; }
        }

        /// <summary>
        /// 最大値スライダー表示名称
        /// </summary>
        public string MaximumValueLabel
        {
            set { v_MaximumValueLabel.Text = value; }

            get { return v_MaximumValueLabel.Text; }
        }

    }
}
