/*
 * Draws one string twice on a canvas: a white copy shifted down sits behind a second copy, which
 * gives the text a light edge underneath. Setting Text raises PropertyChanged, and the control
 * listens to its own event so that each assignment is copied into both inner text blocks. The
 * Loaded handler adds and positions the blocks, then copies the current text, so text set before
 * loading still appears.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CA301UI.Common.Controls
{
    class HighlightTextBlock : Canvas, INotifyPropertyChanged
    {
        #region メンバー変数群
        /// <summary>
        /// Added after BackText, so it is drawn on top; no Left or Top is set, so it stays at the
        /// canvas origin.
        /// </summary>
        private TextBlock FrontText = new TextBlock();      // 表面テキスト
        private TextBlock BackText = new TextBlock();       // 裏面テキスト

        private string text = "";                           // 表示するテキスト
        /// <summary>
        /// With 0 and 1, the back copy is shifted one device-independent unit down from the front
        /// copy.
        /// </summary>
        private double offsetX = 0;                         // X方向のオフセット量
        private double offsetY = 1;                         // Y方向のオフセット量
        #endregion

        #region メソッド
        //--------------------------------------------------------------------------------
        // テキストを設定する
        //--------------------------------------------------------------------------------
        private void SetText()
        {
            BackText.Text = Text;
            FrontText.Text = Text;
        }
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        public string Text
        {
            get { return text; }
            set
            {
                // There is no check for an unchanged value, so assigning the same string still
                // raises the event.
                text = value;

                NotifyPropertyChanged("Text");
            }
        }
        public HighlightTextBlock()
            : base()
        {
            this.Loaded += new RoutedEventHandler(HighlightTextBlock_Loaded);
            this.PropertyChanged += new PropertyChangedEventHandler(HighlightTextBlock_PropertyChanged);
        }
        void HighlightTextBlock_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetText();
        }
        void HighlightTextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            // The Contains checks stop the blocks from being added a second time if Loaded fires
            // again.
            if (!this.Children.Contains(BackText)) this.Children.Add(BackText);
            if (!this.Children.Contains(FrontText)) this.Children.Add(FrontText);

            BackText.TextAlignment = TextAlignment.Center;
            FrontText.TextAlignment = TextAlignment.Center;

            SetLeft(BackText, offsetX);
            SetTop(BackText, offsetY);

            SolidColorBrush bgBrush_ = new SolidColorBrush();
            // This is opaque white; FrontText's foreground is never set, so it keeps its inherited
            // or default colour.
            bgBrush_.Color = Color.FromArgb(255, 255, 255, 255);
            BackText.Foreground = bgBrush_;

            SetText();
        }
    }
}
