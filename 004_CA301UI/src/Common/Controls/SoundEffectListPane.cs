/*
 * Shows four camera sound entries in a list box and relays user actions on them to the parent as
 * events. ChangeListView picks the header for NORMAL or one of three MyCamera modes and, in the
 * MyCamera modes, attaches one shared handler to each entry's play-button event. That handler
 * focuses and selects the clicked entry, asks it for a FileStream, and raises
 * PlaySouondEventHandler with ViewStateType.CAMERA and the stream. List selection changes and
 * mouse-up on the header are passed on as SelectionChangedEventHandler and
 * SoundHeaderPaneMouseUpEventHandler.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.IO;
using System.Windows.Interop;

namespace CA301UI.Common.Controls
{
    public partial class SoundEffectListPane : UserControl
    {
        #region 列挙型定義
        /// <summary>
        /// リスト表示モードの状態を規定する列挙型。
        /// </summary>
        public enum MODE
        {
            NORMAL,
            /// <summary>
            /// The three MyCamera modes differ only in which numbered sub-header is visible; each
            /// of them attaches the play handlers.
            /// </summary>
            MYCAMERA1,
            MYCAMERA2,
            MYCAMERA3,
        }
        #endregion

        #region フィールド定義
        /// <summary>
        /// 現在のリスト表示モード
        /// </summary>
        private MODE m_viewMode;
        #endregion

        #region ctor
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public SoundEffectListPane()
        {
            // InitializeComponent must come before ChangeListView, which uses the named elements;
            // starting in NORMAL hides the header and attaches no play handlers, so play clicks do
            // nothing until a MyCamera mode is chosen.
            this.InitializeComponent();

            //リスト表示モードを表示する
            this.ChangeListView(MODE.NORMAL);

            //コントロールが展開されたときのイベントを登録
            this.Loaded += new RoutedEventHandler(SoundEffectListPane_Loaded);
        }
        #endregion

        #region イベントハンドラ
        private void SoundEffectListPane_Loaded(Object sender, RoutedEventArgs e)
        {
            //リストの背景色を指定
            this.v_MyCameraStartSound.SetEvenNumberState(false);
            // The entries get false, true, false, true from top to bottom so neighbouring rows
            // differ; this runs on Loaded, once the entries are in the visual tree.
            this.v_MyCameraShutterSound.SetEvenNumberState(true);
            this.v_MyCameraOperationSound.SetEvenNumberState(false);
            this.v_MyCameraSelfTimerSound.SetEvenNumberState(true);
        }
        #endregion

        #region イベント定義
        /// <summary>
        /// The first carries a view state and a stream; the other two are raised with this pane as
        /// sender and null args.
        /// </summary>
        public event PlaySoundEventHandler PlaySouondEventHandler;
        public event EventHandler SelectionChangedEventHandler;
        public event EventHandler SoundHeaderPaneMouseUpEventHandler;
        #endregion

        #region メソッド定義 (降順)
        /// <summary>
        /// Shared handler for every entry's play button; a sender that is not a SoundEffectList is
        /// ignored, and selecting it keeps the list box selection on the entry being played.
        /// </summary>
        private void _SelectedPlaySouondButton(Object sender, EventArgs e)
        {
            // SoundEffectListクラスで取得する
            SoundEffectList soundEffectList = sender as SoundEffectList;
            if (soundEffectList != null)
            {
                // フォーカスを設定
                soundEffectList.Focus();

                // リストボックスのセレクトを設定
                this.v_MyCameraSoundListBox.SelectedItem = soundEffectList;

                // イベントハンドラに送る
                if( PlaySouondEventHandler != null ){
                    // The stream is fetched only when someone listens; it is not closed here, so
                    // the receiver of PlaySouondEventHandler gets it open.
                    FileStream fileStram = null;
                    soundEffectList.GetSoundEffectData( out fileStram );
                    if( fileStram == null )
                    {
                        // ファイルが存在しない
                        return;
                    }

                    // 音声を再生する
                    PlaySouondEventHandler(ViewStateType.CAMERA, fileStram);
                }
            }
        }

        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, for example after the selection is
        /// cleared, and such a change is not reported.
        /// </summary>
        private void v_MyCameraSoundListBox_SelectionChanged(Object sender, EventArgs e)
        {
            // 項目が変更されたときのイベントを呼び出す
            if (this.v_MyCameraSoundListBox.SelectedIndex != -1)
            {
                if (SelectionChangedEventHandler != null)
                {
                    SelectionChangedEventHandler(this, null);
                }
            }
        }

        private void v_MyCameraSoundHeaderPane_PreviewMouseUp(Object sender, EventArgs e)
        {
            // ヘッダー部分のMouseUpを上位へ知らせる
            if (SoundHeaderPaneMouseUpEventHandler != null)
            {
                // The header's mouse-up is passed on without its mouse details, only this pane as
                // sender.
                SoundHeaderPaneMouseUpEventHandler(this, null);
            }
        }

        /// <summary>
        /// リスト表示モードをもとに、リストの描画を変更する。
        /// </summary>
        public void ChangeListView(MODE viewMode)
        {
            // The stored mode is only read by the switch below.
            this.m_viewMode = viewMode;

            switch (this.m_viewMode)
            {
                // 通常モード
                case MODE.NORMAL:
                    // NORMAL only hides the header; play handlers attached by an earlier MyCamera
                    // mode stay attached.
                    this.v_MyCameraSoundHeaderPane.Visibility = Visibility.Collapsed;
                    break;

                // MyCameraモード
                case MODE.MYCAMERA1:
                    // 音声クリックに伴う再生処理を登録
                    this.v_MyCameraStartSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    // Removing each handler before adding it keeps exactly one subscription per
                    // entry however often the mode is switched, since delegates for the same
                    // method and target compare equal.
                    this.v_MyCameraShutterSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraOperationSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraSelfTimerSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraStartSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraShutterSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraOperationSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraSelfTimerSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);

                    // "MY CAMERA1 Sound"を描画する
                    this.v_MyCameraSoundHeaderPane.Visibility = Visibility.Visible;
                    // The outer header is shown with exactly one of the three numbered
                    // sub-headers; here number 1 stays visible.
                    this.v_MyCamera1SoundHeaderPane.Visibility = Visibility.Visible;
                    this.v_MyCamera2SoundHeaderPane.Visibility = Visibility.Collapsed;
                    this.v_MyCamera3SoundHeaderPane.Visibility = Visibility.Collapsed;
                    break;

                // MyCameraモード
                case MODE.MYCAMERA2:
                    // 音声クリックに伴う再生処理を登録
                    this.v_MyCameraStartSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraShutterSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraOperationSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraSelfTimerSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraStartSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraShutterSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraOperationSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraSelfTimerSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);

                    // "MY CAMERA2 Sound"を描画する
                    this.v_MyCameraSoundHeaderPane.Visibility = Visibility.Visible;
                    // Same handler steps as MYCAMERA1; only sub-header 2 stays visible.
                    this.v_MyCamera1SoundHeaderPane.Visibility = Visibility.Collapsed;
                    this.v_MyCamera2SoundHeaderPane.Visibility = Visibility.Visible;
                    this.v_MyCamera3SoundHeaderPane.Visibility = Visibility.Collapsed;
                    break;

                // MyCameraモード
                case MODE.MYCAMERA3:
                    // 音声クリックに伴う再生処理を登録
                    this.v_MyCameraStartSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraShutterSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraOperationSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraSelfTimerSound.SelectedPlaySoundButtonEventHandler -= new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraStartSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraShutterSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraOperationSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);
                    this.v_MyCameraSelfTimerSound.SelectedPlaySoundButtonEventHandler += new EventHandler(this._SelectedPlaySouondButton);

                    // "MY CAMERA3 Sound"を描画する
                    this.v_MyCameraSoundHeaderPane.Visibility = Visibility.Visible;
                    // Same handler steps again; only sub-header 3 stays visible.
                    this.v_MyCamera1SoundHeaderPane.Visibility = Visibility.Collapsed;
                    this.v_MyCamera2SoundHeaderPane.Visibility = Visibility.Collapsed;
                    this.v_MyCamera3SoundHeaderPane.Visibility = Visibility.Visible;
                    break;
            }
        }
        #endregion
    }
}
