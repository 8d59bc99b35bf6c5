/*
 * Provides a print-complete screen that passes its button click on to listeners and fades in and
 * out. The constructor hooks the button after InitializeComponent creates it. A click raises
 * SelectedPrintCompleteButton with this view as sender and the original routed event args. Show
 * and Hide each look up an opacity storyboard in the control's resources, attach once a handler
 * that raises ShowCompleted or HideCompleted when any are subscribed, and start it on this control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CA301UI.Print.View
{
    /// <summary>
    /// V3420_PrintCompleteView.xaml の相互作用ロジック
    /// </summary>
    public partial class V3420_PrintCompleteView : UserControl, IView
    {
        #region Public Event Method
        /// <summary>
        /// 完了ボタンが押されたことを通知
        /// </summary>
        public event EventHandler SelectedPrintCompleteButton;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public V3420_PrintCompleteView()
        {
            InitializeComponent();

            // 完了ボタンクリック
            v_ComplteButton.Click += new RoutedEventHandler(v_ComplteButton_Click);
        }
        #endregion

        #region event handler
        /// <summary>
        /// 完了ボタン クリック
        /// </summary>
        /// <param name="sender">イベント発信者</param>
        /// <param name="e">イベント情報</param>
        private void v_ComplteButton_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPrintCompleteButton != null)
            {
                // イベント発生を知らせる
                SelectedPrintCompleteButton(this, e);
            }
        }
        #endregion

        #region IView メンバ
        /// <summary>
        /// 表示開始要求
        /// </summary>
        public void Show()
        {
            // This storyboard fades Opacity from 0 to 1 over 0.3 seconds.
            Storyboard storyboard = FindResource("ShowStoryboard") as Storyboard;
            if (storyboard != null)
            {
                // 「表示アニメーション終了」イベントを登録
                if (ShowCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(ShowStoryboard_Completed);
                    storyboard.Completed += new EventHandler(ShowStoryboard_Completed);
                }
                // アニメーション開始
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// 非表示開始要求
        /// </summary>
        public void Hide()
        {
            // Follows the same pattern as Show, fading Opacity from 1 to 0 over 0.3 seconds. The
            // control stays in the tree and only becomes transparent.
            Storyboard storyboard = FindResource("HideStoryboard") as Storyboard;
            if (storyboard != null)
            {
                // 「非表示アニメーション終了」イベントを登録
                if (HideCompleted != null)
                {
                    storyboard.Completed -= new EventHandler(HideStoryboard_Completed);
                    storyboard.Completed += new EventHandler(HideStoryboard_Completed);
                }
                // アニメーション開始
                storyboard.Begin(this);
            }
        }

        /// <summary>
        /// 表示アニメーション終了
        /// </summary>
        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (ShowCompleted != null)
            {
                ShowCompleted(sender, e);
            }
        }

        /// <summary>
        /// 非表示アニメーション終了
        /// </summary>
        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (HideCompleted != null)
            {
                HideCompleted(sender, e);
            }
        }

        /// <summary>
        /// 表示データを設定する
        /// </summary>
        public void SetData()
        {
        }

        /// <summary>
        /// コントロール取得
        /// </summary>
        /// <returns>コントロール</returns>
        public UserControl GetControl()
        {
            // The view itself is the control that a host places on screen.
            return this;
        }

        /// <summary>
        /// 表示アニメーション終了時のイベント
        /// </summary>
        public event EventHandler ShowCompleted;

        /// <summary>
        /// 非表示アニメーション終了時のイベント
        /// </summary>
        public event EventHandler HideCompleted;
        #endregion
    }
}
