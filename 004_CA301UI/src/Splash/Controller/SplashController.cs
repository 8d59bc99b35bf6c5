/*
 * Splash-screen controller that exposes view-transition events; TransView raises the generic
 * TransNextViewEventHandler with m_nextView, and the nextViewId argument does not affect which
 * view is passed.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

using CA301UI.Splash;

namespace CA301UI.Splash.Controller
{
    internal class SplashController : IController
    {
        // 遷移後のView
        private IView m_nextView;


        /// <summary>
        /// MainMenu遷移イベントハンドラ
        /// </summary>
        public event EventHandler TransMenuViewEventHandler;

        /// <summary>
        /// カメラ→PC画像転送Wait遷移イベントハンドラ
        /// </summary>
        public event EventHandler TransCameraToPCViewEventHandler;

        /// <summary>
        /// 汎用の遷移イベントハンドラ
        /// </summary>
        public event TransViewEventHandler TransNextViewEventHandler;

        public SplashController()
        {

        }

        public void TransView(String nextViewId)
        {
            // 遷移するViewを引数として遷移イベントハンドラを呼出する
            if (TransNextViewEventHandler != null)
            {
                // Raised only when at least one handler is subscribed; the other two events are
                // not raised by this method.
                TransNextViewEventHandler(this, new TransViewEventArgs(m_nextView));

            }


        }

    }
}
