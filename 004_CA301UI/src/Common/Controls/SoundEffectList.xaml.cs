/*
 * User control that shows the name of one sound-effect file and a play button, and, depending on
 * MODE, a label naming which sound slot is being registered. The caller hands in an open
 * FileStream with SetSoundEffectData and then calls ChangeListView, which reads that stream's name
 * into the label. In the slot modes it also disables the play button when no stream is set.
 * GetSoundEffectData returns the data either as a MemoryStream copy or as the same FileStream
 * rewound to the start. Pressing the play button only raises SelectedPlaySoundButtonEventHandler,
 * and SetEvenNumberState runs a storyboard chosen by parity.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO;

namespace CA301UI.Common.Controls
{
    /// <summary>
    /// SoundEffectList.xaml の相互作用ロジック
    /// </summary>
    public partial class SoundEffectList : UserControl
    {
        #region FrameWork Layer

        //---------------------------------------------------------------
        // ENUM
        //---------------------------------------------------------------
        /// <summary>
        /// 効果音ファイル一覧画面を参照する機能の種類
        /// </summary>
        /// <remarks>
        /// この値により、効果音ファイルの一覧画面の
        /// 各種ラベルの表示が変わる。
        /// </remarks>
        public enum MODE
        {
            NORMAL, /// 参照対象の効果音ではないとき
            START_SOUND, /// 起動音の参照
            SHUTTER_SOUND, /// シャッター音の参照
            OPERATION_SOUND, /// 動作音の参照
            SELFTIMER_SOUND, /// セルフタイマー音の参照
        }

        //---------------------------------------------------------------
        // Field
        //---------------------------------------------------------------
        private SoundEffectList.MODE m_viewMode;
        /// <summary>
        /// Stays empty until _SetSoundEffectName runs; the constructor's NORMAL call with no stream
        /// set leaves it empty.
        /// </summary>
        private string m_soundEffectName = string.Empty;
        /// <summary>
        /// Holds a stream supplied by the caller, and nothing in this class opens or closes it.
        /// Both methods that read its data seek it back to the start first.
        /// </summary>
        private FileStream m_soundEffectStream;

        /// <summary>
        /// 表示モードのプロパティ
        /// </summary>
        public SoundEffectList.MODE ViewMode
        {
            get { return m_viewMode; }
            // Setting this only stores the mode; labels change only through ChangeListView, which
            // also writes this field.
            set { m_viewMode = value; }
        }

        /// <summary>
        /// [再生ボタンが押されたとき発生するイベントハンドラ]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void v_PlaySouondButton_Click(object sender, RoutedEventArgs e)
        {
            // Listeners receive this control as sender and null in place of an EventArgs instance.
            if (SelectedPlaySoundButtonEventHandler != null)
            {
                SelectedPlaySoundButtonEventHandler(this, null);
            }
        }

        //---------------------------------------------------------------
        // Constructor
        //---------------------------------------------------------------
        public SoundEffectList()
        {
            InitializeComponent();

            // 再生『ボタンのイベントハンドラを設定。
            v_PlaySouondButton.PreviewMouseLeftButtonDown +=
                new MouseButtonEventHandler(v_PlaySouondButton_Click);

            // 初期状態として通常の見た目に設定。
            ChangeListView(SoundEffectList.MODE.NORMAL);
        }

        /// <summary>
        /// [リストビューの見た目を変更する]
        /// </summary>
        /// <param name="viewMode">効果音リスト表示の目的</param>
        public void ChangeListView(SoundEffectList.MODE viewMode)
        {
            // 引数で変更する見た目の設定モードを取得する。
            m_viewMode = viewMode;

            // Unlike NORMAL, every slot mode refreshes the name and button even with no stream, so
            // the label then shows the empty-selection text from application resources.
            switch (m_viewMode)
            {
                // 各種効果音の参照画面ではない場合。
                // （本体データからのインポート画面からの登録のとき
                case MODE.NORMAL:
                    // PCからのインポート時
                    // 効果音名を表示。
                    if (m_soundEffectStream != null)
                    {
                        // 登録効果音の名称を表示するラベルに
                        // 登録する効果音の名前を書き込み
                        _SetSoundEffectName();

                        // 再生ボタンの活性・非活性を制御。
                        this._SetPlaySouondButtonIsEnabled();
                    }

                    // 効果音の参照ラベルを非表示。
                    this.v_SoundEffectTypeLabelPane.Visibility
                        = System.Windows.Visibility.Collapsed;
                    this.v_SoundEffectLabelListPane.Visibility
                        = System.Windows.Visibility.Collapsed;
                    // The left margin of 21 set by the slot modes is not reset here, so it remains
                    // after switching back to NORMAL.
                    break;

                // 起動音の登録のとき
                case MODE.START_SOUND:
                    // 登録効果音の名称を表示するラベルに
                    // 登録する効果音の名前を書き込み
                    _SetSoundEffectName();

                    // 再生ボタンの活性・非活性を制御。
                    this._SetPlaySouondButtonIsEnabled();

                    // マージンを設定。
                    v_SoundEffectNameLabel.Margin = new Thickness(21, 0, 0, 0);

                    // 効果音の参照ラベルを表示
                    v_SoundEffectLabelListPane.Visibility = Visibility.Visible;
                                        // Each slot mode shows both reference panes and then
                                        // exactly one of the four slot labels, collapsing the
                                        // other three; the four slot cases differ only in which
                                        // label is visible.
                                        this.v_SoundEffectTypeLabelPane.Visibility
                        = System.Windows.Visibility.Visible;

                    // 起動音の情報を表示。
                    v_StartSoundLabel.Visibility = Visibility.Visible;
                    v_ShutterSoundLabel.Visibility = Visibility.Collapsed;
                    v_OperationSoundLabel.Visibility = Visibility.Collapsed;
                    v_SelfTimerSoundLabel.Visibility = Visibility.Collapsed;
                    break;

                // シャッター音の登録のとき
                case MODE.SHUTTER_SOUND:
                    // 登録効果音の名称を表示するラベルに
                    // 登録する効果音の名前を書き込み
                    _SetSoundEffectName();

                    // 再生ボタンの活性・非活性を制御。
                    this._SetPlaySouondButtonIsEnabled();

                    // マージンを設定。
                    v_SoundEffectNameLabel.Margin = new Thickness(21, 0, 0, 0);

                    // 効果音の参照ラベルを表示
                    v_SoundEffectLabelListPane.Visibility = Visibility.Visible;
                                        this.v_SoundEffectTypeLabelPane.Visibility
                        = System.Windows.Visibility.Visible;

                    // シャッター音の情報を表示。
                    v_StartSoundLabel.Visibility = Visibility.Collapsed;
                    v_ShutterSoundLabel.Visibility = Visibility.Visible;
                    v_OperationSoundLabel.Visibility = Visibility.Collapsed;
                    v_SelfTimerSoundLabel.Visibility = Visibility.Collapsed;
                    break;

                // 動作音の登録のとき
                case MODE.OPERATION_SOUND:
                    // 登録効果音の名称を表示するラベルに
                    // 登録する効果音の名前を書き込み
                    _SetSoundEffectName();

                    // 再生ボタンの活性・非活性を制御。
                    this._SetPlaySouondButtonIsEnabled();

                    // マージンを設定。
                    v_SoundEffectNameLabel.Margin = new Thickness(21, 0, 0, 0);

                    // 効果音の参照ラベルを表示
                    v_SoundEffectLabelListPane.Visibility = Visibility.Visible;
                                        this.v_SoundEffectTypeLabelPane.Visibility
                        = System.Windows.Visibility.Visible;

                    // 動作音の情報を表示。
                    v_StartSoundLabel.Visibility = Visibility.Collapsed;
                    v_ShutterSoundLabel.Visibility = Visibility.Collapsed;
                    v_OperationSoundLabel.Visibility = Visibility.Visible;
                    v_SelfTimerSoundLabel.Visibility = Visibility.Collapsed;
                    break;

                // セルフタイマー音の登録のとき
                case MODE.SELFTIMER_SOUND:
                    // 登録効果音の名称を表示するラベルに
                    // 登録する効果音の名前を書き込み
                    _SetSoundEffectName();

                    // 再生ボタンの活性・非活性を制御。
                    this._SetPlaySouondButtonIsEnabled();

                    // マージンを設定。
                    v_SoundEffectNameLabel.Margin = new Thickness(21, 0, 0, 0);

                    // 効果音の参照ラベルを表示
                    v_SoundEffectLabelListPane.Visibility = Visibility.Visible;
                    this.v_SoundEffectTypeLabelPane.Visibility
                        = System.Windows.Visibility.Visible;

                    // セルフタイマー音の情報を表示。
                    v_StartSoundLabel.Visibility = Visibility.Collapsed;
                    v_ShutterSoundLabel.Visibility = Visibility.Collapsed;
                    v_OperationSoundLabel.Visibility = Visibility.Collapsed;
                    v_SelfTimerSoundLabel.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// 選択済効果音の名称のプロパティ
        /// </summary>
        public string SoundEffectName
        {
            // Returns the name last computed by _SetSoundEffectName; it is not recomputed when
            // SetSoundEffectData replaces the stream.
            get { return m_soundEffectName; }
        }

        //---------------------------------------------------------------
        // イベントの定義
        //---------------------------------------------------------------
        /// <summary>
        /// 再生ボタンが押されたときに発生するイベント
        /// </summary>
        public event EventHandler SelectedPlaySoundButtonEventHandler;

        /// <summary>
        /// [
        /// ファイルとして保存されているサウンドファイルを
        /// 取ってくる
        /// ]
        /// </summary>
        /// <param name="stream"></param>
        public void GetSoundEffectData(out MemoryStream stream)
        {
            // Stays null when no file is set. Otherwise the whole file is copied into a buffer
            // sized to its Length after rewinding, so earlier reads of the shared stream do not
            // shorten the copy. The shared position is left at the end of the file.
            stream = null;
            if (m_soundEffectStream == null) { return; }

            //ビットを一時的に保存するバイトバッファを作る
            byte[] buffer = new byte[m_soundEffectStream.Length];

            //現在の位置をFileStreamの先頭に移動
            m_soundEffectStream.Seek(0, SeekOrigin.Begin);

            //ファイルからデータを取ってくる
            m_soundEffectStream.Read(buffer, 0, buffer.Length);

            //バイト配列をMemoryStreamに移す
            stream = new MemoryStream(buffer);
        }

        /// <summary>
        /// Unlike the MemoryStream overload, this hands back the same stream instance rewound to
        /// the start. The caller's reads move the position this control also uses, and disposing it
        /// closes the stream this control still holds.
        /// </summary>
        public void GetSoundEffectData(out FileStream stream)
        {
            stream = null;
            if (m_soundEffectStream == null) { return; }
            // A stream that cannot seek is not returned; the out value stays null.
            if (!m_soundEffectStream.CanSeek) { return; }

            //位置を先頭に移動
            m_soundEffectStream.Seek(0, SeekOrigin.Begin);

            stream = m_soundEffectStream;
        }

        /// <summary>
        /// [
        /// 再生対象の効果音のファイルを参照し、
        /// 参照するサウンドの候補を格納
        /// ]
        /// </summary>
        /// <param name="fileStream">
        /// 再生対象の効果音のファイル
        /// </param>
        public void SetSoundEffectData(FileStream fileStream)
        {
            // Only the reference is stored; the name label and play button change on the next
            // ChangeListView call, and passing null makes that call show the empty-selection text
            // in a slot mode.
            m_soundEffectStream = fileStream;
        }

        /// <summary>
        /// [状態の変更]
        /// </summary>
        public void SetPlaySouondButtonIsEnabled(bool value)
        {
            // Public way to enable the button; the private _SetPlaySouondButtonIsEnabled only ever
            // disables it.
            this.v_PlaySouondButton.IsEnabled = value;
        }

        /// <summary>
        /// [
        /// 登録効果音の名称を表示するラベルに
        /// 登録する効果音の名前を書き込み
        /// ]
        /// </summary>
        private void _SetSoundEffectName()
        {
            // 再生対象の効果音が選択されていない場合、
            // 選択されていない旨の表示を行う
            if (m_soundEffectStream == null)
            {
                // FindResource throws if the key is missing from application resources, and a
                // resource that is not a string yields null text.
                m_soundEffectName = System.Windows.Application.Current.FindResource(
                    "v49xx_v_Label_CustomizeData-Empty_str") as string;
                v_SoundEffectNameLabel.Text = m_soundEffectName;

            }
            else
            {
                // ファイルのフルパスから効果音の名称を抽出
                if (m_viewMode == SoundEffectList.MODE.NORMAL)
                { // 画面で名称表示しているであろうから。
                    // NORMAL keeps the extension and the slot modes drop it: a stream named
                    // sounds\beep.wav gives beep.wav here and beep below.
                    m_soundEffectName = System.IO.Path.GetFileName(m_soundEffectStream.Name);
                }
                else
                { // 「.wav」はいらない
                    m_soundEffectName =
                        System.IO.Path.GetFileNameWithoutExtension(m_soundEffectStream.Name);
                }

                v_SoundEffectNameLabel.Text = m_soundEffectName;
            }
        }

        /// <summary>
        /// [
        /// 再生対象の効果音がない場合は、再生ボタンはdisableにする
        /// ]
        /// </summary>
        private void _SetPlaySouondButtonIsEnabled()
        {
            if (m_soundEffectStream == null)
            {
                // Only disables: when a stream is present the button state is left unchanged, so
                // re-enabling is up to SetPlaySouondButtonIsEnabled.
                this.v_PlaySouondButton.IsEnabled = false;
            }
        }

        public void SetEvenNumberState(bool isEvenNum)
        {
            //ストーリーボードを格納するためのローカル変数を宣言・初期化
            System.Windows.Media.Animation.Storyboard evenNumberStoryboard = null;
            System.Windows.Media.Animation.Storyboard oddNumberStoryboard = null;

            // True selects EvenNumberState and false selects OddNumberState. FindResource throws
            // if the key is missing, so the null checks only guard against a resource that is not
            // a Storyboard.
            if (isEvenNum)
            {
                //ストーリーボードをリソースから探す
                evenNumberStoryboard = this.FindResource("EvenNumberState")
                    as System.Windows.Media.Animation.Storyboard;

                //ストーリーボードを実行
                if (evenNumberStoryboard != null)
                {
                    // Begins with this control as the containing object, so target names in the
                    // storyboard resolve within this control.
                    evenNumberStoryboard.Begin(this);
                }
            }
            else
            {
                //ストーリーボードをリソースから探す
                oddNumberStoryboard = this.FindResource("OddNumberState")
                    as System.Windows.Media.Animation.Storyboard;

                //ストーリーボードを実行
                if (oddNumberStoryboard != null)
                {
                    oddNumberStoryboard.Begin(this);
                }
            }
        }
    }
}
#endregion
