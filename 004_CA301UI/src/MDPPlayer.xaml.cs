/*
 * Wraps a Windows Forms video player control and its IMDPController in a WPF UserControl. It
 * exposes open, play, seek, rotation, volume, frame capture and speed operations, and each one
 * returns a UIError. The Loaded handler builds the player, its controller and a WindowsFormsHost
 * inside mdpGrid, and Unloaded tears them down again, so the public calls only act between those
 * two events; when the controller is null they return INVALID_FN_CALL. Positions cross this
 * boundary in milliseconds and are converted to and from the controller's own units with
 * MSec2MDPStandard and MDPStandard2MSec. A DispatcherTimer started by Play polls the play state
 * and pushes the position to one registered callback, while the PlayStateChanged handler reports
 * the full duration at end of data.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.IO;

using MDPAxLib;

namespace CA301UI {
    /// <summary>
    /// MDPPlayer.xaml の相互作用ロジック
    /// </summary>
    public partial class MDPPlayer : UserControl {
        /// <summary>
        /// Interval in milliseconds of the position polling timer. The tick handler also sleeps for
        /// this long at end of data before it reports position 0.
        /// </summary>
        private const int DEF_PLAY_POSITION_TIME_SPAN = 200;    // ms

        /// <summary>
        /// Created anew on every Loaded and disposed on Unloaded; while loaded it is the Windows
        /// Forms child of m_formHost.
        /// </summary>
        private MDPAxControl m_formPlayer;
        /// <summary>
        /// Obtained from m_formPlayer in Loaded and destroyed in Unloaded. Every public method
        /// checks it for null before any use.
        /// </summary>
        private IMDPController m_iMdpController;
        /// <summary>
        /// Set only after put_URL succeeds in Open; cleared at the start of Open and after a
        /// successful Close.
        /// </summary>
        private string m_loadFile;
        /// <summary>
        /// Hosts m_formPlayer inside mdpGrid. It is created when absent in Loaded and disposed and
        /// nulled in Unloaded.
        /// </summary>
        private WindowsFormsHost m_formHost;
        /// <summary>
        /// Started only by a successful Play; the tick handler stops it on reaching the OPEN state
        /// or end of data.
        /// </summary>
        private DispatcherTimer m_dispatcherTimer;
        /// <summary>
        /// The single receiver of play positions in milliseconds. RegisterPlayPositionCallback
        /// refuses to replace it while it is set.
        /// </summary>
        private MDPPlayPositionCB m_playPositionCB;
        /// <summary>
        /// Bounds of the volume scale, assigned in the constructor as 0 and 10000. SetVolume passes
        /// its argument on without checking it against them.
        /// </summary>
        public readonly int MIN_VOLUME_SIZE;
        public readonly int MAX_VOLUME_SIZE;

        /// <summary>
        /// Raised with this control as sender and null event args whenever the hosted player
        /// reports a left double click.
        /// </summary>
        public event EventHandler LButtonDoubleClick;
        /// <summary>
        /// Result type of _GetOSVersion. Only Windows7 changes behaviour, by raising the decode
        /// level in Loaded.
        /// </summary>
        private enum OSVersion {
            Unknown,
            WindowsXP,
            WindowsVista,
            Windows7,
        };

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public MDPPlayer() {
            this.InitializeComponent();
            // Player construction is deferred to Loaded, so the player, controller, host and timer
            // all stay null until the control is first loaded.
            this.m_formPlayer = null;
            this.MAX_VOLUME_SIZE = 10000;
            this.MIN_VOLUME_SIZE = 0;
            // WPF can raise Loaded and Unloaded more than once for one instance, so all creation
            // and teardown lives in these two handlers.
            this.Loaded += new RoutedEventHandler(MDPPlayer_Loaded);
            this.Unloaded += new RoutedEventHandler(MDPPlayer_Unloaded);
        }

        /// <summary>
        /// ロードされたファイル名を取得する。
        /// </summary>
        public string LoadFileName {
            get {
                // Null while no file is open, after a successful Close, or when the last Open
                // failed.
                return this.m_loadFile;
            }
        }

        /// <summary>
        /// Loadedイベントハンドラ
        /// </summary>
        private void MDPPlayer_Loaded(object sender, RoutedEventArgs e) {
            MDPAxLib.MDPError mdpErr = new MDPError();

            // 再生位置取得用タイマーの作成
            if (null == this.m_dispatcherTimer) {
                this.m_dispatcherTimer = new DispatcherTimer();
                this.m_dispatcherTimer.Tick += new EventHandler(m_dispatcherTimer_Tick);
                this.m_dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, DEF_PLAY_POSITION_TIME_SPAN);
            }


            // 再生ユーザーコントロールの作成
            this.m_formPlayer = new MDPAxLib.MDPAxControl();
            // If the controller cannot be created, the method stops here: no host is added to
            // mdpGrid, no events are wired and no settings are applied.
            mdpErr = this.m_formPlayer.CreateIMDPController(out this.m_iMdpController);
            if (mdpErr.IsError) {
                return;
            }

            // 恒常的な設定は始めに設定しておく
            if (null == this.m_formHost) {
                this.m_formHost = new WindowsFormsHost();
                this.m_formHost.Child = this.m_formPlayer;
                this.mdpGrid.Children.Add(this.m_formHost);
            }
            // The handlers are attached to the player and controller created on this load. The
            // previous instances were disposed in Unloaded, so handlers do not pile up on one
            // object.
            m_formPlayer.LButtonDoubleClick += new MDPEventHandler(m_formPlayer_LButtonDoubleClick);
            this.m_iMdpController.PlayStateChanged += new PlayStateEventHandler(m_iMdpController_PlayStateChanged);
            // These values are applied before any file is loaded, so Open only has to set
            // autoStart and the URL.
            this.m_iMdpController.put_dblClkScreenChange(false);
            this.m_iMdpController.put_screenMode(MDPAxLib.ScreenMode.MDP_SM_DISPLAY);
            this.m_iMdpController.put_stretchToFit(true);
            // Only Windows NT 6.1 gets the GPU maximum decode level. XP, Vista, Unknown and every
            // other version keep whatever level the controller starts with.
            if (OSVersion.Windows7 == this._GetOSVersion()) {
                this.m_iMdpController.set_movDecodeLevel(DecodeLevel.MDP_DECODE_LEVEL_GPU_MAX);
            }


            // MDPPlayerコントロールで作成されたウィンドウがメインウィンドウをこわすので、逃げるように修正
            // ここを修正する場合はOS毎に動作を確認しながら修正すること。
            Application.Current.MainWindow.Activate();
        }

        /// <summary>
        /// Unloadedイベントハンドラ
        /// </summary>
        private void MDPPlayer_Unloaded(object sender, RoutedEventArgs e) {
            // 再生位置取得用タイマーの削除
            if (null != m_dispatcherTimer) {
                // Stopping the timer before dropping it keeps further ticks from reaching the
                // controller that is destroyed below.
                this.m_dispatcherTimer.Stop();
                this.m_dispatcherTimer = null;
            }

            // WindowsFormsHost/MDPPlayeの削除
            if (null != m_formHost) {
                // The host is taken out of the grid and its Child cleared before it is disposed.
                // The player is then released only through the explicit calls below, with the
                // controller destroyed before the player that created it is disposed.
                this.mdpGrid.Children.Remove(this.m_formHost);
                this.m_formHost.Child = null;
                this.m_formHost.Dispose();
                this.m_formHost = null;
            }
            if (null != this.m_formPlayer) {
                this.m_formPlayer.DestroyIMDPController(ref this.m_iMdpController);
                this.m_formPlayer.Dispose();
                this.m_formPlayer = null;
            }
        }

        /// <summary>
        /// 動画画面を左ボタンダブルクリックした場合に呼ばれる
        /// </summary>
        private void m_formPlayer_LButtonDoubleClick(object sender, MDPEventArgs e) {
            // Forwarded with null event args, so subscribers must not read the args.
            if (null != this.LButtonDoubleClick) {
                this.LButtonDoubleClick(this, null);
            }
        }

        /// <summary>
        /// 再生位置取得用タイマー
        /// </summary>
        private void m_dispatcherTimer_Tick(object sender, EventArgs e) {
            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            // With no controller or no callback the tick returns at once. The timer is not stopped
            // on this path, so it keeps ticking and returning here.
            if (null == this.m_iMdpController || null == this.m_playPositionCB) {
                return;
            }

            // State defaults to 0 before it is read. If the read fails, no position is reported
            // for this tick.
            MDPAxLib.PlayerState state = 0;
            mdpErr = this.m_iMdpController.get_playState(out state);
            if (mdpErr.IsError) {
                this._MDPErr2UIErr(mdpErr);

            } else {
                switch (state) {
                    // On reaching OPEN, polling stops without a final report; a later Play starts
                    // the timer again.
                    case PlayerState.MDP_STATE_OPEN:
                        // タイマー停止
                        this.m_dispatcherTimer.Stop();
                        break;

                    // At end of data, polling stops and, after a 200 ms Thread.Sleep that blocks
                    // the dispatcher thread, the callback receives 0, putting the reported
                    // position back at the start. The PlayStateChanged handler reports the full
                    // duration for this same state.
                    case PlayerState.MDP_STATE_RECEIVEEOD:
                        // タイマー停止
                        this.m_dispatcherTimer.Stop();
                        Thread.Sleep(DEF_PLAY_POSITION_TIME_SPAN);
                        this.m_playPositionCB(0);

                        break;

                    default:
                        // In every other state, such as playing or paused, the current position is
                        // converted to milliseconds and reported on each 200 ms tick.
                        long mdpPos = 0;
                        this.m_iMdpController.get_currentPosLong(out mdpPos);
                        this.m_playPositionCB(this.m_iMdpController.MDPStandard2MSec(mdpPos));
                        break;
                }
            }
            // Makes WPF re-evaluate the CanExecute of its commands, so command-bound buttons
            // follow the new play state. It runs on every tick that passes the guard, including
            // ticks whose state read failed.
            CommandManager.InvalidateRequerySuggested();
        }


        /// <summary>
        /// 再生状態が変わった場合に呼ばれる
        /// </summary>
        private void m_iMdpController_PlayStateChanged(object sender, PlayerState state) {
            // Only end of data is acted on. PLAYING and every other state fall through without
            // effect.
            switch (state) {
                case PlayerState.MDP_STATE_PLAYING:
                    break;
                case PlayerState.MDP_STATE_RECEIVEEOD:
                    // The duration is converted to milliseconds and sent to the callback; a
                    // duration that converts to 12000 ms reports 12000. Unlike the tick handler,
                    // this path tolerates a missing callback.
                    long duration;
                    m_iMdpController.get_Duration(out duration);
                    long pos = this.m_iMdpController.MDPStandard2MSec(duration);
                    if (null != this.m_playPositionCB) {
                        this.m_playPositionCB(pos);
                    }
                    break;
            }
        }

        /// <summary>
        /// 動画ファイルを開く。
        /// OPEN状態にする。
        /// </summary>
        /// <param name="fullPath">  対象動画ファイルパス </param>
        /// <param name="isAutoPlay">自動的に再生を開始するかどうか true:自動的に開始する</param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError Open(string fullPath, bool isAutoPlay) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            // Cleared first, so a failed Open leaves LoadFileName null instead of the previous
            // file name.
            this.m_loadFile = null;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // autoStart is set before put_URL so the value is in place when the file is loaded. If
            // setting it fails, the file is not loaded.
            mdpErr = this.m_iMdpController.put_autoStart(isAutoPlay);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            } else {
                // Open never starts the position timer, even with autoStart; position callbacks
                // begin only after Play.
                mdpErr = this.m_iMdpController.put_URL(fullPath);
                if (mdpErr.IsError) {
                    uiErr = this._MDPErr2UIErr(mdpErr);

                } else {
                    this.m_loadFile = fullPath;
                }
            }

            return uiErr;
        }



        /// <summary>
        /// MDP動画再生ファイルをクローズする。
        /// </summary>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError Close() {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // Closing is done by loading an empty URL. LoadFileName is cleared only when that
            // succeeds, so a failed Close keeps the old name.
            mdpErr = this.m_iMdpController.put_URL(String.Empty);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);

            } else {
                this.m_loadFile = null;
            }
            return uiErr;
        }



        /// <summary>
        /// 再生位置取得タイマーのコールバック関数を登録する。
        /// </summary>
        /// <param name="playPosCB">　 再生位置コールバック </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError RegisterPlayPositionCallback(MDPPlayPositionCB playPosCB) {
            UIError uiErr = new UIError();

            // コールバック設定済みの場合は、NGとする
            if (null != this.m_playPositionCB) {
                uiErr.SetError(ErrorComponentID.UI, UIErrorID.EVENT_CALLBACK_EXIST);
            } else {
                this.m_playPositionCB = playPosCB;
            }

            return uiErr;
        }



        /// <summary>
        /// 再生位置取得タイマーのコールバック関数を削除する。
        /// </summary>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError UnregisterPlayPositionCallback() {
            UIError uiErr = new UIError();

            // This always succeeds, even when nothing was registered. A running timer keeps
            // ticking but returns early at its guard.
            this.m_playPositionCB = null;

            return uiErr;
        }



        /// <summary>
        /// 動画再生を開始する。
        /// STOP状態やOPEN状態から、PLAY状態に遷移する。
        /// </summary>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError Play() {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // The timer starts only after play succeeds; the null check guards against a timer
            // that was never created or was removed on unload.
            mdpErr = this.m_iMdpController.play();
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);

            } else {
                if (null != this.m_dispatcherTimer) {
                    this.m_dispatcherTimer.Start();
                }
            }

            return uiErr;
        }



        /// <summary>
        /// 動画再生を冒頭に戻す。
        /// PLAY状態からOPEN状態に遷移する。
        /// </summary>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError Previous() {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // Stop comes first and the seek to 0 follows; if stop fails, the seek is skipped. The
            // position timer is left running here.
            mdpErr = this.m_iMdpController.stop();
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);

            } else {
                mdpErr = this.m_iMdpController.set_currentPosLong(0);
                if (mdpErr.IsError) {
                    uiErr = this._MDPErr2UIErr(mdpErr);
                }
            }
            return uiErr;
        }



        /// <summary>
        /// 動画再生を一時停止する。
        /// </summary>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError Pause() {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            mdpErr = this.m_iMdpController.pause();
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }



        /// <summary>
        /// 動画再生を指定時間分巻き戻す。
        /// 指定時間が再生位置を越える場合は停止を押したのと同等の処理を行う。
        /// </summary>
        /// <param name="stepTime"> 巻き戻し時間(ms) </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError Rewind(long stepTime) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            long sourceTime = 0;
            long rewindTime = 0;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // The step is converted from milliseconds to controller units, because the position
            // read below is in those units.
            rewindTime = this.m_iMdpController.MSec2MDPStandard(stepTime);

            mdpErr = this.m_iMdpController.get_currentPosLong(out sourceTime);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);

            } else if (sourceTime > rewindTime) {
                mdpErr = this.m_iMdpController.set_currentPosLong(sourceTime - rewindTime);
                if (mdpErr.IsError) {
                    uiErr = this._MDPErr2UIErr(mdpErr);
                }

            } else {
                uiErr = this.Previous();
            }

            return uiErr;
        }




        /// <summary>
        /// 動画再生を指定時間分早送り再生する。
        /// 指定時間が再生位置を越える場合、一時停止を押したのと同等の処理を行う。
        /// </summary>
        /// <param name="stepTime"> 早送り時間(msec) </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError FastForward(long stepTime) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            long sourceTime = 0;
            long totalTime = 0;
            long forwardTime = 0;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // The step is converted from milliseconds to controller units to match the raw
            // position and duration.
            forwardTime = this.m_iMdpController.MSec2MDPStandard(stepTime);

            mdpErr = this.m_iMdpController.get_currentPosLong(out sourceTime);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);

            } else {
                mdpErr = this.m_iMdpController.get_Duration(out totalTime);
                if (mdpErr.IsError) {
                    uiErr = this._MDPErr2UIErr(mdpErr);

                } else {
                    // The end test adds a fixed 400 controller units to the target, so a target
                    // that close to the end counts as reaching it. For position 1000, step 500 and
                    // duration 1800: 1900 ≥ 1800, so the player pauses and seeks to 1800. With a
                    // duration of 2000: 1900 < 2000, so it seeks to 1500.
                    if (sourceTime + forwardTime + 400 >= totalTime) {
                        // 総再生時間を越えた場合、一時停止と同じ処理
                        this.Pause();
                        mdpErr = this.m_iMdpController.set_currentPosLong(totalTime);
                    } else {
                        mdpErr = this.m_iMdpController.set_currentPosLong(sourceTime + forwardTime);
                    }

                    if (mdpErr.IsError) {
                        uiErr = this._MDPErr2UIErr(mdpErr);
                    }
                }
            }

            return uiErr;
        }



        /// <summary>
        /// 動画画面を回転する。(反時計回り)
        /// </summary>
        /// <param name="angle"> 回転角度(90,180,270)(反時計回り) </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError SetRotateAngle(double angle) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // MDPには(90, 180, 270)の3択
            mdpErr = this.m_iMdpController.put_rotateAngle((int)angle);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }


        /// <summary>
        /// 動画画面回転角度を返す。
        /// </summary>
        /// <param name="angle"> 回転角度(0, 90, 180, 270)(反時計回り) </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError GetRotateAngle(out double angle) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            int mdpAngle = 0;
            // The out value is set before the guard, so callers see 0 on every failure path.
            angle = 0.0;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            mdpErr = this.m_iMdpController.get_rotateAngle(out mdpAngle);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            } else {
                angle = (double)mdpAngle;
            }

            return uiErr;
        }



        /// <summary>
        /// 再生位置を指定動画番地に移動させる。
        /// </summary>
        /// <param name="position"> 再生位置(msec) </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError SetCurrentPosition(long position) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // When the position converts to exactly the duration, e.g. both 5000 units, the seek
            // goes to 4999. A shorter position is used as is, and a longer one is passed through
            // unchanged.
            long mdpTime = this.m_iMdpController.MSec2MDPStandard(position);

            // FAT32環境で末尾1pixelがぬける場合がある為にmDPTimeが動画時間と等しい場合は１小さな値を使用する
            long total;
            this.m_iMdpController.get_Duration(out total);
            if (mdpTime == total) {
                mdpTime--;
            }

            mdpErr = this.m_iMdpController.set_currentPosLong(mdpTime);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }



        /// <summary>
        /// 再生位置を取得する。
        /// </summary>
        /// <param name="position"> 再生位置(msec) </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError GetCurrentPosition(out long position) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            long mdpTime = 0;
            position = 0;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            mdpErr = this.m_iMdpController.get_currentPosLong(out mdpTime);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);

            } else {
                // Converted from controller units back to milliseconds only on success; on failure
                // position stays 0.
                position = this.m_iMdpController.MDPStandard2MSec(mdpTime);
            }

            return uiErr;
        }



        /// <summary>
        /// 指定された位置のフレーム画像を取得する。
        /// </summary>
        /// <param name="position"> フレーム画像(msec) </param>
        /// <param name="image"> フレーム画像(bitmap) </param>
        /// <returns> UIError: エラー --- なし </returns>
        /// <history> 2011-10-05 </history>
        public UIError GetFrameImage(long position, out BitmapImage image) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            System.IO.MemoryStream stream = null;
            // The image stays null on every failure path, so the caller can test it as well as the
            // returned error.
            image = null;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // The requested millisecond position is converted to controller units inside the call.
            mdpErr = this.m_iMdpController.get_FrameSample(this.m_iMdpController.MSec2MDPStandard(position), out stream);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            } else {
                // MDPからのstreamからページ表示用のBitmapへ
                if (null != stream) {
                    try {
                        image = new BitmapImage();
                        image.BeginInit();
                        image.StreamSource = stream;
                        image.StreamSource.Position = 0;
                        image.EndInit();
                        image.Freeze();
                    } catch {
                        // Any decode exception is swallowed here and reported as INTERNAL_ERROR
                        // below, as is a null stream returned by a successful call.
                        image = null;
                    }
                }

                if (null == image) {
                    uiErr.SetError(ErrorComponentID.UI, UIErrorID.INTERNAL_ERROR);
                }
            }

            return uiErr;
        }



        /// <summary>
        /// 動画ファイルの総再生時間を取得する。
        /// </summary>
        /// <param name="time"> 総再生時間(msec) </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError GetTotalDuration(out long time) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            long mdpTime = 0;
            time = 0;
            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            mdpErr = this.m_iMdpController.get_Duration(out mdpTime);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            } else {
                // Duration converted to milliseconds; time stays 0 on failure.
                time = this.m_iMdpController.MDPStandard2MSec(mdpTime);
            }

            return uiErr;
        }



        /// <summary>
        /// 動画ファイルの再生状態を取得する。
        /// </summary>
        /// <param name="state"> 再生状態 </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError GetPlayingState(out MDPAxLib.PlayerState state) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            // State defaults to 0 so that a failure returns a defined value.
            state = 0;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }
            mdpErr = this.m_iMdpController.get_playState(out state);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }



        /// <summary>
        /// 動画ファイルのサイズを取得する。
        /// </summary>
        /// <param name="size"> 動画ファイルサイズ </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError GetMediaSize(out System.Windows.Size size) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            size = new System.Windows.Size();
            double width = 0.0;
            double height = 0.0;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // Video fileならば、本メソッドは失敗しない
            mdpErr = this.m_iMdpController.get_VideoOriginalSize(out width, out height);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            } else {
                // On failure, size stays at the default 0 by 0.
                size = new System.Windows.Size(width, height);
            }

            return uiErr;
        }



        /// <summary>
        /// 音声部分が存在するかどうかを取得する。
        /// </summary>
        /// <param name="isAvailable"> true:存在する </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError IsAudioAvaliable(out bool isAvailable) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            isAvailable = false;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }
            // isAvailable stays false whenever the guard or the controller call fails.
            mdpErr = this.m_iMdpController.isAudioInfoAvailable(out isAvailable);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }



        /// <summary>
        /// 映像部分が存在するかどうかを取得する。
        /// </summary>
        /// <param name="isAvailable"> true:存在する </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-08-24 </history>
        public UIError IsVideoAvaliable(out bool isAvailable) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            isAvailable = false;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }
            mdpErr = this.m_iMdpController.isVideoInfoAvailable(out isAvailable);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }


        /// <summary>
        /// ボリューム値(0から10000までの値)を設定する。
        /// </summary>
        /// <param name="volume"> ボリューム値 </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-10-19 </history>
        public UIError SetVolume(int volume) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // The volume goes to the controller unchanged; this method does no clamping to
            // MIN_VOLUME_SIZE and MAX_VOLUME_SIZE.
            mdpErr = this.m_iMdpController.put_volume(volume);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }




        /// <summary>
        /// ボリューム値(0から10000までの値)を取得する。
        /// </summary>
        /// <param name="volume"> ボリューム値 </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-10-19 </history>
        public UIError GetVolume(out int volume) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            volume = 0;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // Volume defaults to 0 when the guard fails.
            mdpErr = this.m_iMdpController.get_volume(out volume);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }



        /// <summary>
        /// ミュート状態の設定を行う。
        /// </summary>
        /// <param name="isMute"> ミュート状態 </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-10-19 </history>
        public UIError SetMuteState(bool isMute) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // The mute state is passed straight to the controller; isMute in the getter below
            // defaults to false on failure.
            mdpErr = this.m_iMdpController.put_muteState(isMute);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }


        /// <summary>
        /// ミュート状態の取得を行う。
        /// </summary>
        /// <param name="isMute"> ミュート状態 </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-10-19 </history>
        public UIError GetMuteState(out bool isMute) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();
            isMute = false;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            mdpErr = this.m_iMdpController.get_muteState(out isMute);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }



        /// <summary>
        /// 動画が高速度かどうかを判断を行う。
        /// </summary>
        /// <param name="isHighSpeed"> true:高速度動画 </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-11-17 </history>
        public UIError IsHighSpeedMovie(out bool isHighSpeed) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            bool isAudioAvailable = false;
            uint playRateNum = 0;
            uint playRateDenom = 0;
            uint capRateNum = 0;
            uint capRateDenom = 0;

            isHighSpeed = false;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }
            // The controller's answer is stored in isAudioAvailable. The rate scales are checked
            // only when it is true, so isHighSpeed ends true only if both the controller and the
            // rate test agree.
            mdpErr = this.m_iMdpController.isHighSpeedMovie(out isAudioAvailable);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);

            } else if (isAudioAvailable) {
                // MDPの障害対応(Audioトラックがあっても、MDPでは高速度再生とみなさないことがある)
                mdpErr = this.m_iMdpController.get_PlayRateScale(out playRateNum, out playRateDenom);
                if (mdpErr.IsError) {
                    uiErr = this._MDPErr2UIErr(mdpErr);

                } else {
                    mdpErr = this.m_iMdpController.get_CaptureRateScale(out capRateNum, out capRateDenom);
                    if (mdpErr.IsError) {
                        uiErr = this._MDPErr2UIErr(mdpErr);

                    } else {
                        // With a play rate of 30/1 and a capture rate of 3000/1, the denominators
                        // match and 3000 % 30 == 0, so the movie counts as high speed. With a
                        // capture rate of 2000/1, 2000 % 30 = 20, so it does not.
                        if (playRateDenom == capRateDenom && capRateNum % playRateNum == 0) {
                            isHighSpeed = true;
                        }
                    }
                }
            }

            return uiErr;
        }



        /// <summary>
        /// 動画がキャプチャレートと比べての実速度がいくつなのかを取得する。
        /// (例) キャプチャレート=2000fpsの場合
        ///        5fpsで再生した場合,   400倍の速度
        ///        5fpsより遅い再生した場合,  400倍より遅い速度
        /// </summary>
        /// <param name="rate"> 速度 </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-11-17 </history>
        public UIError GetRealSpeedRate(out double rate) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            uint playRateNum = 0;
            uint playRateDenom = 0;
            uint capRateNum = 0;
            uint capRateDenom = 0;

            rate = 0.0;

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }
            mdpErr = this.m_iMdpController.get_PlayRateScale(out playRateNum, out playRateDenom);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);

            } else {
                mdpErr = this.m_iMdpController.get_CaptureRateScale(out capRateNum, out capRateDenom);
                if (mdpErr.IsError) {
                    uiErr = this._MDPErr2UIErr(mdpErr);

                } else {
                    if (capRateDenom != 0 && playRateNum != 0) {
                        // The rate is capture rate divided by play rate, each as a fraction:
                        // capture 2000/1 and play 5/1 give (2000·1)/(1·5) = 400. A zero capture
                        // denominator or play numerator leaves the rate at 0.0 while the call
                        // still returns success.
                        rate = ((double)capRateNum * playRateDenom) / ((double)capRateDenom * playRateNum);
                    }
                }
            }

            return uiErr;
        }



        /// <summary>
        /// キャプチャレートを基準に、どのスピードで再生するのかを指定する。
        /// (例) キャプチャレート=2000fpsの場合
        ///       400 指定の場合,  わたしたちが普段見ているスピードで再生される。
        ///       800 指定の場合,  倍の速度で再生される。
        ///         1 指定の場合,  スローモーション映像になる
        /// </summary>
        /// <param name="rate"> 速度(1 ?) </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-11-17 </history>
        public UIError SetSpeedRate(double rate) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // MDP側では、RateScaleはキャプチャレーとを 1 として計算されるので、引き数は 
            //  1/rate の値を与える
            mdpErr = this.m_iMdpController.put_rate(rate);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }


        /// <summary>
        /// キャプチャレートを基準に、どのスピードで再生されているのかを取得する。
        /// (例) キャプチャレート=2000fpsの場合
        ///       400 指定の場合,  わたしたちが普段見ているスピードで再生される。
        ///       800 指定の場合,  倍の速度で再生される。
        ///         1 指定の場合,  スローモーション映像になる
        /// </summary>
        /// <param name="rate"> 速度(1 ?) </param>
        /// <returns> UIError エラー --- なし </returns>
        /// <history> 2011-11-17 </history>
        public UIError GetSpeedRate(out double rate) {
            UIError uiErr = new UIError();

            MDPAxLib.MDPError mdpErr = new MDPAxLib.MDPError();

            rate = 0.0;
            if (null == this.m_iMdpController) {
                return new UIError(ErrorComponentID.UI, UIErrorID.INVALID_FN_CALL);
            }

            // MDP側では、RateScaleはキャプチャレーとを 1 として計算されるので、引き数は 
            //  1/rate の値が得られる。
            mdpErr = this.m_iMdpController.get_rate(out rate);
            if (mdpErr.IsError) {
                uiErr = this._MDPErr2UIErr(mdpErr);
            }

            return uiErr;
        }


        /// <summary>
        /// OSバージョン取得
        /// </summary>
        /// <returns></returns>
        private OSVersion _GetOSVersion() {

            OSVersion OSver = OSVersion.Unknown;
            // The major and minor numbers come from Environment.OSVersion and are only interpreted
            // when the platform is Win32NT.
            int OSMajorVer = Environment.OSVersion.Version.Major;
            int OSMinorVer = Environment.OSVersion.Version.Minor;

            // Windowsカーネルをとるのみで、Windows3.1やMacは考慮しない
            if (PlatformID.Win32NT == Environment.OSVersion.Platform) {
                // The mapping is 5.1 to XP, 6.0 to Vista and 6.1 to Windows7. All other pairs,
                // such as 5.0, 5.2, 6.2 or a major version other than 5 or 6, stay Unknown.
                switch (OSMajorVer) {
                    case 5:
                        // XP(5.1)
                        if (1 == OSMinorVer) {
                            OSver = OSVersion.WindowsXP;
                        }
                        break;

                    case 6:
                        if (0 == OSMinorVer) {
                            OSver = OSVersion.WindowsVista;
                        } else if (1 == OSMinorVer) {
                            OSver = OSVersion.Windows7;
                        }
                        break;

                    default:
                        break;
                }
            }

            return OSver;
        }


        /// <summary>
        /// MDPエラー型をUIエラー型に変換
        /// </summary>
        /// <param name="mdpErr"></param>
        /// <returns></returns>
        private UIError _MDPErr2UIErr(MDPError mdpErr) {
            UIError uiErr = new UIError();

            // Every mapped error is tagged with the MDP component, which separates it from UI-side
            // errors such as INVALID_FN_CALL. MDP_ERROR_NONE yields the default UIError, the same
            // value the public methods return on success, and any ID not listed becomes
            // INTERNAL_ERROR.
            switch (mdpErr.ErrorID) {
                case MDPAxLib.MDPErrorID.MDP_ERROR_NONE:
                    break;
                case MDPAxLib.MDPErrorID.MDP_ERROR_NOTIMPL:
                    uiErr.SetError(ErrorComponentID.MDP, UIErrorID.UNIMPLEMENTED);
                    break;
                case MDPAxLib.MDPErrorID.MDP_ERROR_INVALIDARG:
                    uiErr.SetError(ErrorComponentID.MDP, UIErrorID.INVALID_PARAMETER);
                    break;
                case MDPAxLib.MDPErrorID.MDP_ERROR_INSUFFICIENTBUFFER:
                    uiErr.SetError(ErrorComponentID.MDP, UIErrorID.INSUFFICIENT_BUFFER);
                    break;
                case MDPAxLib.MDPErrorID.MDP_ERROR_EXCEPTION:
                    uiErr.SetError(ErrorComponentID.MDP, UIErrorID.UNEXPECTED_EXCEPTION);
                    break;
                default:
                    uiErr.SetError(ErrorComponentID.MDP, UIErrorID.INTERNAL_ERROR);
                    break;
            }

            return uiErr;
        }
    }
}
