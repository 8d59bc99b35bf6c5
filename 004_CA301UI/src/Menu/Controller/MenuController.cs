/*
 * Builds the menu screen for view id "V0200" and hands it on through TransNextViewEventHandler
 * inside a TransViewEventArgs. Before handing it on, it refreshes the view's header, small-camera
 * and tool-menu displays. It also forwards the view's button events and ActionEvent to this
 * controller's own events. The view's refresh method is stored as a delegate, which
 * UpdateMenuViewInfo later calls. Subscribers must be attached to this controller before TransView
 * runs, because their handlers are copied into the view at that moment.
 */
using System;
using CA301UI.Menu.View;

namespace CA301UI.Menu.Controller
{
    /// <summary>
    /// メニュー画面制御
    /// </summary>
    class MenuController : IController
    {
        #region イベント
        /// <summary>
        /// 整理する 押下：IMAGE_ORGANIZER画面遷移
        /// </summary>
        public event EventHandler TransOrganizeImagesViewEventHandler;

        /// <summary>
        /// カメラ内の画像をPCへ 押下：カメラ内の画像をPCへ
        /// </summary>
        public event EventHandler TransCameraToPCViewEventHandler;

        /// <summary>
        /// プリントする 押下：PrintViewEventHandler
        /// </summary>
        public event EventHandler TransPrintViewEventHandler;

        /// <summary>
        /// 起動画面の動画を見る 押下：起動画面Muy動画⾒る画面
        /// </summary>
        public event EventHandler TransMuyViewEventHandler;

        /// <summary>
        /// 起動画面を設定する 押下：起動画⾯設定画面
        /// </summary>
        public event EventHandler TransCameraSettingViewEventHandler;

        /// <summary>
        /// サウンドエフェクトを設定する 押下：SoundEffectView遷移
        /// </summary>
        public event EventHandler TransSoundEffectViewEventHandler;

        /// <summary>
        /// マイカメラを登録する 押下：マイカメラ登録画面遷移
        /// </summary>
        public event EventHandler TransMyCameraViewEventHandler;
        #endregion

        #region 変数
        /// <summary>
        /// Viewインターフェース
        /// </summary>
        private IView m_nextView;
        
        /// <summary>
        /// Viewインターフェース
        /// </summary>
        public event TransViewEventHandler TransNextViewEventHandler;

        /// <summary>
        /// メニュー情報更新View
        /// </summary>        
        private UpdateMenuView m_updateMenuViewInfo;

        /// <summary>
        /// 親に通知するアクションイベント
        /// </summary>
        public event ParentActionEvent ActionEvent;

        /// <summary>
        /// 環境設定 押下：環境設定画面
        /// </summary>
        public event EventHandler TransSettingViewEventHandler;

        /// <summary>
        /// バージョン情報 押下：バージョン情報画面
        /// </summary>
        public event EventHandler TransVersionInformationViewEventHandler;

        /// <summary>
        /// ヘルプ・サポート情報 押下：ヘルプ・サポート情報画面
        /// </summary>
        public event EventHandler TransHelpViewEventHandler;
        #endregion

        /// <summary>
        /// <para>[説 明] : 引数で渡されたViewを呼び出し、遷移する。</para>
        /// </summary>
        /// <param name="nextViewId">次画面</param>
        public void TransView(string nextViewId)
        {
            //画面表示アイテムは(ShowViewを使用して)呼出側の対象生成メソッド中以外では、
            //Controllerがnewしては遷移しない(なるべくView側でnewしてController側でShowViewを呼出すようにする)
            //理由：ControllerでnewするとView側の初期化方法(コンストラクタ処理や生成パラメータ)が分かりづらくなるため
            switch(nextViewId)
            {
                case "V0200":
                {
                    // A new V0200_MenuView is created on every V0200 transition, and its display
                    // parts are refreshed before it is handed on.
                    m_nextView = new V0200_MenuView();
                        CA301UI.Menu.View.V0200_MenuView view = (CA301UI.Menu.View.V0200_MenuView)m_nextView;
                        view.UpdateMenuHeaderInfo();	// ヘッダ部(日時、電池残量、記録先)の更新
                        view._UpdateSmallCamInfo();		// 小カメラ表示の更新
                        view._UpdateToolMenu();			// ツールメニュー(環境設定等)の更新
                        // Only this one event is tested. If nothing has subscribed to
                        // TransOrganizeImagesViewEventHandler, none of the button events,
                        // ActionEvent or the refresh delegate are wired, and m_updateMenuViewInfo
                        // keeps whatever it held before.
                        if (this.TransOrganizeImagesViewEventHandler != null)
                        {
                            // Each += adds the controller event's invocation list as it stands
                            // now, so handlers added to the controller later do not reach this
                            // view, and an event with no subscribers adds nothing.
                            view.SelectedOrganizeImageViewButton += TransOrganizeImagesViewEventHandler;
                            view.SelectedShowCameraToPCViewButton += TransCameraToPCViewEventHandler;
                            view.SelectedShowPrintViewButton += TransPrintViewEventHandler;
                            view.SelectedShowStartViewSettingViewButton += TransCameraSettingViewEventHandler;
                            view.SelectedShowSoundEffectViewButton += TransSoundEffectViewEventHandler;
                            view.SelectedShowMyCameraViewButton += TransMyCameraViewEventHandler;
                            view.SelectedShowSettingViewButton += TransSettingViewEventHandler;
                            view.SelectedVersionInformationViewButton += TransVersionInformationViewEventHandler;
                            view.SelectedMuyViewButton += TransMuyViewEventHandler;
                            view.SelectedHelpViewButton += TransHelpViewEventHandler;

                            // Wraps the parent's ActionEvent delegate as it is at this moment, so
                            // that the view's actions are passed to the parent.
                            view.ActionEvent += new ParentActionEvent(ActionEvent);

                            // Kept so that UpdateMenuViewInfo can later refresh this same view
                            // instance.
                            m_updateMenuViewInfo = new UpdateMenuView(view.UpdateMenuViewInfo);
                        }
                        
                    break;
                }
                // An unknown id builds no view, so m_nextView still holds the previous view (or
                // null), and that is what gets sent on.
                default:
                {
                    break;
                }
            }
			// データ表示用コントロールを解放してからView遷移指示を行う必要
			// データ表示用コントロールを持った状態でのView遷移は呼出し側で行うこと
            TransViewEventArgs transViewEventArgs = new TransViewEventArgs(m_nextView);
           
            // With no subscriber the built view is never passed on, though the event wiring done
            // above stays in place.
            if (this.TransNextViewEventHandler != null)
            {
                this.TransNextViewEventHandler(this, transViewEventArgs);
            }
            
        }

        /// <summary>
        /// <para>[説 明] : メニュー情報の更新を実施する。</para>
        /// </summary>
        public void UpdateMenuViewInfo()
        {
            if (m_updateMenuViewInfo != null)
            {
                // Calls the stored view's UpdateMenuViewInfo, and does nothing until a V0200
                // transition has wired the delegate.
                m_updateMenuViewInfo();
            }
        }
    }
}
