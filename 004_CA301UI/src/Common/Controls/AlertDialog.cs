/*
 * Drives an alert panel whose icon, visible buttons, default button, title, message text and "do
 * not show again" check box are each set by the caller through a separate method acting on named
 * elements of the control's markup. Clicks on the four buttons become the four Selected... events,
 * raised with the dialog itself as sender. Show and Hide play the ShowStoryboard and
 * HideStoryboard resources instead of setting Visibility, and relay each storyboard's Completed to
 * ShowCompleted or HideCompleted. Callers should subscribe to those completion events before
 * calling Show or Hide, because the relay is attached only when a subscriber exists at call time.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Media.Animation;


namespace CA301UI.Common.Controls
{
    /// <summary>
    /// ユーザコントロール シェルのアラームコントローラクラス
    /// </summary>
    public partial class AlertDialog : UserControl,IView
    {
        #region 列挙型定義
        /// <summary>
        /// ボタンの表示モードを規定する列挙型（処理用）
        /// </summary>
        public enum BUTTON_MODE
        {
            /// <summary>
            /// Each value names a set of buttons shown together, e.g. ChangeDialogButton turns
            /// YES_NO_CANCEL into Yes, No and Cancel visible with OK collapsed.
            /// </summary>
            OK,
            OK_CANCEL,
            CANCEL,
            YES_NO,
            YES_NO_CANCEL,
        }
        /// <summary>
        /// ボタンの種類を規定する列挙型（ボタン指定用）
        /// </summary>
        public enum BUTTON_TYPE
        {
            /// <summary>
            /// Unlike BUTTON_MODE, each value names a single button, the one SetIsDefaultButton
            /// marks as default.
            /// </summary>
            OK,
            CANCEL,
            YES,
            NO,
        }
        /// <summary>
        /// アイコンの表示を規定する列挙型（インフォメーション・ワーニング・エラー）
        /// </summary>
        public enum ICON_MODE
        {
            INFORMATION,
            WARNING,
            ERROR,
        }
        #endregion

        #region イベントハンドラ定義
        /// <summary>
        /// Each is raised from the matching button's Click handler with this dialog as sender and
        /// the click's RoutedEventArgs passed on; with no subscriber a click does nothing further.
        /// </summary>
        public event EventHandler SelectedAlertOKButton;
        public event EventHandler SelectedAlertCancelButton;
        public event EventHandler SelectedAlertYesButton;
        public event EventHandler SelectedAlertNoButton;
        #endregion

        #region ctor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AlertDialog()
        {
            // InitializeComponent must run first, because the button fields used below are only
            // set once the markup has been loaded.
            this.InitializeComponent();

            // ハンドラの登録
            this.v_AlertOKButton.Click += new RoutedEventHandler(v_AlertOKButton_Click);
            this.v_AlertCancelButton.Click += new RoutedEventHandler(v_AlertCancelButton_Click);
            this.v_AlertYesButton.Click += new RoutedEventHandler(v_AlertYesButton_Click);
            this.v_AlertNoButton.Click += new RoutedEventHandler(v_AlertNoButton_Click);

        }
        #endregion

        #region メソッド定義
        /// <summary>
        /// ダイアログ画面のアイコンを変更する
        /// </summary>
        public void ChangeDialogIcon(ICON_MODE iconMode)
        {
            // Collapsing all three first means a value outside the three cases leaves no icon
            // visible; each case then shows exactly one icon.
            this.v_InformationIconImage.Visibility = Visibility.Collapsed;
            this.v_WarningIconImage.Visibility = Visibility.Collapsed;
            this.v_ErrorIconImage.Visibility = Visibility.Collapsed;

            switch (iconMode)
            {
                case ICON_MODE.INFORMATION:
                    this.v_InformationIconImage.Visibility = Visibility.Visible;
                    this.v_WarningIconImage.Visibility = Visibility.Collapsed;
                    this.v_ErrorIconImage.Visibility = Visibility.Collapsed;
                    break;
                case ICON_MODE.WARNING:
                    this.v_InformationIconImage.Visibility = Visibility.Collapsed;
                    this.v_WarningIconImage.Visibility = Visibility.Visible;
                    this.v_ErrorIconImage.Visibility = Visibility.Collapsed;
                    break;
                case ICON_MODE.ERROR:
                    this.v_InformationIconImage.Visibility = Visibility.Collapsed;
                    this.v_WarningIconImage.Visibility = Visibility.Collapsed;
                    this.v_ErrorIconImage.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// ダイアログのボタンを更新する
        /// </summary>
        public void ChangeDialogButton(BUTTON_MODE buttonMode)
        {
            // Unlike ChangeDialogIcon there is no reset before the switch, so a value outside the
            // five cases keeps whichever buttons were visible before.
            switch (buttonMode)
            {
                case BUTTON_MODE.OK:
                    this.v_AlertOKButton.Visibility = Visibility.Visible;
                    this.v_AlertYesButton.Visibility = Visibility.Collapsed;
                    this.v_AlertNoButton.Visibility = Visibility.Collapsed;
                    this.v_AlertCancelButton.Visibility = Visibility.Collapsed;
                    break;
                case BUTTON_MODE.OK_CANCEL:
                    this.v_AlertOKButton.Visibility = Visibility.Visible;
                    this.v_AlertYesButton.Visibility = Visibility.Collapsed;
                    this.v_AlertNoButton.Visibility = Visibility.Collapsed;
                    this.v_AlertCancelButton.Visibility = Visibility.Visible;
                    break;
                case BUTTON_MODE.CANCEL:
                    this.v_AlertOKButton.Visibility = Visibility.Collapsed;
                    this.v_AlertYesButton.Visibility = Visibility.Collapsed;
                    this.v_AlertNoButton.Visibility = Visibility.Collapsed;
                    this.v_AlertCancelButton.Visibility = Visibility.Visible;
                    break;
                case BUTTON_MODE.YES_NO:
                    this.v_AlertOKButton.Visibility = Visibility.Collapsed;
                    this.v_AlertYesButton.Visibility = Visibility.Visible;
                    this.v_AlertNoButton.Visibility = Visibility.Visible;
                    this.v_AlertCancelButton.Visibility = Visibility.Collapsed;
                    break;
                case BUTTON_MODE.YES_NO_CANCEL:
                    this.v_AlertOKButton.Visibility = Visibility.Collapsed;
                    this.v_AlertYesButton.Visibility = Visibility.Visible;
                    this.v_AlertNoButton.Visibility = Visibility.Visible;
                    this.v_AlertCancelButton.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// 指定されたボタンのIsDefaultプロパティをTrueにする
        /// </summary>
        /// <param name="buttonType">デフォルトボタンに指定するボタンの種類</param>
        public void SetIsDefaultButton(BUTTON_TYPE buttonType)
        {
            //全てのボタンのIsDefaultプロパティをFalseにした後
            this.v_AlertOKButton.IsDefault = false;
            this.v_AlertYesButton.IsDefault = false;
            this.v_AlertNoButton.IsDefault = false;
            this.v_AlertCancelButton.IsDefault = false;

            //指定されたものだけをTrueにする
            switch (buttonType)
            {
                // Because all four were cleared first, at most one button is the default, the one
                // WPF activates on Enter; a value outside the four cases leaves no default.
                case BUTTON_TYPE.OK:
                    this.v_AlertOKButton.IsDefault = true;
                    break;
                case BUTTON_TYPE.YES:
                    this.v_AlertYesButton.IsDefault = true;
                    break;
                case BUTTON_TYPE.NO:
                    this.v_AlertNoButton.IsDefault = true;
                    break;
                case BUTTON_TYPE.CANCEL:
                    this.v_AlertCancelButton.IsDefault = true;
                    break;
            }
        }

        /// <summary>
        /// 引数のテキスト[できれば整形済み]を設定する
        /// </summary>
        public void SetDialogTitle(TextBlock titleTextBlock)
        {
            // The TextBlock itself becomes the label content, so its own runs and font settings
            // are shown as given; as a WPF element it can have only one parent at a time.
            this.v_DialogTitleLabel.Content = titleTextBlock;
        }

        /// <summary>
        /// 引数のテキストを設定する
        /// </summary>
        public void SetDialogDetails(string detailsText)
        {
            // Replaces any earlier message text rather than appending to it.
            this.v_DialogDetailsLabel.Text = detailsText;
        }

        /// <summary>
        /// 次回から表示しないの文言を指定する
        /// </summary>
        public void SetDialogCheckBoxText(string strText)
        {
            // Only the caption changes; whether the check box is shown is set separately by
            // ChangeShowDialogAgainCheckBox.
            this.v_IsShowDialogAgainCheckBox.Content = strText;
        }

        /// <summary>
        /// 「次回から表示しない」の表示/非表示を切り替える
        /// </summary>
        /// <param name="isShowCheckBox">表示するならTrue、しないならFalse</param>
        public void ChangeShowDialogAgainCheckBox(bool isShowCheckBox)
        {
            //「次回から表示しない」の表示/非表示を切り替える
            if (isShowCheckBox == true)
            {
                this.v_IsShowDialogAgainCheckBox.Visibility = Visibility.Visible;
                return;
            }

            // Collapsed rather than Hidden, so the absent check box takes no layout space.
            this.v_IsShowDialogAgainCheckBox.Visibility = Visibility.Collapsed;
        }

        private void v_AlertOKButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {	// OKボタンのイベントを呼ぶ
            if (this.SelectedAlertOKButton != null)
            {	// OKイベントがあれば上位へ知らせる
                // Sender is the dialog, not the button, while e is the original click's args; the
                // Cancel, Yes and No handlers below follow the same pattern.
                this.SelectedAlertOKButton(this, e);
            }
        }

        private void v_AlertCancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {	// Cancelボタンのイベントを呼ぶ
            if (this.SelectedAlertCancelButton != null)
            {	// Cancelイベントがあれば上位へ知らせる
                this.SelectedAlertCancelButton(this, e);
            }
        }

        private void v_AlertYesButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //Yesボタンのイベントを呼ぶ
            if (this.SelectedAlertYesButton != null)
            {	// Yesイベントがあれば上位へ知らせる
                this.SelectedAlertYesButton(this, e);
            }
        }

        private void v_AlertNoButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {	// Noボタンのイベントを呼ぶ
            if (this.SelectedAlertNoButton != null)
            {	// Noイベントがあれば上位へ知らせる
                this.SelectedAlertNoButton(this, e);
            }
        }
        #endregion

        #region プロパティ定義
        /// <summary>
        /// 「次回から表示しない」チェックボックスがチェックされているか取得。
        /// 設定
        /// </summary>
        public bool IsShowAgainChecked
        {
            get
            {
                // IsChecked is a nullable bool, so the cast requires a checked or unchecked state;
                // a null (indeterminate) value makes it throw InvalidOperationException.
                return (bool)this.v_IsShowDialogAgainCheckBox.IsChecked;
            }
            set
            {
                this.v_IsShowDialogAgainCheckBox.IsChecked = value;
            }
        }
        #endregion

        #region IView の表示制御
        /// <summary>
        /// ビューを表示させる
        /// </summary>
        public void Show()
        {
            // A missing key makes FindResource throw, while the as cast turns a resource of
            // another type into null, in which case the call does nothing.
            Storyboard heightAnimation = this.FindResource("ShowStoryboard") as Storyboard;
            if (heightAnimation != null)
            {
                // If ShowCompleted has no subscriber now, no relay is attached, so a handler added
                // later is not called for this run.
                if (this.ShowCompleted != null)
                {	//外部でアニメーションの終了イベントが設定されている場合は、イベントを登録
                    // Removing before adding keeps one relay on the same storyboard object across
                    // repeated calls, since delegates for the same method and target compare
                    // equal; otherwise ShowCompleted would fire once per earlier Show.
                    heightAnimation.Completed -= new EventHandler(this.ShowStoryboard_Completed);
                    heightAnimation.Completed += new EventHandler(this.ShowStoryboard_Completed);
                }
                // Begin(this) uses this control as the containing object, so animation targets
                // named inside it can be resolved.
                heightAnimation.Begin(this);
            }
        }

        /// <summary>
        /// ビューを閉じる(ビューを表示していない状態にする)
        /// （直接Visibilityで制御した場合、内部でアニメーションが走るため有効ではないので注意のこと）
        /// </summary>
        public void Hide()
        {
            // Mirrors Show with HideStoryboard; the control ends in whatever state that storyboard
            // leaves it.
            Storyboard heightAnimation = this.FindResource("HideStoryboard") as Storyboard;
            if (heightAnimation != null)
            {
                if (this.HideCompleted != null)
                {	//外部でアニメーションの終了イベントが設定されている場合は、イベントを登録
                    heightAnimation.Completed -= new EventHandler(this.HideStoryboard_Completed);
                    heightAnimation.Completed += new EventHandler(this.HideStoryboard_Completed);
                }

                heightAnimation.Begin(this);
            }
        }

        private void ShowStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.ShowCompleted != null)
            {
                // The storyboard's sender is passed through as it is, not this dialog.
                this.ShowCompleted(sender, e);
            }
        }

        private void HideStoryboard_Completed(object sender, EventArgs e)
        {
            if (this.HideCompleted != null)
            {
                this.HideCompleted(sender, e);
            }
        }
        #endregion

        #region IViewの表示制御(イベント)
        public event EventHandler ShowCompleted;
        public event EventHandler HideCompleted;
        #endregion

        #region IView メンバ
        /// <summary>
        /// Left empty; the dialog receives its content through the Set... and Change... methods
        /// instead.
        /// </summary>
        public void SetData() 
        {
        }

        public UserControl GetControl()
        {
            // The dialog is itself the control the caller places.
            return this;
        }
        #endregion
    }
}
